/*
 * Captures a screen rectangle and hands it back later as JPEG bytes. RequestScreenTexture queues a
 * Callback and starts a coroutine. The coroutine waits for end of frame, reads the rectangle into
 * a new texture and attaches it to the Callback. Update then finds Callbacks that have a texture,
 * removes them, encodes the texture, destroys it and calls the delegate. Start creates the list,
 * so it must run before any request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenShot : MonoBehaviour {

    public delegate void OnScreenShotOver(byte[] tex);

    private int index = 1;
    List<Callback> list_callback;

    class Callback
    {
        public int index;
        public OnScreenShotOver over;
        public Texture2D texture;

        public Callback(int index, OnScreenShotOver over)
        {
            this.index = index;
            this.over = over;
        }

        internal void SetTexture(Texture2D texture)
        {
            this.texture = texture;
        }
    }

	// Use this for initialization
	void Start () {
        list_callback = new List<Callback>();
	}
	
	// Update is called once per frame
	void Update () {
        // Walking backwards keeps RemoveAt from shifting an entry that has not yet been checked.
        for(int i = list_callback.Count - 1; i >= 0; i--)
        {
            Callback callback = list_callback[i];
            if (callback.texture != null)
            {
                list_callback.RemoveAt(i);
                byte[] bytes = callback.texture.EncodeToJPG();
                Destroy(callback.texture);
                callback.over(bytes);
            }
        }
	}

    public void RequestScreenTexture(Rect rect, OnScreenShotOver over)
    {
        Callback callback = new Callback(index++, over);
        list_callback.Add(callback);
        StartCoroutine(DoScreenshot(rect, callback));
    }

    IEnumerator DoScreenshot(Rect rect, Callback callback)
    {
        // ReadPixels reads what has been rendered, so the read waits until the frame is complete.
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();

        callback.SetTexture(texture);
    }
}
