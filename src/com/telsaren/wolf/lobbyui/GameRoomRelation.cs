/*
 * Drives the waiting-room screen. ShowGameRoom is the entry point. It fills a grid of role cards
 * taken from the room config for the given player count and a grid of empty player slots. It also
 * shows either the owner's buttons or the guest's buttons. Both grids take their items from object
 * pools, and pooled items that are not in use are parked under root_unused. PlayerJoinRoom and
 * PlayerLeaveRoom then fill and clear slots in player_list, matching them by user id. If the owner
 * leaves, the screen is torn down. In the editor, an OnGUI test panel feeds fake players through
 * the same join and leave methods.
 */
using UnityEngine;
using com.brabenor.ui;
using System.Collections.Generic;
using com.brabenor.tool;
using com.priroria.relation;

namespace com.telsaren.wolf.lobbyui
{
    public class GameRoomRelation : RelationView
    {
        
        /// <summary>
        /// 角色滚动框
        /// </summary>
        UIScrollView scroll_charactor;
        
        /// <summary>
        /// 角色排列
        /// </summary>
        UIGrid grid_charactor;

        /// <summary>
        /// 玩家滚动框
        /// </summary>
        UIScrollView scroll_player;

        /// <summary>
        /// 玩家排列
        /// </summary>
        UIGrid grid_player;

        /// <summary>
        /// 游戏未使用节点
        /// </summary>
        Transform root_unused;

        /// <summary>
        /// 房间号
        /// </summary>
        UILabel label_room_number;

        /// <summary>
        /// 房间模式名称
        /// </summary>
        UILabel label_room_model;

        /// <summary>
        /// 房间人数
        /// </summary>
        UILabel room_people_num;

        /// <summary>
        /// 语言按钮
        /// </summary>
        GameObject btn_talk;

        /// <summary>
        /// 房主解散房间
        /// </summary>
        GameObject btn_oweners_exit;

        /// <summary>
        /// 开始游戏
        /// </summary>
        GameObject btn_start;

        /// <summary>
        /// 邀请好友
        /// </summary>
        GameObject btn_invite;

        /// <summary>
        /// 准备游戏
        /// </summary>
        GameObject btn_ready;

        /// <summary>
        /// 离开房间
        /// </summary>
        GameObject btn_player_exit;

        /// <summary>
        /// 角色预制体
        /// </summary>
        GameObject prefab_roomcharacter;

        /// <summary>
        /// 玩家预制体
        /// </summary>
        GameObject prefab_roomplayer;

        /// <summary>
        /// Pooled role cards reuse the card view type from the room-creation screen. Pool tag 0 is
        /// passed to the callbacks.
        /// </summary>
        ObjectPoolExtend<CreateRoomRelation.CreateRoomCharacterRelation> pool_character;
        /// <summary>
        /// Pooled player slots, with pool tag 1.
        /// </summary>
        ObjectPoolExtend<GameRoomPlayerRelation> pool_gameroom;

        /// <summary>
        /// Slots spawned by the last UpdatePlayer, in grid order. PlayerJoinRoom fills the first
        /// free slot in this order.
        /// </summary>
        List<GameRoomPlayerRelation> player_list = new List<GameRoomPlayerRelation>();


