/*
 * Runs the lobby scene's lifecycle and turns login results into shared game data. Init must run
 * first: it registers OnLogin for the login scene event, builds the lobby UI manager from this
 * GameObject's RelationLink, and stores a LobbyProcesser in DataManager under "processer".
 * StartScene and EndScene later fetch that processer, so it must already be stored. They show or
 * hide the GameObject, raise the start or end scene and share events, and attach or detach the URL
 * handler. OnLogin parses the login payload into backpack, store, room-config and login records in
 * DataManager before moving on to the lobby.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using LobbyUI = com.telsaren.wolf.lobbyui.LobbyRelationManager;
using ShareUI = com.telsaren.wolf.shareui.ShareRelationManager;
using CollectionUtil = com.brabenor.tool.CollectionTool;
using com.brabenor.tool;
using com.brabenor.platform;
using com.priroria.relation;
using com.brabenor.analytics;
using com.telsaren.wolf.shareui;
using com.telsaren.wolf.lobbyui;

namespace com.telsaren.wolf.lobby
{
    public class LobbyScene : MonoBehaviour
    {
        #region
        /// <summary>
        /// Built once in Init and handed to the processer; the processer then reaches the UI
        /// through it.
        /// </summary>
        private LobbyRelationManager ui_lobby;
        #endregion
        #region
        private void Awake()
        {
        }
        void Update()
        {
        }

        void OnGUI()
        {
            // The game room debug GUI is drawn only in the editor. Each link of the chain is
            // null-checked because OnGUI can run before Init or before a game room exists.
            if (Application.isEditor)
            {
                LobbyProcesser processer = DataManager.Get<LobbyProcesser>("processer");
                if (processer != null && processer.GetUI() != null && processer.GetUI().GetGameroom() != null)
                {
                    processer.GetUI().GetGameroom().OnGUI();
                }
            }
        }
        #endregion
        public void StartScene()
        {
            gameObject.SetActive(true);
            DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Lobby_Start);
            // OnURL is registered only here and removed in EndScene, so URL messages are handled
            // only while the lobby is active.
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.URL, OnURL);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.RollVisable, true);
            ShareUI ui_share = DataManager.Get<ShareUI>("share_ui");
            // The shared UI is cleared on both entry and exit so nothing from the previous scene
            // remains visible.
            ui_share.Clear();
            LobbyProcesser processer = DataManager.Get<LobbyProcesser>("processer");
            if (processer != null)
            {
                processer.StartLobby();
            }
        }

        internal void EndScene()
        {
            ShareUI ui_share = DataManager.Get<ShareUI>("share_ui");
            ui_share.Clear();
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Clear);
            DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Lobby_End);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.RollVisable, false);
            gameObject.SetActive(false);
            // The handler is detached after the scene is hidden, mirroring the registration in
            // StartScene.
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.URL, OnURL);
            LobbyProcesser processer = DataManager.Get<LobbyProcesser>("processer");
            if (processer != null)
            {
                processer.EndLobby();
            }
        }

        #region URL
        /// <summary>
        /// 3d touch URL消息
        /// </summary>
        void OnURL(object[] objs)
        {
            // The first argument must be a UrlHandler; any other type makes the cast throw.
            UrlHandler handler = (UrlHandler)objs[0];
            handler.ProcessUrl(OnProcess);
        }

        /// <summary>
        /// Returns true when the dictionary matches either the room URL or the start URL, which
        /// tells the handler the URL was taken. Anything else returns false.
        /// </summary>
        bool OnProcess(Dictionary<string, object> dic)
        {
            ShareTool tool_url = DataManager.Get<ShareTool>("Share_Tool");
            if (tool_url.IsUrl(dic, "Room_Url", "Room"))
            {
                return true;
            }
            else if (tool_url.IsUrl(dic, "Start_Url", "Start"))
            {
                return true;
            }
            return false;
        }
        #endregion

        void OnLogin(object[] objs)
        {
            // The "as" cast gives null when the payload is not a dictionary. Every record below is
            // then built from that null value.
            IDictionary obj_ret = objs[0] as IDictionary;
            BackpackInfo info_bag = new BackpackInfo(CollectionUtil.GetValue<IList>(obj_ret, "bagList"));
            DataManager.Set("backpack_info", info_bag);
            // The bag list feeds the backpack and the store alike, so both start from the same
            // item data.
            StoreInfo info_store = new StoreInfo(CollectionUtil.GetValue<IList>(obj_ret, "payList"), CollectionUtil.GetValue<IList>(obj_ret, "bagList"), null);
            DataManager.Set("store_info", info_store);
            CreateRoomConfig config = new CreateRoomConfig(null);
            DataManager.Set("room_config", config);
            LoginInfo info = new LoginInfo(obj_ret);
            DataManager.Set("login_data", info);
            BuglyAgent.SetUserId(info.user_id.ToString());
            // Reads back the LoginInfo stored two lines earlier, so the analytics event carries
            // the same user id as the crash reporter.
            AnalyticsReciver.event_analytics.CallEvent(AnalyticsEvent.Login, DataManager.Get<LoginInfo>("login_data").user_id);
            // Switches to the lobby only after every record is in DataManager, so lobby code that
            // runs on the switch can read them.
            MainLoop.AccountToLobby();
            GameOption.SaveOption();
        }

        internal LobbyProcesser Init()
        {
            DataManager.Get<EventManager<SceneEvent>>("event_scene").RegistEvent(SceneEvent.Login, OnLogin);
            // Needs a RelationLink component on the same GameObject; GetComponent returns null
            // without one.
            ui_lobby = new LobbyRelationManager(GetComponent<RelationLink>());
            LobbyProcesser processer = new LobbyProcesser(ui_lobby);
            DataManager.Set("processer", processer);
            return processer;
        }
    }
}
