/*
 * Runs the client side of the guard's night turn. On entry it reads the server payload. Only a
 * living guard gets the timer, prompt and seat picking, while a time of zero or less resumes the
 * dark night phase. Seat taps and the panel's no-guard button both reach OnGuardSelect, which
 * checks the pick against the previous night's seat before sending it and locking further picks.
 * Timer expiry and the server's Operator_End reply close the picking UI, and OnStateLeave
 * unregisters the server callbacks and resets the HUD and seat marks the turn set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;

namespace com.telsaren.wolf.state
{
    public class StateGuard : StateBase
    {
        public StateGuard(WolfGame game):base(game)
        {
            // The guard panel's buttons are routed here once, for the object's lifetime; only
            // NoGuard is acted on.
            game.GetUI().GetGuard().SetEventDelegate<GuardEvent>(this.OnGuardEvent);
        }

        private void OnGuardEvent(GuardEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case GuardEvent.NoGuard:
                    // -1 is handed to OnGuardSelect as the no-guard choice.
                    this.OnGuardSelect(-1);
                    break;
            }
        }

        public override void Update(float step)
        {
            
        }

        /// <summary>
        /// Seat guarded on the previous night, parsed from the entry payload; picking it again is
        /// refused.
        /// </summary>
        private int last_guard = 2;
        public override void OnStateEnter(params object[] ps)
        {
            WolfPlayer p = game.GetPlayer();
            // ps[0] must be the server payload dictionary; a missing or non-numeric "data" value
            // makes int.Parse below throw.
            Dictionary<string, object> dic = ps[0] as Dictionary<string, object>;
            float time = WolfParse.GetTime(dic, "time");
            if (time > 0)
            {
                if (p.IsRole(WolfPlayer.Role.Guard))
                {
                    if (p.IsAlive())
                    {
                        DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Guard");

                        // Operator_End lets the server close the turn early; both registrations
                        // are undone in OnStateLeave.
                        game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);
                        game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.GOD_DO_CB, this.OnGuardCB, 1.5f);

                        // Example: data "3" stores 3, so tapping seat 3 shows the repeat-guard
                        // hint while seat 5 is accepted.
                        last_guard = int.Parse((string)dic["data"]);
                        game.GetUI().GetHUD().StartTime(time);
                        DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                        game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Guard);
                        game.GetUI().GetGuard().ShowGuard(last_guard);
                        game.GetUI().GetPlayerManager().RegistSelect(this.OnGuardSelect);
                        game.GetUI().GetNight().Hide();
                        game.GetUI().GetPlayerManager().PlayerFadeIn();
                        game.ShowScene(WolfGame.SceneState.Crystal_Ball);
                    }
                    else
                    {
                        // A dead guard gets no seat callback, so taps do nothing this turn.
                        game.GetUI().GetPlayerManager().RegistSelect(null);
                    }
                }
            }
            else
            {
                float keep_time = WolfParse.GetTime(dic, "night_keep_time");
                game.ResumeStateDark(keep_time);
            }

        }

        private void OnOperaterEnd(IDictionary obj)
        {
            this.OnTimerOver();
        }

        /// <summary>
        /// Shared by ticker expiry and Operator_End; it only stops picking and hides the panel,
        /// leaving the HUD timer to OnStateLeave.
        /// </summary>
        private void OnTimerOver()
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetGuard().Hide();
        }

        private void OnGuardCB(IDictionary dic)
        {
        }

        private void OnGuardSelect(int index)
        {
            // Checks run in order: an invalid seat is sent as-is as no guard; a dead player or
            // last night's seat is refused with a hint and picking stays open; only a living,
            // different seat is highlighted, sent and marked Guard.
            if (!game.IsPlayerIndexValid(index))
            {
                game.GetServer().RequestGuard(index);
                this.SetStateEnd();
                // Remembered so OnStateLeave can clear the sub-state set here.
                index_select = index;
                return;
            }
            else if (!game.IsPlayerAlive(index))
            {
                MessageTool.Hint("该玩家已死");
            }
            else if (index != last_guard)
            {
                game.SetPlayerSelected(index);
                game.GetServer().RequestGuard(index);
                game.GetUI().GetPlayerManager().SetSubState(index, WolfPlayer.SubState.Guard);
                this.SetStateEnd();
                index_select = index;
                return;
            }
            else
            {
                MessageTool.Hint("不能连续两个晚上守护同一个玩家");
            }
        }

        /// <summary>
        /// Removing the select callback stops a second tap from sending another request.
        /// </summary>
        private void SetStateEnd()
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetGuard().ShowGuardEnd();
        }

        int index_select = MessageTool.INVALID;
        public override void OnStateLeave()
        {
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.GOD_DO_CB, null);
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, null);
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetGuard().Hide();
            // Only a non-negative seat carries a Guard mark to clear.
            if (index_select >= 0)
            {
                game.GetUI().GetPlayerManager().SetSubState(index_select, WolfPlayer.SubState.None);
            }
            game.GetUI().GetPlayerManager().ClearSelected();
            game.ShowScene(WolfGame.SceneState.BG);
        }

        public override void OnNewTurn()
        {
        }
    }
}
