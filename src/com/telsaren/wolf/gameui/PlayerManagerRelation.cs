/*
 * Lays out and drives the player seats. InitPlayer destroys any earlier seats and splits the
 * players into a left and a right column of (n+1)/2 rows, spaced evenly between the two anchor
 * heights. It creates a mirrored PlayerRelation for the right column and a floating name tag
 * (PlayerStateRelation) for each player. The remaining methods index the players array by seat to
 * forward state changes, so InitPlayer must run first. UpdatePlayerState moves each name tag to a
 * camera viewport point each time it is called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.telsaren.wolf.gameui
{
    public class PlayerManagerRelation : com.priroria.relation.RelationView
    {
        com.priroria.relation.RelationLink prefab_player;
        Transform pos_lt;
        Transform pos_rt;
        Transform pos_rb;

        com.priroria.relation.RelationLink prefab_player_state;
        /// <summary>
        /// Callback type for a seat click; it receives the clicked player's array index.
        /// </summary>
        public delegate void OnPlayerSelect(int index);
        Camera camera;

        public PlayerManagerRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            prefab_player = link.GetLinkList(0);
            pos_lt = link.GetLinkComponent<Transform>(1);
            pos_rt = link.GetLinkComponent<Transform>(2);
            pos_rb = link.GetLinkComponent<Transform>(3);
            prefab_player_state = link.GetLinkList(4);
            camera = link.GetLinkComponent<Camera>(5);
        }

        /// <summary>
        /// Every seat gets the same callback, so players must already exist from InitPlayer.
        /// </summary>
        public void RegistSelect(OnPlayerSelect fun)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].RegistSelect(fun);
            }
        }

        internal void SetPlayerAlive(int index, bool alive)
        {
            players[index].SetAlive(alive);
        }

        PlayerRelation[] players;
        PlayerStateRelation[] players_state;

        internal void InitPlayer(WolfPlayer[] info,int seat_player)
        {
            // Earlier seats and name tags are destroyed immediately, so they are gone before the
            // new set is built in the same frame.
            if (players != null)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    GameObject.DestroyImmediate(players[i].GetGameObject());
                    GameObject.DestroyImmediate(players_state[i].GetGameObject());
                }
                players = null;
                players_state = null;
            }

            Transform t = GetGameObject().transform;
            Vector3 pos_lt = this.pos_lt.localPosition;
            Vector3 pos_rb = this.pos_rb.localPosition;
            // Rows per column: (n+1)/2, so 9 players give 5. Seats 0–4 go left (side 0) and seats
            // 5–8 go right at rows 0–3.
            int count = (info.Length + 1) / 2;
            players = new PlayerRelation[info.Length];
            players_state = new PlayerStateRelation[info.Length];

            for (int i = 0; i < info.Length; i++)
            {
                com.priroria.relation.RelationLink link = GameObject.Instantiate(prefab_player);
                Transform rt = link.transform;

                int index = i % count;
                int side = i / count;

                if (side == 0)
                {
                    rt.parent = this.pos_lt;
                }
                else
                {
                    rt.parent = this.pos_rt;
                }
                rt.localScale = Vector3.one;
                // A single row sits halfway. Otherwise row/(count-1) spreads rows from 0 to the
                // pos_rb minus pos_lt height, so count 5 gives fractions 0, .25, .5, .75 and 1,
                // and both columns use the same span.
                if(count==1)
                    rt.localPosition = new Vector3(0, Mathf.Lerp(0, pos_rb.y - pos_lt.y, 0.5f), 0);
                else
                    rt.localPosition = new Vector3(0, Mathf.Lerp(0, pos_rb.y - pos_lt.y, (float)index / (count - 1)), 0);

                PlayerRelation player = new PlayerRelation(link);
                // Right-column seats are mirrored so their decorations face inward.
                player.SetFlip(side == 1);
                players[i] = player;

                

                // Name tags hang under this view's root rather than a column; UpdatePlayerState
                // positions them later.
                link = GameObject.Instantiate(prefab_player_state);
                rt = link.transform;
                rt.parent = GetGameObject().transform;
                rt.localScale = Vector3.one;
                PlayerStateRelation player_state = new PlayerStateRelation(link);
                player_state.Set(info[i].GetInfo().nickname,info[i].seat, info[i].seat == seat_player);
                players_state[i] = player_state;
                
            }

            // The array position i is also the index given to SetPlayer, so clicks and all
            // index-based setters refer to the same seat numbering.
            for (int i = 0; i < info.Length; i++)
            {
                PlayerRelation player=players[i];
                player.SetPlayer(i, info[i], i == seat_player);
                UpdatePlayer(i, info[i]);
            }
        }

        /// <summary>
        /// Alive players show their online state. Dead players hide the offline icon and get the
        /// Dead state when online or Dead_Off when offline.
        /// </summary>
        public void UpdatePlayer(int sit, WolfPlayer p)
        {
            PlayerRelation player = players[sit];
            player.SetRole(p.GetRole());

            player.SetAlive(p.IsAlive());
            if (p.IsAlive())
            {
                player.SetOnline(p.IsOnline());
            }
            else
            {
                player.SetOnline(true);
                player.SetState(p.IsOnline()?WolfPlayer.State.Dead:WolfPlayer.State.Dead_Off);
            }
        }

        internal void SetRole(int index, WolfPlayer.Role role)
        {
            players[index].SetRole(role);
        }

        internal void SetState(int index, WolfPlayer.State state)
        {
            players[index].SetState(state);
        }

        /// <summary>
        /// Both columns need a TweenPosition: fade out plays it in reverse and fade in plays it
        /// forward.
        /// </summary>
        internal void PlayerFadeOut()
        {
            pos_lt.GetComponent<TweenPosition>().PlayReverse();
            pos_rt.GetComponent<TweenPosition>().PlayReverse();
        }
        internal void PlayerFadeIn()
        {
            pos_lt.GetComponent<TweenPosition>().PlayForward();
            pos_rt.GetComponent<TweenPosition>().PlayForward();
        }
        /// <summary>
        /// Clears all markers, then shows each key seat's chosen target (the value) on that seat.
        /// The viewer's own seat is skipped.
        /// </summary>
        public void ShowWolfTarget(Dictionary<int, int> dic_target,int player_seat)
        {
            ClearWolfTarget();
            foreach (var kv in dic_target)
            {
                if (kv.Key == player_seat)
                    continue;
                players[kv.Key].SetWolfTarget(kv.Value);
            }
        }

        public void ClearWolfTarget()
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].SetWolfTarget(-1);
            }
        }

        internal void SetSubState(int index, WolfPlayer.SubState subState)
        {
            players[index].SetSubState(subState);
        }

        /// <summary>
        /// Exactly one seat, the one matching index, shows the police badge; an index outside the
        /// range hides every badge.
        /// </summary>
        internal void ShowPolice(int index)
        {
            Debug.Log("-------------------------------------------ShowPolice:" + index);
            for (int i = 0; i < players.Length; i++)
            {
                players[i].ShowPolice(i == index);
            }
        }

        internal void SetSelected(int index, bool b)
        {
            players[index].SetSelected(b);
        }
        internal void ClearSelected()
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].SetSelected(false);
            }
        }

        internal void SetTalk(int curr_talk, bool p)
        {
            players[curr_talk].SetTalk(p);
        }

        /// <summary>
        /// All campaign marks are cleared first; a null list just leaves them cleared.
        /// </summary>
        internal void ShowPoliceCampain(int[] campains)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].ShowPoliceCampain(false);
            }
            if (campains == null)
                return;
            for (int i = 0; i < campains.Length; i++)
            {
                players[campains[i]].ShowPoliceCampain(true);
            }
        }

        internal void SetOffline(int index, bool is_online)
        {
            players[index].SetOnline(is_online);
        }

        internal void SetWolfTarget(int index, bool p)
        {
            players[index].SetWolfTarget(p);
        }

        /// <summary>
        /// vp is a viewport point. The tag shows only when the point is in front of the camera (z
        /// &gt; 0) and x lies within 0 to 1, while y is not checked.
        /// </summary>
        internal void UpdatePlayerState(int index, Vector3 vp)
        {
            if (vp.z > 0&&vp.x>=0&&vp.x<=1)
            {
                Vector3 pos = camera.ViewportToWorldPoint(vp);
                players_state[index].GetGameObject().SetActive(true);
                players_state[index].GetGameObject().transform.position = pos;
            }
            else
            {
                players_state[index].GetGameObject().SetActive(false);
            }
        }

        /// <summary>
        /// Hides every name tag, and does nothing before InitPlayer has created the seats.
        /// </summary>
        internal void SetUserState(bool p)
        {
            if (players != null)
            {
                for (int i = 0; i < players_state.Length; i++)
                {
                    players_state[i].GetGameObject().SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the seat's world position, not its local position within the column.
        /// </summary>
        internal Vector3 GetPostion(int index)
        {
            return players[index].GetGameObject().transform.position;
        }
    }
}
