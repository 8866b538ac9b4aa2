/*
 * Builds the end-of-game screen. The constructor pulls the linked widgets by slot index, wires the
 * buttons, and sets up a pool of role entries that wait under a hidden root. ShowResult stores the
 * result and the in-game flag, recycles every pooled entry and picks which side's banner shows win
 * or fail. It then fills the first grid with the good side and the second with the wolf side
 * through AddRole. Button clicks raise this view's Event values and a click sound on the shared
 * "event_share" manager, and role entries report back through InterEvent.Role, which is forwarded
 * as Event.Role.
 */
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class GameResultRelation : com.priroria.relation.RelationView
    {
        UISprite sprite_win_1;
        UIGrid grid_1;
        UIScrollView sroll_1;
        UISprite sprite_win_2;
        UIGrid grid_2;
        UIScrollView sroll_2;

        GameObject root_unused;
        GameObject btn_lobby;
        GameObject btn_share;
        GameObject btn_replay;

        com.priroria.relation.RelationLink prefab_role;

        GameObject btn_back;
        GameObject btn_close;

        public enum Event
        {
            Lobby,
            Replay,
            Share,
            Role,
        }

        public enum InterEvent
        {
            Role,
        }

        Transform t;

        /// <summary>
        /// Pool of per-player result entries shared by both grids; entries not in use wait, hidden,
        /// under root_unused.
        /// </summary>
        com.brabenor.tool.ObjectPool<ResultRoleRelation> pool_role;
        public GameResultRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            // Link slots are positional: 0–2 are the first panel (filled with the good side), 3–5
            // the second (wolf side), so reordering the prefab's links changes what each field
            // receives.
            sprite_win_1 = link.GetLinkComponent<UISprite>(0);
            grid_1 = link.GetLinkComponent<UIGrid>(1);
            sroll_1 = link.GetLinkComponent<UIScrollView>(2);

            sprite_win_2 = link.GetLinkComponent<UISprite>(3);
            grid_2 = link.GetLinkComponent<UIGrid>(4);
            sroll_2 = link.GetLinkComponent<UIScrollView>(5);

            root_unused = link.GetLinkObject(6);

            btn_lobby = link.GetLinkObject(7);
            btn_share = link.GetLinkObject(8);
            btn_replay = link.GetLinkObject(9);
            prefab_role = link.GetLinkList(10);
            t = link.GetLinkComponent<Transform>(11);

            btn_close = link.GetLinkObject(12);
            btn_back = link.GetLinkObject(13);

            
            com.brabenor.ui.UITool.RegistClickFun(btn_lobby, OnLobbyClick);
            com.brabenor.ui.UITool.RegistClickFun(btn_replay, OnReplayClick);
            com.brabenor.ui.UITool.RegistClickFun(btn_share, OnShareClick);
            com.brabenor.ui.UITool.RegistClickFun(btn_close, OnClose);

            com.brabenor.ui.UITool.RegistClickFun(btn_back, OnBack);

            // Pool callbacks: create instantiates the role prefab under root_unused, activate
            // shows it, deactivate hides it and moves it back under root_unused, and destroy
            // destroys its GameObject.
            pool_role = new com.brabenor.tool.ObjectPool<ResultRoleRelation>(6, 12, OnCreate, OnActive, OnDeactive, OnDestroy);
            // Keeping the holding root inactive keeps pooled entries invisible even while they sit
            // under it.
            root_unused.SetActive(false);
        }

        void OnBack(GameObject go)
        {
            Hide();
        }

        void OnClose(GameObject go)
        {
            Hide();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Registers the lobby button for debug robot touches while visible; OnDisable removes
            // the same registration, so the two stay paired.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_lobby, 2);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_lobby, 2);
        }

        void OnDestroy(ResultRoleRelation t)
        {
            UnityEngine.Object.Destroy(t.GetGameObject());
        }

        void OnDeactive(ResultRoleRelation t)
        {
            t.GetGameObject().SetActive(false);
            // Moving a recycled entry back under the hidden root takes it out of the grid it was
            // shown in, so the grid no longer lays it out.
            t.GetGameObject().transform.parent = root_unused.transform;
        }

        void OnActive(ResultRoleRelation t)
        {
            t.GetGameObject().SetActive(true);
        }

        ResultRoleRelation OnCreate()
        {
            // Each new entry wraps its own instance of the role prefab and starts under the hidden
            // root until AddRole moves it into a grid.
            com.priroria.relation.RelationLink link = GameObject.Instantiate(prefab_role);
            ResultRoleRelation a = new ResultRoleRelation(link);
            a.GetGameObject().transform.parent = root_unused.transform;
            return a;
        }

        void OnShareClick(GameObject go)
        {
            CallEvent(Event.Share);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        void OnReplayClick(GameObject go)
        {
            // Replay hands back the GameResult stored by the last ShowResult, so ShowResult must
            // have run before this button is clicked.
            CallEvent(Event.Replay, result);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        void OnLobbyClick(GameObject go)
        {
            // Lobby is only raised when the screen was shown in game; the screen hides in either
            // case.
            if (in_game)
            {
                CallEvent(Event.Lobby);
            }
            Hide();
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        GameResult result;
        bool in_game;

        internal void ShowResult(GameResult result, bool in_game)
        {
            this.in_game = in_game;
            this.result = result;
            WolfPlayer[] all_player = result.players;
            // Recycling first returns every entry from an earlier ShowResult to the pool, so
            // repeated calls do not stack rows in the grids.
            pool_role.RecycleAll();
            Show();
            // Good victory gives panel 1 the win sprite and panel 2 the fail sprite; any other
            // victory value swaps them.
            if (result.victory == GameResult.Victory.Good)
            {
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_win_1, "Game_Result_Win");
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_win_2, "Game_Result_Fail");
            }
            else
            {
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_win_2, "Game_Result_Win");
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_win_1, "Game_Result_Fail");
            }

            AddRole(result.good_side, all_player, grid_1, sroll_1, pool_role, result.seat_player);
            AddRole(result.wolf_side, all_player, grid_2, sroll_2, pool_role, result.seat_player);

            // Lobby is shown only in game and back only outside it, while close is always hidden
            // here.
            btn_lobby.SetActive(in_game);
            btn_close.SetActive(false);
            btn_back.SetActive(!in_game);

            // In game three buttons are spaced 218 units apart in x; outside the game two buttons
            // are spaced 300 apart. Both rows start at x 0 and the lobby button's current local y.
            if (in_game)
                com.brabenor.ui.UITool.Marshalling(new GameObject[] { btn_lobby, btn_replay, btn_share }, new Vector3(0, btn_lobby.transform.localPosition.y, 0), new Vector3(218, 0, 0));
            else
            {
                com.brabenor.ui.UITool.Marshalling(new GameObject[] { btn_replay, btn_share }, new Vector3(0, btn_lobby.transform.localPosition.y, 0), new Vector3(300, 0, 0));
            }
            
        }

        /// <summary>
        /// Spawns one pooled entry per RoleResult, adds it to the grid and binds it to the player
        /// at that result's seat. With three roles, i runs 0 to 2 and only i = 2 passes true to
        /// AddChild. ResetGrid runs once after the loop.
        /// </summary>
        void AddRole(GameResult.RoleResult[] roles, WolfPlayer[] players, UIGrid grid, UIScrollView scroll, 
            com.brabenor.tool.ObjectPool<ResultRoleRelation> pool_role, int seat_player)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                ResultRoleRelation rrr = pool_role.Spawn();
                Transform t = rrr.GetGameObject().transform;

                grid.AddChild(t, i == roles.Length - 1);
                // Reset to unit scale after the entry is reparented into the grid.
                t.localScale = Vector3.one;
                // roles[i].index is used as a seat index into players, so it has to be within the
                // players array.
                int seat = roles[i].index;
                var info = players[seat].GetInfo();
                // The entry is flagged as the viewer's own when its seat equals
                // result.seat_player.
                rrr.SetRole(players[seat], seat == seat_player);
                rrr.SetEventDelegate<InterEvent>(OnInterEvent);
            }
            com.brabenor.ui.UITool.ResetGrid(scroll, grid);
        }


        /// <summary>
        /// Role entries raise InterEvent.Role, and it is re-raised to this view's listeners as
        /// Event.Role with the same arguments.
        /// </summary>
        void OnInterEvent(InterEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case InterEvent.Role:
                    {
                        CallEvent(Event.Role, objs);
                    }
                    break;
            }
        }

    }
}
