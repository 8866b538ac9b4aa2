/*
 * Runs the view for the police election, campaign and talk steps. The constructor pulls fifteen
 * objects from a RelationLink by slot index and hooks eight buttons to handlers. Each handler
 * raises one PoliceEvent on the owner and then plays the shared click sound. The internal Show
 * methods make the view visible and switch panels, and ShowPoliceTalk also sets the next-talk
 * marker and the pass button. OnEnable and OnDisable add and remove six buttons with the debug
 * robot-touch system.
 */
using com.brabenor.ui;
using com.priroria.relation;
using static DebugMode;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class PoliceRelation : RelationView
    {
        /// <summary>
        /// The constructor fills these fields from link slots, and none of them is reassigned
        /// afterwards.
        /// </summary>
        GameObject go_campain;
        GameObject go_vote;
        GameObject btn_campain;
        GameObject btn_campain_waiver;
        GameObject btn_vote_waiver;
        GameObject go_talk_order;
        GameObject btn_talk_backword;
        GameObject btn_talk_forword;
        GameObject go_transfer;
        GameObject btn_transfer_waiver;
        GameObject go_talk;
        GameObject btn_talk_waiver;
        GameObject btn_campain_exit;
        GameObject go_next_talk;
        GameObject go_wait_Vote;

        public PoliceRelation(RelationLink link):base(link)
        {
            // Slots 0 to 10 follow declaration order. For example, slot 5 is go_talk_order and
            // slot 8 is go_transfer.
            go_campain = link.GetLinkObject(0);
            go_vote = link.GetLinkObject(1);
            btn_campain = link.GetLinkObject(2);
            btn_campain_waiver = link.GetLinkObject(3);
            btn_vote_waiver = link.GetLinkObject(4);
            go_talk_order = link.GetLinkObject(5);
            btn_talk_backword = link.GetLinkObject(6);
            btn_talk_forword = link.GetLinkObject(7);
            go_transfer = link.GetLinkObject(8);
            btn_transfer_waiver = link.GetLinkObject(9);
            go_talk = link.GetLinkObject(10);
            // Link slots 11 and 12 are crossed relative to declaration order, so the prefab's link
            // list must keep this mapping.
            btn_talk_waiver = link.GetLinkObject(12);
            btn_campain_exit = link.GetLinkObject(11);
            // Slot 13 is go_wait_Vote and slot 14 is go_next_talk, which is the reverse of their
            // declaration order.
            go_wait_Vote = link.GetLinkObject(13);
            go_next_talk = link.GetLinkObject(14);
            // Every button raises a PoliceEvent for the owner and plays the shared click sound;
            // this view holds no election state itself.
            UITool.RegistClickFun(btn_campain, OnCampain);
            UITool.RegistClickFun(btn_campain_waiver, OnCampainWaiver);
            UITool.RegistClickFun(btn_vote_waiver, OnVoteWaiver);
            UITool.RegistClickFun(btn_talk_backword, OnTalkBackword);
            UITool.RegistClickFun(btn_talk_forword, OnTalkForword);
            UITool.RegistClickFun(btn_transfer_waiver, OnTranferWaiver);
            UITool.RegistClickFun(btn_talk_waiver, OnTalkWaiver);
            UITool.RegistClickFun(btn_campain_exit, OnCampainExit);
        }

        public override void OnDestroy()
        {
            // This adds nothing to the base teardown, and the click handlers registered in the
            // constructor are not unregistered here.
            base.OnDestroy();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Registers buttons with the debug robot toucher; the same buttons and counts must be
            // removed in OnDisable to keep the lists balanced.
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_talk_waiver, 3);
            // The last argument is passed through unchanged: the five talk and campaign buttons
            // use 3 and the transfer button uses 1.
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_campain, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_campain_waiver, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_talk_backword, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_talk_forword, 3);
            // Registration and removal lists must stay identical; btn_vote_waiver and
            // btn_campain_exit are in neither.
            event_debug.CallEvent(DebugEvent.RobotTouchAdd, btn_transfer_waiver, 1);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Removals follow the same button order as OnEnable, so the two blocks can be compared
            // line by line.
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_talk_waiver, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_campain, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_campain_waiver, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_talk_backword, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_talk_forword, 3);
            event_debug.CallEvent(DebugEvent.RobotTouchRemove, btn_transfer_waiver, 1);
        }

        private void OnCampainExit(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Camption_Exit);
            // Every handler ignores the clicked object. Each click looks up the "event_share"
            // manager afresh rather than caching it.
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnTalkWaiver(GameObject go)
        {
            // The talk pass button raises Talk_Pass, while the other waiver buttons raise events
            // named Waiver.
            CallEvent<PoliceEvent>(PoliceEvent.Talk_Pass);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnTranferWaiver(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Transfer_Waiver);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnTalkForword(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Talk_Forword);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnTalkBackword(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Talk_Backword);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnVoteWaiver(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Vote_Waiver);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnCampainWaiver(GameObject go)
        {
            CallEvent<PoliceEvent>(PoliceEvent.Camption_Waiver);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnCampain(GameObject go)
        {
            // The event is raised before the click sound in every handler.
            CallEvent<PoliceEvent>(PoliceEvent.Camption);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Exactly one of the six panels is visible afterwards; any new panel must be added here or
        /// it will stay on when another is shown.
        /// </summary>
        private void ShowGameobject(GameObject go)
        {
            // All six panels are hidden first and only the argument is turned back on. Passing a
            // panel that is already visible leaves it on. Passing anything else, such as
            // go_next_talk, leaves every panel hidden and only that object active.
            go_campain.SetActive(false);
            go_vote.SetActive(false);
            go_talk_order.SetActive(false);
            go_transfer.SetActive(false);
            go_talk.SetActive(false);
            go_wait_Vote.SetActive(false);
            go.SetActive(true);
        }

        internal void ShowCampainApply()
        {
            // Show is called before the panel switch so the whole view is visible. The Show
            // methods differ only in the panel they pass.
            Show();
            ShowGameobject(go_campain);
        }

        internal void ShowVote()
        {
            Show();
            ShowGameobject(go_vote);
        }

        internal void ShowWaitVote()
        {
            Show();
            // For example, ShowVote followed by ShowWaitVote leaves only go_wait_Vote active, with
            // go_vote hidden.
            ShowGameobject(go_wait_Vote);
        }

        internal void ShowTalkOrder()
        {
            Show();
            ShowGameobject(go_talk_order);
        }

        internal void ShowTransfer()
        {
            Show();
            // After the switch, go_talk is hidden, but go_next_talk keeps whatever ShowPoliceTalk
            // last gave it.
            ShowGameobject(go_transfer);
        }

        /// <summary>
        /// For example, is_talk false and is_next_talk true shows the talk panel with the next-talk
        /// marker and sets the pass button's state to false.
        /// </summary>
        internal void ShowPoliceTalk(bool is_talk, bool is_next_talk)
        {
            Show();
            ShowGameobject(go_talk);
            // go_next_talk is not hidden by ShowGameobject, so it keeps its last state until this
            // call sets it again.
            go_next_talk.SetActive(is_next_talk);
            // The pass button is only usable while is_talk is true.
            UITool.SetButtonState(btn_talk_waiver, is_talk);
        }
    }
}
