/*
 * Shows the daytime speaking panel. ShowLive makes the view visible and toggles the waiver button
 * and the next-speaker marker. SetOrder writes the speaking-order text, and clicking waiver raises
 * LiveEvent.Waiver with the shared click sound. While enabled, the waiver button is registered for
 * debug robot touches.
 */
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class LiveRelation : com.priroria.relation.RelationView
    {

        GameObject btn_waiver;
        UILabel label_order;
        GameObject go_next_talk;

        public LiveRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            btn_waiver = link.GetLinkObject(0);
            label_order = link.GetLinkComponent<UILabel>(1);
            go_next_talk = link.GetLinkObject(2);
            com.brabenor.ui.UITool.RegistClickFun(btn_waiver, OnWaiverClick);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Registration here is removed in OnDisable with the same button and number.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_waiver, 3);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_waiver, 3);
        }

        void OnWaiverClick(GameObject go)
        {
            CallEvent(LiveEvent.Waiver);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// The waiver button is only available while this player is speaking (is_talk), and the
        /// marker shows when the player speaks next.
        /// </summary>
        internal void ShowLive(bool is_talk, bool is_next_talk)
        {
            Show();
            btn_waiver.SetActive(is_talk);
            go_next_talk.SetActive(is_next_talk);
        }

        /// <summary>
        /// An order of 1 selects the in-order speaking text and 0 the reverse-order text. Any other
        /// value leaves the text empty, so the label is cleared.
        /// </summary>
        internal void SetOrder(int order)
        {
            string text=string.Empty;
            switch (order)
            {
                case 1:
                    text = "本轮为顺序发言";
                    break;
                case 0:
                    text = "本轮为逆序发言";
                    break;
            }


            com.brabenor.ui.UITool.SetText(label_order, text);
        }
    }
}