        /// <summary>
        /// User ids added by the editor test panel, so that its leave button can pick one at
        /// random.
        /// </summary>
        List<string> test_player = new List<string>();
        /// <summary>
        /// Caret-separated record filled with user id, nickname, icon and owner flag, then parsed
        /// by GameRoomPlayer. For example, id 1 and owner flag 0 give "1^玩家1^^0^1".
        /// </summary>
        string test_data = "{0}^{1}^{2}^{3}^1";
        /// <summary>
        /// Counter for editor test players. Each join click increments it first, so the ids are
        /// "1", "2", and so on.
        /// </summary>
        int user_id;
        public GameRoomRelation(RelationLink link)
            :base(link)
        {
            scroll_charactor = link.GetLinkComponent<UIScrollView>(0);
            grid_charactor = link.GetLinkComponent<UIGrid>(1);
            prefab_roomcharacter = link.GetLinkObject(2);
            scroll_player    = link.GetLinkComponent<UIScrollView>(3);
            grid_player      = link.GetLinkComponent<UIGrid>(4);
            prefab_roomplayer = link.GetLinkObject(5);
            root_unused      = link.GetLinkComponent<Transform>(6);
            label_room_number = link.GetLinkComponent<UILabel>(7);
            label_room_model = link.GetLinkComponent<UILabel>(8);
            room_people_num = link.GetLinkComponent<UILabel>(9);
            btn_talk = link.GetLinkObject(10);
            btn_oweners_exit = link.GetLinkObject(11);
            btn_start = link.GetLinkObject(12);
            btn_invite = link.GetLinkObject(13);
            btn_ready = link.GetLinkObject(14);
            btn_player_exit = link.GetLinkObject(15);

            pool_character = new ObjectPoolExtend<CreateRoomRelation.CreateRoomCharacterRelation>(
                6, 10, root_unused, prefab_roomcharacter, OnCreateCharacter, PoolState, 0
                );

            pool_gameroom = new ObjectPoolExtend<GameRoomPlayerRelation>(
                12, 20, root_unused, prefab_roomplayer, OnCreatePlayer, PoolState, 1
                );

            // The talk button uses a press handler rather than a click handler, so it reports both
            // press and release.
            UITool.RegistPressFun(btn_talk, OnTalk);
            UITool.RegistClickFun(btn_oweners_exit, OnOwenersExit);
            UITool.RegistClickFun(btn_start, OnStartGame);
            UITool.RegistClickFun(btn_invite, OnInvite);
            UITool.RegistClickFun(btn_ready, OnGameReady);
            UITool.RegistClickFun(btn_player_exit, OnPlayerExit);
           
        }

