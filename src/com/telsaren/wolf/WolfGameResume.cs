/*
 * Rebuilds the local game view from a server snapshot, for example after reconnecting. ResumeData
 * clears the UI, sets the game idle, restores player data and then sends the state's own data to a
 * handler chosen by the current table state. Most handlers forward the data to the matching live
 * WolfGame handler. Night phases that need no local action fall back to the dark screen with the
 * remaining time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.telsaren.wolf.data;
using UnityEngine;
using com.brabenor.tool;

namespace com.telsaren.wolf
{
    public class WolfGameResume
    {
        private WolfGame game;

        public WolfGameResume(WolfGame game)
        {
            this.game = game;
        }

        /// <summary>
        /// dic holds "global" with a numeric state string and a "state_data_N" entry for that
        /// state; state 5 reads "state_data_5".
        /// </summary>
        internal void ResumeData(IDictionary dic)
        {
            game.ClearUI();
            game.SetStateIdle();
            IDictionary global = dic["global"] as IDictionary;
            WolfGame.StateCode state = (WolfGame.StateCode)(int.Parse((string)global["state"]));
            IDictionary state_dic = dic["state_data_" + ((int)state)] as IDictionary;
            ResumePlayerData(global, state);
            TestTool.Log("Wolf","Resume Game State:"+state);
            // Loading and connecting overlays are dismissed only once the table has moved past
            // waiting and role picking.
            if (state != WolfGame.StateCode.TABLE_STATE_WAIT_BEGIN && state != WolfGame.StateCode.TABLE_STATE_PICK_ROLE)
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, false);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            }
            switch (state)
            {
				case WolfGame.StateCode.TABLE_STATE_WAIT_BEGIN:
					break;
				case WolfGame.StateCode.TABLE_STATE_PICK_ROLE:
					break;
                case WolfGame.StateCode.TABLE_STATE_GO_NIGHT:
                case WolfGame.StateCode.TABLE_STATE_PRE_WOLF_DO:
                    game.ResumeStateDark(WolfParse.GetTime(state_dic, "night_keep_time"));
                    break;
                case WolfGame.StateCode.TABLE_STATE_GO_DAY:
                    
                    break;
                case WolfGame.StateCode.TABLE_STATE_WOLF_DO:
                    ResumeWolfDo(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_GOD_DO:
                    ResumeGodDo(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_CAMPAIN_APPLY:
                    ResumePoliceCampian(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_CAMPAIN_DISSCUSS:
                    ResumePoliceDiscuss(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_CAMPAIN__VOTE:
                    ResumePoliceVote(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_SHOW_DEATH:
                case WolfGame.StateCode.TABLE_STATE_SHOW_DEATH_1:
                    ResumeShowDeath(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_DISCUSS_ORDER:
                    ResumeDisscussOrder(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_DISCUSS:
                    ResumeDiscuss(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_VOTE_TO_KILL:
                    ResumeVoteKill(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_VOTE_DEAD:
                    ResumeShowDeath(state_dic);
                    break;
                case WolfGame.StateCode.TABLE_STATE_END:
                    ResumeResult(state_dic);
                    break;
            }
        }

        private void ResumeDisscussOrder(IDictionary state_dic)
        {
            game.OnPoliceOrder(state_dic);
        }

        private void ResumeDiscuss(IDictionary state_dic)
        {
            game.OnStateDiscuss(state_dic);
            game.OnTalkNotify(state_dic);
        }

        private void ResumeResult(IDictionary dic)
        {
            game.OnGameResult(dic);
        }

        /// <summary>
        /// A positive remaining time means voting is still open; otherwise the data is treated as
        /// the death display that follows.
        /// </summary>
        private void ResumeVoteKill(IDictionary dic)
        {
            float time = WolfParse.GetTime(dic, "time");
            if (time > 0)
            {
                game.OnVoteWolfTime(dic);
            }
            else
            {
                ResumeShowDeath(dic);
            }
        }

        /// <summary>
        /// Each key is checked on its own, so one snapshot can replay the police handover, the
        /// hunter skill and last words in that order.
        /// </summary>
        private void ResumeShowDeath(IDictionary dic)
        {
            if (dic.Contains("give_police"))
            {
                game.OnGivePoliceNotify(dic);
            }
            if (dic.Contains("hunter_skill"))
            {
                game.OnGodDo(dic);
            }
            if(dic.Contains("cur_last_word"))
            {
                game.OnLastWordsNotify(dic);
            }
        }

        private void ResumePoliceVote(IDictionary dic)
        {
            game.OnCampainPoliceVote(dic);
        }

        private void ResumePoliceDiscuss(IDictionary dic)
        {
            game.OnCampainPoliceTalk(dic);
        }

        private void ResumePoliceCampian(IDictionary state_dic)
        {
            game.OnCampainPoliceApply(state_dic);
        }

        /// <summary>
        /// Prophet, Witch and Guard go back into their action unless god_oprt is exactly "true";
        /// those roles and all others otherwise just see darkness for the remaining time.
        /// </summary>
        private void ResumeGodDo(IDictionary dic)
        {
            WolfPlayer.Role role = game.GetPlayer().GetRole();
            switch (role)
            {
                case WolfPlayer.Role.Prophet:
                case WolfPlayer.Role.Witch:
                case WolfPlayer.Role.Guard:
				{
					if ((string)dic["god_oprt"] != "true")
					{
                        DataManager.Get<WolfSound>("wolf_sound").PlaySound("BGM_Night");
						game.OnGodDo(dic);
					}
					else
					{
						game.ResumeStateDark( WolfParse.GetTime(dic, "time"));
					}
				}
                    break;
                default:
                    game.ResumeStateDark( WolfParse.GetTime(dic, "time"));
                    break;
            }
        }

        /// <summary>
        /// Werewolves get the wolf phase and kill notification replayed; everyone else sees the
        /// night screen.
        /// </summary>
        private void ResumeWolfDo(IDictionary dic)
        {
            if (game.GetPlayer().GetRole() == WolfPlayer.Role.Werewolf)
            {
                game.OnWerewolfTime(dic);
                game.OnKillNotify(dic);
            }
            else
            {
                game.ResumeStateDark(WolfParse.GetTime(dic, "night_keep_time"));
            }
        }

        private void ResumePlayerData(IDictionary dic, WolfGame.StateCode state)
        {
            // Relies on enum order: any state declared before GO_DAY restores as Dark, and any
            // other state as Dawn.
            game.ResumePlayerData(dic, (state < WolfGame.StateCode.TABLE_STATE_GO_DAY) ? WolfRound.Day.Dark : WolfRound.Day.Dawn);
            WolfPlayer.Role role = game.GetPlayer().GetRole();
            switch (role)
            {
                case WolfPlayer.Role.Prophet:
                    break;
                case WolfPlayer.Role.Witch:
                    break;
                case WolfPlayer.Role.Hunter:
                    break;
            }
        }
    }
}
