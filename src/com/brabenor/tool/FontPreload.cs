/*
 * A scene component that has Unity put glyphs into font textures ahead of use. Each FontData entry
 * set in the Inspector names a font, size, style and text asset, and Request walks the entries in
 * order.
 */
using UnityEngine;
using com.brabenor.tool;

namespace com.brabenor.tool {
    public class FontPreload : MonoBehaviour {
        [System.Serializable]
        class FontData {
            [SerializeField]
            Font font;
            [SerializeField]
            int size;
            [SerializeField]
            FontStyle style;
            [SerializeField]
            TextAsset txt;
            public void Request() {
                // Every character of the asset's text is requested at this size and style.
                font.RequestCharactersInTexture(txt.text, size, style);
            }
        }

        [SerializeField]
        FontData[] preloads;
        string tag_preload = "txt_preload";
        public void Request() {
            TestTool.Log(tag_preload, "preload start:");
            for (int i = 0; i < preloads.Length; i++) {
                preloads[i].Request();
            }
            TestTool.Log(tag_preload, "preload load:");
        }
    }
}