        /// <summary>
        /// Raises Talk with the press state, true on press and false on release, so listeners can
        /// start and stop. The click sound plays on both.
        /// </summary>
        void OnTalk(GameObject go, bool state)
        {
            CallEvent(Event.Talk, state);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnOwenersExit(GameObject go)
        {
            // The owner's and the guest's exit both hide the screen before raising their event.
            Hide();
            CallEvent(Event.OwenersExit);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnStartGame(GameObject go)
        {
            CallEvent(Event.StartGame);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnInvite(GameObject go)
        {
            CallEvent(Event.Invite);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnGameReady(GameObject go)
        {
            CallEvent(Event.GameReady);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnPlayerExit(GameObject go)
        {
            Hide();
            CallEvent(Event.PlayerExit);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        void SetButtonActive(bool oweners)
        {
            btn_talk.gameObject.SetActive(oweners);
            btn_oweners_exit.gameObject.SetActive(oweners); 
            btn_start.gameObject.SetActive(oweners);
            btn_invite.gameObject.SetActive(oweners);
            btn_ready.gameObject.SetActive(!oweners);
            btn_player_exit.gameObject.SetActive(!oweners);
        }


        #region Object Pool

        /// <summary>
        /// Pool creation callback. objs[0] is the newly made GameObject. Its 0.6 scale is applied
        /// only here, when the pool creates an instance.
        /// </summary>
        CreateRoomRelation.CreateRoomCharacterRelation OnCreateCharacter(int tag, params object[] objs)
        {
            GameObject root = (GameObject)objs[0];
            float scale = 0.6f;
            root.transform.localScale = new Vector3(scale, scale, scale);
            RelationLink link = root.GetComponent<RelationLink>();
            CreateRoomRelation.CreateRoomCharacterRelation relation = new CreateRoomRelation.CreateRoomCharacterRelation(link);
            return relation;
        }


        GameRoomPlayerRelation OnCreatePlayer(int tag, params object[] objs)
        {
            GameObject root = (GameObject)objs[0];
            RelationLink link = root.GetComponent<RelationLink>();
            GameRoomPlayerRelation relation = new GameRoomPlayerRelation(link);
            return relation;
        }

        /// <summary>
        /// objs[0] is the pooled view. Nothing happens on Active. On Deactive the view's object is
        /// parked under root_unused, and on Destroy it is destroyed. A null view, or a view whose
        /// GameObject is gone, is ignored.
        /// </summary>
        void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            RelationView relation = (RelationView)objs[0];
            if (relation != null && relation.GetGameObject())
            {
                switch (type)
                {
                    case PoolFunctionType.Active:
                        break;
                    case PoolFunctionType.Deactive:
                        relation.GetGameObject().transform.parent = root_unused;
                        break;
                    case PoolFunctionType.Destroy:
                        GameObject.Destroy(relation.GetGameObject());
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// 重置角色区
        /// </summary>
        void ResetCharactor()
        {
            // Re-lays out the grid after children change, then scrolls the view back to its start.
            grid_charactor.Reposition();
            scroll_charactor.ResetPosition();
        }

        void ResetPlayer()
        {
            grid_player.Reposition();
            scroll_player.ResetPosition();
        }


        /// <summary>
        /// 更新角色
        /// </summary>
        void UpdateCharator(string room_number,int people_num)
        {
            pool_character.RecycleAll();
            CreateRoomConfig room_config = DataManager.Get<CreateRoomConfig>("room_config");
            CreateRoomData data = room_config.GetRoomData(people_num);
            UITool.SetText(label_room_number, room_number);
            UITool.SetText(room_people_num,people_num.ToString());
            UITool.SetText(label_room_model, data.GetModelString());
            for (int i = 0, length = data.datas.Length; i < length; i++)
            {
                CreateRoomRelation.CreateRoomCharacterRelation relation = pool_character.Spawn();
                relation.UpdateData(data.datas[i]);
                grid_charactor.AddChild(relation.GetGameObject().transform, (i == (length - 1)));
            }
            ResetCharactor();
        }

        /// <summary>
        /// 更新玩家
        /// </summary>
        void UpdatePlayer(int people_num)
        {
            pool_gameroom.RecycleAll();
            player_list.Clear();
            for (int i = 0; i < people_num; i++)
            {
                GameRoomPlayerRelation player = pool_gameroom.Spawn();
                player.Init();
                grid_player.AddChild(player.GetGameObject().transform, (i == (people_num - 1)));
                player_list.Add(player);
            }
            ResetPlayer();
        }

        /// <summary>
        /// Linear search over the slots. Slots with no player are skipped. Returns null when no
        /// slot holds that id.
        /// </summary>
        GameRoomPlayerRelation GetPlayer(string user_id)
        {
            for (int i = 0; i < player_list.Count; i++)
            {
                GameRoomPlayerRelation player = player_list[i];
                if(player.GetRoomPlayer()!=null && player.GetRoomPlayer().user_id.Equals(user_id))
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// 更新的房间号
        /// </summary>
        public void ShowGameRoom(string room_number,int people_num,bool oweners)
        {
            Show();
            test_player.Clear();
            UpdateCharator(room_number, people_num);
            UpdatePlayer(people_num);
            SetButtonActive(oweners);
        }

        
        /// <summary>
        /// A player who is already shown only has the slot refreshed, for example a change in the
        /// ready state. Otherwise the first empty slot takes the player. If none is empty, the
        /// room-full hint is shown and the player is dropped. A null player is ignored.
        /// </summary>
        public void PlayerJoinRoom(GameRoomPlayer player)
        {
            if (player != null)
            {
                GameRoomPlayerRelation relation = GetPlayer(player.user_id);
                if (relation != null)
                {
                    relation.SetRoomPlayer(player);
                }
                else
                {
                    for (int i = 0; i < player_list.Count; i++)
                    {
                        relation = player_list[i];
                        if (relation.GetRoomPlayer() == null)
                        {
                            relation.SetRoomPlayer(player);
                            return;
                        }
                    }

                    MessageTool.Hint("人数已满");
                }
            }

        }

        /// <summary>
        /// The owner flag is read before Init, because Init clears the slot's player. If the leaver
        /// was the owner, both pools and player_list are emptied and the screen hides. An unknown
        /// id does nothing.
        /// </summary>
        public void PlayerLeaveRoom(string user_id)
        {
            GameRoomPlayerRelation relation = GetPlayer(user_id);
            if (relation != null)
            {
                GameRoomPlayer player = relation.GetRoomPlayer();
                bool oweners = player != null ?  player.home_oweners : false;
                relation.Init();
                if (oweners)
                {
                    MessageTool.Hint("房间已经解散");
                    pool_gameroom.RecycleAll();
                    pool_character.RecycleAll();
                    player_list.Clear();
                    Hide();
                }
            }
        }


        

        /// <summary>
        /// Editor-only test panel, shown while the screen's object is active. The first button adds
        /// a non-owner test player. The second removes a random test player through
        /// PlayerLeaveRoom.
        /// </summary>
        public void OnGUI()
        {
            if (Application.isEditor && GetGameObject().activeSelf)
            {
                Rect rect = new Rect(0,0,100,100);
                if (GUI.Button(rect, "玩家加入"))
                {
                    user_id++;
                    TestPlayerData(user_id.ToString(), "玩家" + user_id.ToString(), string.Empty,0,true);
                }
                rect.y = 100;
                if (GUI.Button(rect, "玩家退出"))
                {
                    if (test_player.Count > 0)
                    {
                        string id = test_player[Random.Range(0, test_player.Count)];
                        if (test_player.Contains(id))
                        {
                            test_player.Remove(id);
                        }
                        PlayerLeaveRoom(id);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Builds a GameRoomPlayer from test_data and sends it through PlayerJoinRoom, exactly as a
        /// real join would. If add_testlist is true, its id is recorded for the editor leave
        /// button.
        /// </summary>
        public void TestPlayerData(string user_id,string nickname,string icon,int oweners,bool add_testlist)
        {
            WolfPlayerDetail my_detail = DataManager.Get<WolfPlayerDetail>("detail_player");
            string room_info = string.Format(test_data, user_id, nickname, icon, oweners);
            GameRoomPlayer player = new GameRoomPlayer(room_info);
            if (add_testlist)
            {
                test_player.Add(player.user_id);
            }
            PlayerJoinRoom(player);
        }

        
        public enum Event
        {
            Talk,
            OwenersExit,
            StartGame,
            Invite,
            GameReady,
            PlayerExit,
        }

        /// <summary>
        /// One player slot: name label, avatar texture, ready marker and owner marker at link
        /// indices 0 to 3. The player is null while the slot is empty.
        /// </summary>
        public class GameRoomPlayerRelation : RelationView
        {
            UILabel label_name;
            UITexture avatar;
            UISprite ready;
            UISprite home_oweners;
            GameRoomPlayer player;
            public GameRoomPlayerRelation(RelationLink link)
                : base(link)
            {
                label_name   = link.GetLinkComponent<UILabel>(0);
                avatar = link.GetLinkComponent<UITexture>(1);
                ready        = link.GetLinkComponent<UISprite>(2);
                home_oweners = link.GetLinkComponent<UISprite>(3);
            }

            /// <summary>
            /// Returns the slot to the waiting state: no player, placeholder name, and avatar and
            /// both markers hidden. GetPlayer and PlayerJoinRoom rely on the null player to
            /// recognise a free slot.
            /// </summary>
            public void Init()
            {
                player = null;
                UITool.SetText(label_name, "等待中...");
                avatar.gameObject.SetActive(false);
                ready.gameObject.SetActive(false);
                home_oweners.gameObject.SetActive(false);
            }

            /// <summary>
            /// The avatar is shown and then given the player's texture. The ready and owner markers
            /// follow the player's flags.
            /// </summary>
            public void SetRoomPlayer(GameRoomPlayer player)
            {
                this.player = player;
                avatar.gameObject.SetActive(true);
                UITool.SetText(label_name, player.nickname);
                WolfResTool.SetTexture(avatar, player.avater);
                ready.gameObject.SetActive(player.ready);
                home_oweners.gameObject.SetActive(player.home_oweners);
            }

            public GameRoomPlayer GetRoomPlayer()
            {
                return player;
            }
        }


    }
}
