/*
 * Static NGUI helpers for the UI. They set label text with a guard and enable or disable every
 * button under an object, together with its tint, sound, scale and colliders. They also register
 * click, drag and press handlers, recolour sprites and labels, and reposition tables and grids.
 * Finally, they load a fetched icon into a UITexture and space objects evenly about a centre.
 */
using UnityEngine;
using com.brabenor.tool;
using System;
namespace com.brabenor.ui
{
    public static class UITool
    {
        public const string Tag_Tool = "UI_Tool";
        /// <summary>
        /// Extension method: a null label is skipped, and any exception from setting the text is
        /// logged along with the text rather than thrown.
        /// </summary>
        public static void SetText(this UILabel label, string text)
        {
            try
            {
                if (label != null)
                {
                    label.text = text;
                }
            }
            catch (Exception e)
            {
                TestTool.Log(Tag_Tool,
                      string.Format("Text:{0}  Exception:{1}", text, e));
            }
        }

        public static void SetButtonState(GameObject go, bool enable)
        {
            // GetComponentsInChildren includes the object itself and, by default, only active
            // children, so buttons on inactive children are left as they are.
            UIButton[] btns = go.GetComponentsInChildren<UIButton>();

            foreach (UIButton btn in btns)
            {
                if (btn != null)
                {
                    if (enable)
                    {
                        btn.enabled = true;
                        // Passing true applies the Normal or Disabled look immediately.
                        btn.SetState(UIButtonColor.State.Normal, true);
                    }
                    else
                    {
                        btn.enabled = false;
                        btn.SetState(UIButtonColor.State.Disabled, true);
                    }
                    // The helpers then switch the button's own companion components, so a disabled
                    // button neither plays sound, scales nor takes hits through its 3D or 2D
                    // collider.
                    SetButtonState<UIButtonColor>(btn, enable);
                    SetButtonState<UIPlaySound>(btn, enable);
                    SetButtonState<UIButtonScale>(btn, enable);
                    SetButtonState2<Collider>(btn, enable);
                    SetButtonState3<Collider2D>(btn, enable);
                }
            }
        }
        /// <summary>
        /// Looks up T only on the button's own object, not on its children; a missing component is
        /// skipped.
        /// </summary>
        private static void SetButtonState<T>(UIButton button, bool enable) where T : Behaviour
        {
            T bc = button.GetComponent<T>();
            if (bc != null)
            {
                bc.enabled = enable;
            }
        }

        private static void SetButtonState2<T>(UIButton button, bool enable) where T : Collider
        {
            T bc = button.GetComponent<T>();
            if (bc != null)
            {
                bc.enabled = enable;
            }
        }
        private static void SetButtonState3<T>(UIButton button, bool enable) where T : Collider2D
        {
            T bc = button.GetComponent<T>();
            if (bc != null)
            {
                bc.enabled = enable;
            }
        }
        public static void SetSprite(UISprite sprite, string sprite_name, bool resetpixel)
        {
            sprite.spriteName = sprite_name;
            if (resetpixel)
            {
                // MakePixelPerfect resizes the sprite to the new sprite's native pixel size.
                sprite.MakePixelPerfect();
            }
        }

        internal static void RegistClickFun(GameObject go, UIEventListener.VoidDelegate fun)
        {
            if (go != null)
            {
                // Assigning rather than adding replaces any click handler already registered on
                // the object.
                UIEventListener.Get(go).onClick = fun;
            }
            else
            {
                TestTool.Log(Tag_Tool, "RegistClick  GameObject Null");
            }
        }
        internal static void RegistDragFun(GameObject go,
            UIEventListener.VoidDelegate drag_start, UIEventListener.VectorDelegate drag, UIEventListener.VoidDelegate drag_end)
        {
            if (go != null)
            {
                // All three drag handlers are replaced together; passing null for one clears it.
                UIEventListener.Get(go).onDragStart = drag_start;
                UIEventListener.Get(go).onDrag = drag;
                UIEventListener.Get(go).onDragEnd = drag_end;
            }
            else
            {
                TestTool.LogWarning(Tag_Tool, "RegistDragFun  GameObject Null");
            }
        }
        internal static void RegistPressFun(GameObject go, UIEventListener.BoolDelegate fun)
        {
            if (go != null)
            {
                UIEventListener.Get(go).onPress = fun;
            }
            else
            {
                TestTool.Log(Tag_Tool, "RegistPressFun  GameObject Null");
            }
        }

        internal static void SetColor(GameObject go, Color color)
        {
            // Both searches skip inactive children, and sprites and labels get the same colour.
            UISprite[] sps = go.GetComponentsInChildren<UISprite>();
            for (int index = 0; index < sps.Length; index++)
            {
                sps[index].color = color;
            }

            UILabel[] labels = go.GetComponentsInChildren<UILabel>();
            for (int index = 0; index < labels.Length; index++)
            {
                labels[index].color = color;
            }
        }

        internal static void SetUIInput(UIInput input)
        {
            input.label.multiLine = false;
        }

        internal static void ResetTable(UIScrollView scroll, UITable table)
        {
            if (table != null)
            {
                // The table is laid out before the scroll view resets, so the reset works from the
                // new content bounds.
                table.repositionNow = true;
                table.Reposition();
            }

            if (scroll != null)
            {
                scroll.ResetPosition();
            }
        }

        internal static void ResetGrid(UIScrollView scroll, UIGrid grid)
        {
            if (grid != null)
            {
                grid.repositionNow = true;
                grid.Reposition();
            }

            if (scroll != null)
            {
                scroll.ResetPosition();
            }
        }


        internal static void RequestTexture(UITexture tex_icon, string icon, ResourceCache cache)
        {
            // An empty icon name leaves the texture unchanged.
            if (string.IsNullOrEmpty(icon))
            {
                return;
            }
            new TextureLoad(tex_icon, icon, cache);
        }

        class TextureLoad
        {
            private const string LoadedTextureName = "UITool_LoadedIcon";
            private UITexture texture;
            public TextureLoad(UITexture tex, string icon, ResourceCache cache)
            {
                this.texture = tex;
                cache.RequestSource(icon, OnReadIconOver);
            }

            void OnReadIconOver(byte[] data)
            {

                if (data != null && data.Length > 0)
                {

                    // The 0 by 0 size is only a start; LoadImage resizes the texture to the
                    // decoded image.
                    Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                    tex.name = LoadedTextureName;
                    tex.LoadImage(data);
                    tex.anisoLevel = 0;

                    Texture old = texture.mainTexture;
                    texture.mainTexture = tex;
                    // Only textures made here, recognised by their name, are destroyed when
                    // replaced, so textures assigned elsewhere survive.
                    if (old != null && old.name == LoadedTextureName)
                    {
                        UnityEngine.Object.Destroy(old);
                    }

                }
            }
        }

        internal static void Marshalling(GameObject[] btns, Vector3 center, Vector3 offset)
        {
            // Centres the row: with 3 objects, centre (0,0,0) and offset (100,0,0), startPos is
            // (-100,0,0), giving positions at x = -100, 0 and 100.
            Vector3 startPos = center - offset * (float)(btns.Length - 1) * 0.5f;
            for (int i = 0; i < btns.Length; i++)
            {
                // Each object is also activated, even if it was hidden before.
                btns[i].SetActive(true);
                btns[i].transform.localPosition = startPos + offset * i;
            }
        }
    }
}
