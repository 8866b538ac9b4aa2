/*
 * Drives the in-game heads-up display: day label and icon, countdown, hint text, log, item buttons
 * with their counts, a player-state widget and a background toggle. Components come from fixed
 * link slots in the constructor. Button clicks raise this view's Event values and request a click
 * sound on the shared "event_share" channel. Drags on the table collider are passed on as
 * Table_Drag scene events. The other methods are setters that the game flow calls to update each
 * widget.
 */
using com.telsaren.wolf.data;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class GameHUDRelation : RelationView
    {
        /// <summary>
        /// Each non-None value maps to one fixed hint text in ShowHint; None hides the hint label.
        /// </summary>
        public enum HintType
        {
            None,
            Werewolf_Alive, Werewolf_Dead, Prophet, Guard, Witch,
            Campain, Vote_Police, Campain_Dead, Vote_Dead, Campain_Vote_Wait,
            SilentNight, Hunter, PoliceTransfer, Vote_Wait, Vote_Wolf,
            Talk_Order, Werewolf_Waiver, Campain_Waiver,
            Voted_Second,
            Talk_Order_Wait,
            Posioned
        }

        /// <summary>
        /// Raised through CallEvent, one value per HUD button.
        /// </summary>
        public enum Event
        {
            Option,
            Suicide,
            Time_Card,
            Vote_Card,
            Gift,
            Store
        }

        private UISprite sprite_daynight;
        private UILabel label_date;
        private UILabel label_time_mid;
        private UILabel label_hint;
        private GameObject btn_store;
        private GameObject btn_option;
        private GameObject btn_gift;
        private GameObject collider_table_drag;
        private GameObject sprite_bg;
        private GameObject btn_suicide;
        private GameObject btn_item_time;
        private GameObject btn_item_vote;
        private UILabel label_log;
        private UILabel label_spk;
        private UILabel label_ysk;
        private UILabel label_amount_spk;
        private UILabel label_amount_ysk;
        private PlayerStateRelation state_crytal;
        private UITexture texture_live;

        public GameHUDRelation(RelationLink list) : base(list)
        {
            sprite_daynight = list.GetLinkComponent<UISprite>(0);
            label_date = list.GetLinkComponent<UILabel>(1);
            label_time_mid = list.GetLinkComponent<UILabel>(2);
            label_hint = list.GetLinkComponent<UILabel>(3);
            btn_store = list.GetLinkObject(4);
            btn_option = list.GetLinkObject(5);
            btn_gift = list.GetLinkObject(6);
            collider_table_drag = list.GetLinkObject(7);
            sprite_bg = list.GetLinkObject(8);
            // Link slot 9 is the suicide button, slot 10 the time-card button and slot 11 the
            // vote-card button; the assignments here are not in slot order.
            btn_item_time = list.GetLinkObject(10);
            btn_item_vote = list.GetLinkObject(11);
            btn_suicide = list.GetLinkObject(9);
            label_log = list.GetLinkComponent<UILabel>(12);
            label_spk = list.GetLinkComponent<UILabel>(13);
            label_ysk = list.GetLinkComponent<UILabel>(14);
            label_amount_spk = list.GetLinkComponent<UILabel>(15);
            label_amount_ysk = list.GetLinkComponent<UILabel>(16);
            // Slot 17 is a nested link list that builds its own PlayerStateRelation.
            state_crytal = new PlayerStateRelation(list.GetLinkList(17));
            texture_live = list.GetLinkComponent<UITexture>(19);

            // Only the drag callback is registered; the other two drag hooks are passed null.
            UITool.RegistDragFun(collider_table_drag, null, OnDrag, null);
            UITool.RegistClickFun(btn_option, OnOption);
            UITool.RegistClickFun(btn_suicide, OnSuicide);
            UITool.RegistClickFun(btn_item_time, OnTimeCard);
            UITool.RegistClickFun(btn_item_vote, OnVoteCard);
            UITool.RegistClickFun(btn_gift, OnGiftClick);
            UITool.RegistClickFun(btn_store, OnStore);

        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Registers four buttons with the debug robot-touch system while the HUD is enabled;
            // OnDisable and OnDestroy send the matching removals.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_suicide, 7);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_gift, 5);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_item_time, 7);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_item_vote, 7);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_suicide, 8);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_gift, 5);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_item_time, 8);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_item_vote, 8);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Repeats the removal sent by OnDisable, so the buttons are also unregistered when the
            // view is destroyed.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_suicide, 8);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_gift, 5);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_item_time, 8);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_item_vote, 8);
        }

        private void OnStore(GameObject go)
        {
            // Each button handler raises its event first and then asks for the click sound; the
            // shared event manager is looked up again on every click.
            CallEvent(Event.Store);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnGiftClick(GameObject go)
        {
            CallEvent(Event.Gift);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnVoteCard(GameObject go)
        {
            CallEvent(Event.Vote_Card);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnTimeCard(GameObject go)
        {
            CallEvent(Event.Time_Card);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnSuicide(GameObject go)
        {
            CallEvent(Event.Suicide);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnOption(GameObject go)
        {
            CallEvent(Event.Option);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnDrag(GameObject go, Vector2 delta)
        {
            // Forwards the raw drag delta; this view does no scaling or clamping.
            DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Table_Drag, delta);
        }

        internal void SetDay(WolfRound wolfRound, WolfRound.Day dn)
        {
            string text_day = wolfRound.GetDayText(dn);
            UITool.SetText(label_date, text_day);
            // Any value other than Dark uses the dawn icon.
            AtlasDictionary.SetSprite(sprite_daynight, dn == WolfRound.Day.Dark ? "HUD_Dark" : "HUD_Dawn");
        }

        internal void ShowHint(HintType hint)
        {
            TestTool.Log(Tag_Relation, "Show Hint:" + hint);
            // None hides the label and returns, so the previous text stays in the label until the
            // next visible hint replaces it.
            if (hint == HintType.None)
            {
                label_hint.gameObject.SetActive(false);
                return;
            }
            label_hint.gameObject.SetActive(true);
            string text_hint = string.Empty;
            // Every named value has a case; a value with no case, such as an out-of-range cast,
            // shows an empty label.
            switch (hint)
            {
                case HintType.Werewolf_Alive: text_hint = "狼人请杀人"; break;
                case HintType.Werewolf_Dead: text_hint = "您已死亡,无法杀人"; break;
                case HintType.Prophet: text_hint = "预言家请验人"; break;
                case HintType.Guard: text_hint = "请选择守护的玩家"; break;
                case HintType.Witch: text_hint = "请选择是否使用药水"; break;
                case HintType.Campain: text_hint = "是否竞选警长"; break;
                case HintType.Campain_Vote_Wait: text_hint = "等待其他玩家投票"; break;
                case HintType.Vote_Police: text_hint = "投票选择警长"; break;
                case HintType.Campain_Dead: text_hint = "您已死亡，无法竞选警长"; break;
                case HintType.Vote_Dead: text_hint = "您已死亡，无法投票"; break;
                case HintType.SilentNight: text_hint = "昨晚是平安夜"; break;
                case HintType.Hunter: text_hint = "请选择要枪杀的玩家"; break;
                case HintType.PoliceTransfer: text_hint = "请将警徽移交给一名玩家"; break;
                case HintType.Vote_Wait: text_hint = "等待其他玩家选择"; break;
                case HintType.Vote_Wolf: text_hint = "请投票出狼人"; break;
                case HintType.Talk_Order: text_hint = "请警长决定发言顺序"; break;
                case HintType.Werewolf_Waiver: text_hint = "等待其他狼人操作"; break;
                case HintType.Campain_Waiver: text_hint = "您已放弃竞选,无法参与投票"; break;
                case HintType.Voted_Second: text_hint = "本轮您不能投票"; break;
                case HintType.Talk_Order_Wait: text_hint = "等待警长决定发言顺序"; break;
                case HintType.Posioned: text_hint = "无法使用技能"; break;
            }
            UITool.SetText(label_hint, text_hint);
        }

        internal void EndTime()
        {
            label_time_mid.gameObject.SetActive(false);
        }

        internal void StartTime(float time)
        {
            label_time_mid.gameObject.SetActive(true);
            // The countdown is made visible before its first text is written.
            UpdateTime(time);
        }

        public void UpdateTime(float clock)
        {
            // "f0" rounds to whole seconds, so 12.6 shows as "13秒".
            string html = string.Format("{0}秒", clock.ToString("f0"));
            UITool.SetText(label_time_mid, html);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        internal void ShowHintTalk(string text)
        {
            // Shows free text in the hint label without a HintType; ShowHint(None) hides it again.
            label_hint.gameObject.SetActive(true);
            UITool.SetText(label_hint, text);
        }

        public void ShowBG(bool b)
        {
            // The background and the table drag collider are always in opposite states, so
            // dragging the table only works while the background is hidden.
            sprite_bg.SetActive(b);
            collider_table_drag.SetActive(!b);
            // The player-state widget is hidden on every call, whichever way the background is
            // set.
            state_crytal.Hide();
        }

        internal void ShowSuicideAvtive(bool p)
        {
            UITool.SetButtonState(btn_suicide, p);
        }

        internal void ShowSuicideVisable(bool p)
        {
            // Each visibility change also resets the button to its inactive state, so callers must
            // call ShowSuicideAvtive(true) afterwards to enable it.
            btn_suicide.gameObject.SetActive(p);
            ShowSuicideAvtive(false);
        }

        internal void SetSPK(bool p)
        {
            // SetSPK drives the vote-card button, and SetYSK below drives the time-card button.
            UITool.SetButtonState(btn_item_vote, p);
        }

        internal void SetYSK(bool p)
        {
            UITool.SetButtonState(btn_item_time, p);
        }

        internal void UpdateLog(string p)
        {
            UITool.SetText(label_log, p);
        }

        internal void SetGFT(bool p)
        {
            UITool.SetButtonState(btn_gift, p);
        }

        internal void UpdateSPK(int number)
        {
            UITool.SetText(label_spk, string.Format("剩余:{0}", number));
            // A count above zero shows the "剩余:N" label; zero or less hides it and shows the
            // amount label instead. Example: 3 shows "剩余:3", and 0 shows label_amount_spk.
            label_amount_spk.gameObject.SetActive(number <= 0);
            label_spk.gameObject.SetActive(number > 0);
        }

        internal void UpdateYSK(int number)
        {
            UITool.SetText(label_ysk, string.Format("剩余:{0}", number));
            label_amount_ysk.gameObject.SetActive(number <= 0);
            label_ysk.gameObject.SetActive(number > 0);
        }

        internal void Clear()
        {
            // Resets the countdown, the log and the hint, but not the item counts or the
            // player-state widget.
            EndTime();
            UITool.SetText(label_log, string.Empty);
            ShowHint(HintType.None);
        }

        internal void InitItems(int p1, int p2)
        {
            // p2 fills the SPK amount label and p1 the YSK one, the reverse of the parameter
            // order.
            UITool.SetText(label_amount_spk, p2.ToString());
            UITool.SetText(label_amount_ysk, p1.ToString());
        }

        internal void SetCrytablPlayer(WolfPlayer player, int seat_player)
        {
            // A null player hides the state widget; otherwise the widget shows the nickname and
            // the seat, and whether that seat equals seat_player.
            if (player == null)
            {
                state_crytal.Hide();
                return;
            }
            state_crytal.Show();
            state_crytal.Set(player.GetInfo().nickname, player.seat, player.seat == seat_player);
        }
    }

}
