/*
 * Owns the in-game UI: the constructor wraps each numbered child link list in its panel view, and
 * the getters hand those single instances to the game states. The table view gets a back-reference
 * to this manager so it can push head positions to the player panel. Game result and replay views
 * are not held here; they are looked up on each call from the shared UI manager registered as
 * "share_ui". OnEnable shows or hides the debug panel according to DebugMode.
 */
using com.telsaren.wolf.lobbyui;
using com.telsaren.wolf.shareui;
using com.brabenor.tool;
using com.priroria.relation;

namespace com.telsaren.wolf.gameui
{
    /// <summary>
    /// 游戏内UI管理器
    /// </summary>
    public class WolfRelationManager : RelationView
    {
        /// <summary>
        /// Each field is assigned once in the constructor and returned by its getter unchanged and
        /// without checks.
        /// </summary>
        private PlayerManagerRelation ui_player;
        private GameHUDRelation ui_hud;
        private NightRelation ui_night;
        private WerewolfRelation ui_werewolf;
        private PoliceRelation ui_police;
        private VoteWolfRelation ui_vote_wolf;
        private WitchRelation ui_witch;
        private GuardRelation ui_guard;
        private ProphetRelation ui_propht;
        private UserInfoChangeRelation ui_userinfo_change;
        private DayChangeRelation ui_day_change;
        private GameGoalRelation ui_game_goal;
        private LiveRelation ui_live;
        private VoteResultRelation ui_vote_result;
        private WolfTable3DRelation ui_table_3d;
        private HunterRelation ui_hunter;
        private GameOptionRelation ui_option;
        private SendGiftRelation ui_gift_send;
        private SendGiftEffectRelation ui_gift_effect;
        private GameDebugRelation ui_debug;

        public WolfRelationManager(RelationLink link)
            : base(link)
        {
            // Each GetLinkList index must match the child order configured on this view's
            // RelationLink; reordering the link silently changes which panel each view wraps.
            ui_player = new PlayerManagerRelation(link.GetLinkList(0));
            ui_hud = new GameHUDRelation(link.GetLinkList(1));
            ui_night = new NightRelation(link.GetLinkList(2));
            ui_werewolf = new WerewolfRelation(link.GetLinkList(3));
            ui_police = new PoliceRelation(link.GetLinkList(4));
            ui_vote_wolf = new VoteWolfRelation(link.GetLinkList(5));
            ui_witch = new WitchRelation(link.GetLinkList(6));
            ui_guard = new GuardRelation(link.GetLinkList(7));
            ui_propht = new ProphetRelation(link.GetLinkList(8));
            ui_userinfo_change = new UserInfoChangeRelation(link.GetLinkList(9));
            ui_day_change = new DayChangeRelation(link.GetLinkList(10));
            ui_game_goal = new GameGoalRelation(link.GetLinkList(11));
            ui_live = new LiveRelation(link.GetLinkList(12));
            ui_vote_result = new VoteResultRelation(link.GetLinkList(13));
            // Receives this manager so its UpdateUIState can reach GetPlayerManager; ui_player is
            // already assigned by this point.
            ui_table_3d = new WolfTable3DRelation(link.GetLinkList(14), this);
            ui_hunter = new HunterRelation(link.GetLinkList(15));
            ui_option = new GameOptionRelation(link.GetLinkList(17));
            ui_gift_send = new SendGiftRelation(link.GetLinkList(18));
            ui_gift_effect = new SendGiftEffectRelation(link.GetLinkList(20));
            ui_debug = new GameDebugRelation(link.GetLinkList(21));
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Checked on every enable, so a change in debug mode takes effect the next time the
            // in-game UI is enabled.
            if (DebugMode.IsEnable())
            {
                ui_debug.Show();
            }
            else
            {
                ui_debug.Hide();
            }
        }

        internal PlayerManagerRelation GetPlayerManager()
        {
            return ui_player;
        }

        public ProphetRelation GetProphet()
        {
            return ui_propht;
        }

        internal WerewolfRelation GetWerewolf()
        {
            return ui_werewolf;
        }

        internal WitchRelation GetWitch()
        {
            return ui_witch;
        }

        internal GuardRelation GetGuard()
        {
            return ui_guard;
        }

        internal NightRelation GetNight()
        {
            return ui_night;
        }

        internal PoliceRelation GetPolice()
        {
            return ui_police;
        }

        internal VoteWolfRelation GetVoteWolf()
        {
            return ui_vote_wolf;
        }

        internal GameGoalRelation GetGameGoal()
        {
            return ui_game_goal;
        }

        internal DayChangeRelation GetDayChange()
        {
            return ui_day_change;
        }

        internal LiveRelation GetLive()
        {
            return ui_live;
        }

        internal UserInfoChangeRelation GetUserInfoChange()
        {
            return ui_userinfo_change;
        }

        internal VoteResultRelation GetVoteResult()
        {
            return ui_vote_result;
        }

        public GameHUDRelation GetHUD()
        {
            return ui_hud;
        }

        internal WolfTable3DRelation GetTable()
        {
            return ui_table_3d;
        }

        public HunterRelation GetHunter()
        {
            return ui_hunter;
        }

        internal GameOptionRelation GetOption()
        {
            return ui_option;
        }

        internal SendGiftRelation GetGiftSend()
        {
            return ui_gift_send;
        }

        internal SendGiftEffectRelation GetGiftEffect()
        {
            return ui_gift_effect;
        }

        internal GameResultRelation GetGameResult()
        {
            // Resolved on each call rather than cached, so it always uses whatever manager is
            // currently registered under that key.
            ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
            return share_ui.GetGameResult();
        }

        internal ReplayRelation GetReplay()
        {
            // Same per-call lookup as GetGameResult.
            ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
            return share_ui.GetReplay();
        }
    }
}
