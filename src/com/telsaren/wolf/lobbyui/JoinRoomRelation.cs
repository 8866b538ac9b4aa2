/*
 * Shows a six-digit room-number keypad. Twelve keypad buttons each carry one Numpad value and
 * report it through OnNumpad. Entered digits are written into six labels created at runtime, and
 * cursor counts how many of them are filled. When the sixth digit is entered, Event.Join fires
 * with the concatenated number. The join button does the same only when all six are filled. The
 * close button raises Event.Close.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui
{
    public class JoinRoomRelation : RelationView
    {

        GameObject btn_close;

        GameObject[] btn_numpad;
        UILabel prefab_input;

        /// <summary>
        /// 加入房间按钮
        /// </summary>
        GameObject btn_join;
        
        UILabel[] label_inputs;
        Vector2 label_postion = new Vector2(200,125);

        public JoinRoomRelation(RelationLink list)
            :base(list)
        {
            btn_close    = list.GetLinkObject(0);
            // Link indices 1 to 12 are the keypad buttons, in Numpad order: digits 0 to 9, then
            // Del, then Reset.
            btn_numpad = new GameObject[12];
            for (int i = 0; i < 12; i++)
            {
                btn_numpad[i] = list.GetLinkObject(i + 1);
            }

            prefab_input = list.GetLinkComponent<UILabel>(13);
            btn_join = list.GetLinkObject(14);

            UITool.RegistClickFun(btn_close  , OnCloseClick);

            // Six digit slots, created from the prefab label at link index 13 and parented to the
            // view's root.
            label_inputs = new UILabel[6];

            float x = label_postion.x;
            float y = label_postion.y;

            Transform parent = list.transform;
            for (int i = 0; i < label_inputs.Length; i++)
            {
                UILabel label = (UILabel)GameObject.Instantiate(prefab_input);
                label.transform.parent = parent;
                // The slots are spread evenly from x = -200 to x = 200 at y = 125. For i from 0 to
                // 5, t = i/5 gives x = -200, -120, -40, 40, 120 and 200.
                label.transform.localPosition = new Vector3(Mathf.Lerp(-x, x, (float)i / (float)(label_inputs.Length - 1)), y, 0);
                label.transform.localScale = Vector3.one;
                label_inputs[i] = label;
            }

            for (int i = 0; i < btn_numpad.Length; i++)
            {
                // Each NumpadInput keeps the click binding alive through the registered handler.
                // The cast gives each button its enum value, so button i stands for Num_i.
                new NumpadInput(btn_numpad[i], (Numpad)i, OnNumpad);
            }
            UITool.RegistClickFun(btn_join, OnJoinClick);

            // The join button starts hidden. Nothing in this class shows it again.
            btn_join.SetActive(false);

        }

        void OnJoinClick(GameObject go)
        {
            if (cursor == label_inputs.Length)
            {
                CallEvent(Event.Join, GetInput());
            }
            else
            {
                MessageTool.Hint("请输入完整的房间号");
            }
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnCloseClick(GameObject go)
        {
            CallEvent(Event.Close);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Clears all six slots and the cursor. It is called by the Reset key and can also be
        /// called from within the assembly. The null check covers calls before the labels exist.
        /// </summary>
        internal  void Reset()
        {
            cursor = 0;
            if (label_inputs != null)
            {
                for (int i = 0; i < label_inputs.Length; i++)
                {
                    UITool.SetText(label_inputs[i], string.Empty);
                }
            }
        }

        /// <summary>
        /// Number of filled slots, from 0 to 6. It is also the index of the next slot to write.
        /// </summary>
        int cursor;
        void OnNumpad(Numpad value)
        {
            switch (value)
            {
                case Numpad.Del:
                    if (cursor > 0)
                    {
                        // Pre-decrement: the last filled slot is cleared. For example, cursor 3
                        // clears slot 2 and leaves cursor at 2. With an empty entry, nothing
                        // happens.
                        UITool.SetText(label_inputs[--cursor], string.Empty);
                    }
                    break;
                case Numpad.Reset:
                    Reset();
                    break;
                default:
                  
                    if (cursor < label_inputs.Length)
                    {
                        // A digit's enum value equals the digit, so Num_7 writes "7". Input beyond
                        // six digits is ignored.
                        UITool.SetText(label_inputs[cursor++], ((int)(value)).ToString());
                        if (cursor == label_inputs.Length)
                        {
                            CallEvent(Event.Join, GetInput());
                            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Joins the slot texts in order. For example, 4,0,1,2,3,9 gives "401239".
        /// </summary>
        private string GetInput()
        {
            string input = string.Empty;
            for (int i = 0; i < label_inputs.Length; i++)
            {
                input += label_inputs[i].text;
            }
            return input;
        }


        delegate void OnNumInput(Numpad num);

        private class NumpadInput
        {
            Numpad value;
            OnNumInput fun;
            public NumpadInput(GameObject btn,Numpad value,OnNumInput fun)
            {
                this.value = value;
                this.fun = fun;
                UITool.RegistClickFun(btn,  OnClick);
            }

            void OnClick(GameObject go)
            {
                fun(value);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }
        }

        public enum Event
        {
            Join,
            Close,
        }

        private enum Numpad
        {
            Num_0,
            Num_1,
            Num_2,
            Num_3,
            Num_4,
            Num_5,
            Num_6,
            Num_7,
            Num_8,
            Num_9,
            Del,
            Reset
        }
    }
}
