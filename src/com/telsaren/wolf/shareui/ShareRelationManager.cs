/*
 * Builds and coordinates the shared panels: game result, replay, own and other user detail, charm,
 * modify info, store and album. Each panel is built from a nested RelationLink at fixed slots 0 to
 * 7. Clear hides them all at the end of construction. Only the game result panel gets an event
 * handler here, and it routes that panel's events to the lobby, the replay view, screenshot
 * sharing or a user detail view. Other code reaches the panels through the internal getters.
 */
using UnityEngine;

using com.priroria.relation;
using com.telsaren.wolf.gameui;
using com.telsaren.wolf.lobby;
using com.telsaren.wolf.lobbyui;

using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.shareui
{
    public class ShareRelationManager : RelationManager
    {
        GameResultRelation ui_result;
        ReplayRelation ui_replay;

        UserDetailRelation view_detail_self;
        UserDetailRelation view_detail_other;

        CharmRelation view_charm;

        ModifyInfoRelation view_modify;

        StoreRelation view_store;
        AlbumRelation view_album;

        public ShareRelationManager(RelationLink link) : base (link)
        {
            // Each view's constructor adds a RelationHook to its own linked object, so each panel
            // follows its own object's lifecycle.
            ui_result = new GameResultRelation(link.GetLinkList(0));
            ui_replay = new ReplayRelation(link.GetLinkList(1));

            view_detail_self = new UserDetailRelation(link.GetLinkList(2));
            view_detail_other = new UserDetailRelation(link.GetLinkList(3));
            
            view_charm = new CharmRelation(link.GetLinkList(4));

            view_modify = new ModifyInfoRelation(link.GetLinkList(5));

            view_store = new StoreRelation(link.GetLinkList(6));
            view_album = new AlbumRelation(link.GetLinkList(7));

            // GameResultRelation must raise events with this same Event type, because RelationView
            // stores the delegate untyped and casts it back in CallEvent.
            ui_result.SetEventDelegate<GameResultRelation.Event>(OnGameResultEvent);

            Clear();
        }

        /// <summary>
        /// Payloads are read from objs index 0 with CollectionTool.GetValue: a GameResult for
        /// Replay and a WolfPlayer for Role.
        /// </summary>
        void OnGameResultEvent(GameResultRelation.Event evt, params object[] objs)
        {
            switch (evt)
            {
                case GameResultRelation.Event.Lobby:
                    MainLoop.GameToLobby();
                    break;
                case GameResultRelation.Event.Replay:
                    GameResult result = CollectionTool.GetValue<GameResult>(objs, 0);
                    GetReplay().ShowReplay(result);
                    break;
                case GameResultRelation.Event.Share:
                    DataManager.Get<ShareTool>("Share_Tool").ShareScreenShot();
                    break;
                case GameResultRelation.Event.Role:
                    WolfPlayer wplay = CollectionTool.GetValue<WolfPlayer>(objs, 0);
                    LobbyProcesser lobby_server = DataManager.Get<LobbyProcesser>("processer");

                    string detail_id = DataManager.Get<LoginInfo>("login_data").user_id;
                    string play_id = wplay.GetInfo().user_id;

                    // Compares the logged-in user id with the clicked player's id. Equal ids show
                    // the stored self detail at once. Any other id only sends a user info request
                    // to the server, and this method shows nothing more.
                    if (detail_id == play_id)
                    {
                        WolfPlayerDetail self_player = DataManager.Get<WolfPlayerDetail>("detail_player");
                        GetUserDetialSelf().ShowUserInfo(self_player, UserDetailRelation.State.Self);
                    }
                    else
                    {
                        lobby_server.GetServer().RequestUserInfo(play_id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides every panel. The constructor calls it, and it can be called again to reset the
        /// share UI.
        /// </summary>
        public void Clear()
        {
            Debug.Log("Clear Share UI" + ui_result);
            ui_result.Hide();
            ui_replay.Hide();
            view_detail_other.Hide();
            view_detail_self.Hide();
            view_charm.Hide();
            view_modify.Hide();
            view_store.Hide();
            view_album.Hide();
        }

        /// <summary>
        /// The getters hand out the panels built in the constructor, so every caller shares the
        /// same instances.
        /// </summary>
        internal AlbumRelation GetAlbum()
        {
            return view_album;
        }

        internal StoreRelation GetStore()
        {
            return view_store;
        }

        internal ModifyInfoRelation GetModifyInfo()
        {
            return view_modify;
        }

        internal UserDetailRelation GetUserDetialSelf()
        {
            return view_detail_self;
        }

        internal UserDetailRelation GetUserDetialOther()
        {
            return view_detail_other;
        }

        internal CharmRelation GetCharm()
        {
            return view_charm;
        }

        internal GameResultRelation GetGameResult()
        {
            return ui_result;
        }

        internal ReplayRelation GetReplay()
        {
            return ui_replay;
        }
    }

}
