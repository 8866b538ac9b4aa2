/*
 * Handles the hunter's shot. With a positive time, entry starts the countdown, shows the hunter
 * panel and lets the player tap a seat, and the panel's waiver button routes into the same
 * selection handler. OnHunterSelect refuses the player's own seat and dead players. On a valid
 * target it sends the shot request, marks the seat Shot and stops further picks. The timer or the
 * server's Operator_End message hides the panel, and OnStateLeave stops the timer, clears the mark
 * and returns to the Scene view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;

namespace com.telsaren.wolf.state
{
    public class StateHunter:StateBase
    {
        public StateHunter(WolfGame game):base(game)
        {
            game.GetUI().GetHunter().SetEventDelegate<HunterEvent>(this.OnHunterEvent);
            // Unlike Operator_End, this server handler is set once here and not cleared in
            // OnStateLeave.
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Hunter_Skill_CB, OnHunterCB, 1.5f);
        }

        private void OnHunterCB(IDictionary dic)
        {
            
        }

        /// <summary>
        /// Latches the first panel event of a turn, so later button presses are ignored until
        /// OnStateEnter resets it.
        /// </summary>
        HunterEvent curr_event = HunterEvent.None;
        private void OnHunterEvent(HunterEvent evt, params object[] objs)
        {
            if (curr_event != HunterEvent.None)
            {
                return;
            }
            curr_event = evt;
            switch (evt)
            {
                case HunterEvent.Waiver:
                    this.OnHunterSelect(MessageTool.INVALID_CANCEL);
                    break;
            }
        }

        public override void Update(float step)
        {
            
        }

        public override void OnStateEnter(params object[] ps)
        {
            // Both fields carry over from the object's previous use, so they are reset before the
            // payload is read.
            curr_event = HunterEvent.None;
            index_select = MessageTool.INVALID;
            Dictionary<string, object> dic = ps[0] as Dictionary<string, object>;
            float time = WolfParse.GetTime(dic, "time");
            // With no time left nothing is shown and no callbacks are registered.
            if (time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);
                DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                WolfPlayer p = game.GetPlayer();
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Hunter);
                game.GetUI().GetPlayerManager().RegistSelect(OnHunterSelect);
                game.GetUI().GetNight().Hide();
                game.GetUI().GetHunter().Show();
                game.GetUI().GetHunter().ShowButton(true);
                game.ShowScene(WolfGame.SceneState.Crystal_Ball);
            }
            else
            {
                
            }
        }

        private void OnOperaterEnd(IDictionary obj)
        {
            this.OnTimerOver();
        }

        private void OnTimerOver()
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetHunter().Hide();          
        }

        int index_select = MessageTool.INVALID;
        private void OnHunterSelect(int index)
        {
            // Any invalid index, including the waiver value, sends the stored index_select rather
            // than the index itself; that still holds its reset value unless a target was accepted
            // earlier this turn.
            if (!game.IsPlayerIndexValid(index))
            {
                game.GetServer().RequestShot(index_select);
                game.GetUI().GetPlayerManager().RegistSelect(null);
            }
            else
            {
                // Example: seated at index 4, tapping 4 shows the cannot-pick-self hint and
                // picking stays open.
                if (index == game.GetPlayerSeat())
                {
                    MessageTool.Hint("不能选择自己");
                }
                else if (!game.IsPlayerAlive(index))
                {
                    MessageTool.Hint("该玩家已死");
                }
                else
                {
                    // Stored so OnStateLeave can clear the Shot mark set below; dropping the
                    // callback afterwards allows only one shot request.
                    index_select = index;
                    game.GetServer().RequestShot(index_select);
                    game.SetPlayerSelected(index);
                    game.GetUI().GetPlayerManager().SetSubState(index, WolfPlayer.SubState.Shot);
                    game.GetUI().GetHunter().ShowButton(false);
                    game.GetUI().GetPlayerManager().RegistSelect(null);
                }
            }
        }

        public override void OnStateLeave()
        {
            game.GetUI().GetPlayerManager().ClearSelected();
            game.GetUI().GetHUD().EndTime();
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, null);
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            // Only a non-negative seat was marked Shot.
            if (index_select >= 0)
            {
                game.GetUI().GetPlayerManager().SetSubState(index_select, WolfPlayer.SubState.None);
            }
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetHunter().Hide();
            game.ShowScene(WolfGame.SceneState.Scene);
        }

        public override void OnNewTurn()
        {
            
        }
    }
}
