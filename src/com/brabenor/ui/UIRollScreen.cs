/*
 * Scrolls queued single-line messages across a clipped NGUI panel, marquee style. InsertText
 * strips newlines and queues up to 100 messages, and UpdateMessage shows the next one only while
 * nothing is playing. Each frame, Update moves the label left by move_speed units per second. Once
 * the label has fully passed the left clip edge, the message repeats from the right until
 * loop_count passes are done, then the next queued text starts.
 */
using UnityEngine;
using System.Collections;
using System;
using com.brabenor.tool;

namespace com.brabenor.ui
{

    public class UIRollScreen : MonoBehaviour
    {
        [SerializeField]
        private UILabel label_text;

        [SerializeField]
        private float move_speed;

        [SerializeField]
        private UIPanel panel_clip;

        [SerializeField]
        private int loop_count = 1;

        [SerializeField]
        private float out_offset = 10;

        private GameObject go;

        private System.Collections.Queue message = new System.Collections.Queue();

        private int max_message_num = 100;

        private int curr_loop = 0;

        private Vector4 clip_rect;

        private float curr_offset;

        private int text_width;

        private bool isPlay = false;

        private void Awake()
        {
            if (go == null)
            {
                go = gameObject;
            }
            go.SetActive(false);
            // The clip region is read once here, as centre x, centre y, width and height; later
            // changes to the panel's clip are not picked up.
            clip_rect = panel_clip.baseClipRegion;
            TestTool.Log("Start Rect:" + clip_rect);
            // A left pivot makes the label's local x its left edge, which the offset arithmetic in
            // Update relies on.
            label_text.pivot = UIWidget.Pivot.Left;
            label_text.alignment = NGUIText.Alignment.Left;
            UITool.SetText(label_text, string.Empty);
        }


        public void HideRollScreen()
        {
            isPlay = false;
            if (message != null)
            {
                message.Clear();
            }
            if (go)
            {
                go.SetActive(false);
            }
        }

        public void InsertText(string text)
        {
            // Once 100 messages are queued, new text is dropped, though UpdateMessage still runs.
            if (message.Count < max_message_num)
            {
                text = text.Replace("\n", string.Empty);
                message.Enqueue(text);
            }
            UpdateMessage();
        }
        private void ShowText(string text)
        {
            try
            {
                isPlay = true;
                curr_loop = loop_count;
                UITool.SetText(label_text, text);
                text_width = label_text.width;
                // Starts the text just outside the right side: for example, a 400-wide clip with
                // out_offset 10 puts it at x = 410.
                curr_offset = clip_rect.z + out_offset;
                label_text.transform.localPosition = new Vector3(curr_offset, 0, 0);
            }
            catch (Exception e)
            {
                Debug.Log("Exception:" + e);
            }
        }



        private string DequeueText()
        {
            return message.Dequeue() as string;
        }

        public void SetLoopCount(int loop)
        {
            this.loop_count = loop;
        }

        public void SetMoveSpeed(float speed)
        {
            move_speed = speed;
        }
        private void UpdatePostion()
        {
            label_text.transform.localPosition = new Vector3(curr_offset, 0, 0);
        }

        private void UpdateMessage()
        {
            if (message.Count > 0 && !isPlay)
            {
                ShowText(DequeueText());
            }
        }

        // Update is called once per frame
        void Update()
        {

            curr_offset -= move_speed * Time.deltaTime;
            // Example: with clip x 0, width 400, a 200-wide label and out_offset 10, a pass ends
            // once the offset drops below 0 - 200 - 200 - 10 = -410.
            if (curr_offset < clip_rect.x - clip_rect.z * 0.5f - text_width - out_offset)
            {
                // Each finished pass uses up one loop; when none remain, the label is freed for
                // the next queued text.
                if (--curr_loop <= 0)
                {
                    isPlay = false;
                }
                else
                {
                    curr_offset = clip_rect.z + out_offset;
                }
            }
            UpdateMessage();
            UpdatePostion();


        }

        internal void SetVisable(bool b)
        {
            gameObject.SetActive(b);

        }
    }


}
