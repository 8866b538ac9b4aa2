/*
 * Builds the witch's night-action panel from five linked objects: poison, antidote and skip
 * buttons, a hint label and a poison-target marker. Each button click raises a WitchEvent through
 * the view's own CallEvent, then a click-sound event on the shared "event_share" channel.
 * ShowWitch picks the visible buttons from which potions remain and centers them at the poison
 * button's original height. SetHint writes the night's kill and poison summary. While enabled, the
 * poison and antidote buttons are registered through the debug RobotTouchAdd event.
 */
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    /// <summary>
    /// 女巫操作界面
    /// </summary>
    public class WitchRelation : RelationView
    {
        private GameObject btn_posion;
        private GameObject btn_drug;
        private GameObject btn_keep;
        private UILabel label_hint;
        private GameObject go_posion_select;
        /// <summary>
        /// Baseline Y read once from the poison button, so every layout in ShowWitch puts the
        /// buttons back on the same row.
        /// </summary>
        private float pos_y;

        public WitchRelation(RelationLink link)
            : base(link)
        {
            // Link slots 0 to 4 must hold the poison, antidote and skip buttons, the hint label
            // and the marker, in that order.
            btn_posion = link.GetLinkObject(0);
            btn_drug = link.GetLinkObject(1);
            btn_keep = link.GetLinkObject(2);
            label_hint = link.GetLinkComponent<UILabel>(3);
            go_posion_select = link.GetLinkObject(4);
            UITool.RegistClickFun(btn_posion, OnPosion);
            UITool.RegistClickFun(btn_drug, OnDrug);
            UITool.RegistClickFun(btn_keep, OnKeep);
            // Read before any layout moves the buttons; later calls would only see the laid-out
            // height.
            pos_y = btn_posion.transform.localPosition.y;
            ShowPosionSelect(false);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // The arguments mirror OnDisable exactly, so each add has a matching remove with the
            // same object and number.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, new object[] { btn_posion, 3 });
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, new object[] { btn_drug, 5 });
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, new object[] { btn_posion, 3 });
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, new object[] { btn_drug, 5 });
        }

        private void OnKeep(GameObject go)
        {
            // Handlers ignore the clicked object and only publish which action was chosen; the
            // game logic acts on it through the view's event listeners.
            CallEvent<WitchEvent>(WitchEvent.Keep, new object[0]);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound, new object[0]);
        }

        private void OnDrug(GameObject go)
        {
            CallEvent<WitchEvent>(WitchEvent.Drug, new object[0]);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound, new object[0]);
        }

        private void OnPosion(GameObject go)
        {
            CallEvent<WitchEvent>(WitchEvent.Poison, new object[0]);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound, new object[0]);
        }

        /// <summary>
        /// 设置提示文字
        /// </summary>
        /// <param name="index_dead">被狼杀的玩家，-1为没有杀人，-2为未知</param>
        /// <param name="posion_index">毒杀的玩家</param>
        internal void SetHint(int index_dead, int posion_index)
        {
            // Two parts: a line about the wolf kill, then either the poison target or an antidote
            // prompt. Example: index_dead 2 and posion_index -1 give "被狼杀的是[3号]玩家\n如使用解药即救活被杀玩家".
            // Values below -2 leave the first part empty.
            string hint = string.Empty;
            if (index_dead >= 0)
            {
                hint = string.Format("被狼杀的是[{0}号]玩家\n", index_dead + 1);
            }
            else if (index_dead == -1)
            {
                hint = "狼人没有杀人\n";
            }
            else if (index_dead == -2)
            {
                hint = "被狼杀的是[?号]玩家\n";
            }
            // A poison target takes priority. The antidote prompt appears only when a known player
            // was killed.
            if (posion_index >= 0)
            {
                hint += string.Format("\n毒杀[{0}号]玩家", posion_index + 1);
            }
            else if (index_dead >= 0)
            {
                hint += "如使用解药即救活被杀玩家";
            }
            UITool.SetText(label_hint, hint);
        }

        internal void ShowWitch(bool has_drag, bool has_posion, bool has_dead)
        {
            Show();
            TestTool.Log("Wolf", "ShowWitch:" + has_drag + "  " + has_posion + "   " + has_dead);
            GameObject[] buttons = null;
            // Buttons left out of the set are hidden here; buttons in the set are activated in the
            // loop, so a button hidden by an earlier call reappears.
            if (has_drag && has_posion)
            {
                buttons = new GameObject[] { btn_posion, btn_drug, btn_keep };
            }
            else if (has_drag)
            {
                buttons = new GameObject[] { btn_drug, btn_keep };
                btn_posion.SetActive(false);
            }
            else if (has_posion)
            {
                buttons = new GameObject[] { btn_posion, btn_keep };
                btn_drug.SetActive(false);
            }
            else
            {
                buttons = new GameObject[] { btn_keep };
                btn_posion.SetActive(false);
                btn_drug.SetActive(false);
            }
            // 按钮居中排列
            int space = 150;
            // Unary minus binds before the shift. Three buttons: -(150*2)>>1 = -150, giving X =
            // -150, 0, 150. Two: -75 and 75. One: 0.
            int start = -(space * (buttons.Length - 1)) >> 1;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetActive(true);
                buttons[i].transform.localPosition = new Vector3(start + space * i, pos_y, 0f);
            }
            // The antidote button's state follows has_dead separately from its visibility, so it
            // is set even when the button is hidden.
            UITool.SetButtonState(btn_drug, has_dead);
        }

        internal void ShowWitchEnd()
        {
            // Hides only the three buttons; the hint label and the poison marker keep their state.
            btn_posion.SetActive(false);
            btn_keep.SetActive(false);
            btn_drug.SetActive(false);
        }

        internal void ShowPosionSelect(bool p)
        {
            go_posion_select.SetActive(p);
        }
    }
}
