/*
 * Runs the witch's night turn for a living witch. On entry with a positive time it parses which
 * potions remain and who was killed, marks the killed seat, and opens the witch panel and seat
 * selection. Panel events either keep both potions, use the antidote on the killed seat, or switch
 * to poison mode, where the next valid seat tap sends the poison request. Each choice ends the
 * turn on the panel, and OnStateLeave returns the killed and poisoned seats to their normal
 * display.
 */
using System.Collections.Generic;
using com.telsaren.wolf.gameui;
using UnityEngine;
using DG.Tweening;
using com.brabenor.tool;
using System.Collections;
using com.telsaren.wolf.data;
using com.priroria.relation;

namespace com.telsaren.wolf.state {
    public class StateWitch : StateBase{

        /// <summary>
        /// Last panel event. Only Poison lets OnWitchSelect send a poison request.
        /// </summary>
        WitchEvent curr_event;

        /// <summary>
        /// Killed and poisoned seats for this night, -1 when there is none. They are reset on every
        /// entry, so OnStateLeave resets only this night's seats.
        /// </summary>
        int index_dead;
        int index_posion;
        bool has_drag = true;
        bool has_posion = true;

        public StateWitch( WolfGame game ) : base( game )
        {
            game.GetUI().GetWitch().SetEventDelegate<WitchEvent>(OnWitchEvent);
        }

        public override void Update(float step){

        }

        public override void OnStateEnter(params object[] ps){

            IDictionary dic = ps[0] as IDictionary;

            float time = WolfParse.GetTime(dic, "time");
            index_dead = -1;
            index_posion = -1;
            if(time > 0)
            {
                WolfPlayer player = game.GetPlayer();
                if(player.IsAlive() && player.IsRole(WolfPlayer.Role.Witch))
                {
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Witch");
                    
                    game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.GOD_DO_CB , OnGODDoCB , 1.5f);

                    string[] datas = ((string)dic["data"]).Split('|');//巫师可用药信息: DY 有毒药, JY 有解药, 之后为被杀玩家编号
                    // Example: DY|JY|4 gives both potions and seat 4 killed. Any other text in the
                    // first two fields means that potion is spent, and a negative third field
                    // turns off the antidote option in ShowWitch.
                    has_posion = (datas[0] == "DY");
                    has_drag = (datas[1] == "JY");
                    index_dead = int.Parse(datas[2]);

                    game.GetUI().GetHUD().StartTime(time);
                    
                    game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , OnOperaterEnd , 0);
                    DataManager.Get<TimeTicker>("time_ticker").Start(time , game.GetUI().GetHUD().UpdateTime , OnTimerOver );

                    game.GetUI().GetNight().Hide();
                    game.GetUI().GetPlayerManager().PlayerFadeIn();
                    game.GetUI().GetPlayerManager().RegistSelect(OnWitchSelect);

                    game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Witch);
                    game.GetUI().GetWitch().ShowWitch(has_drag , has_posion , index_dead >= 0);
                    game.GetUI().GetWitch().SetHint(index_dead , -1);
                    if(index_dead >= 0){
                        // The killed seat is shown as killed until the witch saves it or the state
                        // ends.
                        game.GetUI().GetPlayerManager().SetState(index_dead , WolfPlayer.State.Killed);
                    }
                    curr_event = WitchEvent.None;
                    game.ShowScene(WolfGame.SceneState.Crystal_Ball);
                    // Pre-selects the killed seat, or passes -1 when nobody was killed.
                    game.SetPlayerSelected(index_dead);
                }
            }else{
                game.ResumeStateDark(WolfParse.GetTime(dic , "night_keep_time"));
            }
        }

        void OnOperaterEnd( IDictionary obj ){
            Debug.Log("OnOperaterEnd witch");
            OnTimerOver();
        }

        void OnTimerOver(){
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetWitch().Hide();
        }

        void OnGODDoCB( IDictionary dic ){

        }

        private void OnWitchEvent( WitchEvent evt, params object[] objs)
        {
            curr_event = evt;
            switch(evt)
            {
                case WitchEvent.Keep:
                    game.GetServer().RequestDragNone();
                    SetStateEnd();
                    game.GetUI().GetWitch().ShowPosionSelect(false);
                    break;

                case WitchEvent.Drug:

                    // A dark-day count of 0 is the first night, the only night on which the witch
                    // may save their own seat.
                    if(index_dead == game.GetPlayerSeat() && game.GetCurrRound().GetDay(WolfRound.Day.Dark) != 0)
                    {
                        MessageTool.Hint("解药仅能在第一晚对自己使用");
                    }else{
                        game.GetServer().RequestDrag();
                        // The saved seat is shown alive with the antidote mark at once, before any
                        // server reply.
                        game.GetUI().GetPlayerManager().SetState(index_dead , WolfPlayer.State.Alive);
                        game.GetUI().GetPlayerManager().SetSubState(index_dead , WolfPlayer.SubState.Drag);
                        game.GetUI().GetWitch().ShowPosionSelect(false);
                        SetStateEnd();
                    }
                   
                    break;

                case WitchEvent.Poison:
                    // Poison only opens seat selection; OnWitchSelect sends the actual request.
                    game.GetUI().GetWitch().ShowPosionSelect(true);
                    break;
            }
        }

        private void SetStateEnd()
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetWitch().ShowWitchEnd();
        }

        private void OnWitchSelect( int index)
        {
            if(curr_event == WitchEvent.Poison)
            {
                // Taps made before choosing Poison, or on invalid seats, are ignored without a
                // hint.
                if(game.IsPlayerIndexValid(index))
                {
                    if(index == game.GetPlayerSeat())
                    {
                        MessageTool.Hint("不能毒杀自己");
						return;
                    }

                    if(!game.IsPlayerAlive(index)){
						MessageTool.Hint("该玩家已死");
                        return;
					}

                    game.GetServer().RequestPosion(index);
                    game.SetPlayerSelected(index);
                    index_posion = index;
                    game.GetUI().GetPlayerManager().SetSubState(index , WolfPlayer.SubState.Posion);
                    // The hint now shows both the killed seat and the poisoned seat.
                    game.GetUI().GetWitch().SetHint(index_dead , index);
                    SetStateEnd();
                }
            }
        }

        public override void OnStateLeave(){
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.GOD_DO_CB , null , 0);
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , null , 0);
            game.GetUI().GetWitch().Hide();
            if(index_dead >= 0){
                // This changes the display only: the killed seat is restored to alive and its
                // marks are cleared, whatever the witch chose.
                game.GetUI().GetPlayerManager().SetState(index_dead , WolfPlayer.State.Alive);
                game.GetUI().GetPlayerManager().SetSubState(index_dead , WolfPlayer.SubState.None);
            }
            if(index_posion >= 0)
            {
                game.GetUI().GetPlayerManager().SetSubState(index_posion, WolfPlayer.SubState.None);
            }
            game.ShowScene(WolfGame.SceneState.BG);
        }

        public override void OnNewTurn(){
            
        }
    }
}
