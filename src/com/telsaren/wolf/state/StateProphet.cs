/*
 * Runs the prophet's night turn when the local player is a living prophet. Entering the state
 * starts the countdown, opens seat selection and shows the crystal-ball scene. A seat tap or the
 * waiver goes through OnProphetSelect, which checks the seat and sends the check request. The
 * server's reply reaches OnProphetResult, which stops the timer and reveals the role of the seat
 * stored in index_select. Leaving the state drops both server callbacks and restores the
 * background scene.
 */
using System.Collections.Generic;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;
using System.Collections;
using com.telsaren.wolf.data;
using com.telsaren.wolf.sound;

namespace com.telsaren.wolf.state {
    public class StateProphet : StateBase{

        /// <summary>
        /// Seat sent for checking in this turn. It stays -1 until a valid seat is chosen and is
        /// reset on every entry.
        /// </summary>
        int index_select = -1;

        public StateProphet( WolfGame game ) : base( game )
        {
            // Registered once per instance, so the waiver button keeps reaching this state in
            // later turns.
            game.GetUI().GetProphet().SetEventDelegate<ProphetEvent>(OnProphet);
        }

        private void OnProphet(ProphetEvent evt, params object[] objs)
        {
            switch(evt)
            {
                case ProphetEvent.Waiver:
                    // -1 is not a valid seat, so OnProphetSelect treats it as a waiver.
                    OnProphetSelect(-1);
                    break;
            }
        }

        public override void Update(float step){

        }

        public override void OnStateEnter(params object[] ps){

            index_select = -1;

            WolfPlayer player = game.GetPlayer();

            // ps[0] is expected to be the server's state dictionary, and its time field sets the
            // countdown length.
            Dictionary<string, object> dic = ps[0] as Dictionary<string, object>;
            float time = WolfParse.GetTime(dic, "time");

            // Players who are not a living prophet get no UI or callbacks in this state.
            if(player.IsRole(WolfPlayer.Role.Prophet) && player.IsAlive())
            {
                DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Prophet");

                game.GetServer().GetRemote().RegistDelegate( WolfServer.Resp.GOD_DO_CB , OnProphetResult , 1.5f);

                game.GetUI().GetHUD().StartTime(time);

                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , OnOperaterEnd , 0);
                DataManager.Get<TimeTicker>("time_ticker").Start(time , game.GetUI().GetHUD().UpdateTime , OnTimerOver );

                game.GetUI().GetNight().Hide();
                game.GetUI().GetPlayerManager().RegistSelect(OnProphetSelect);
                game.GetUI().GetPlayerManager().PlayerFadeIn();

                game.GetUI().GetProphet().ShowSelect();
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Prophet);

                game.ShowScene(WolfGame.SceneState.Crystal_Ball);
            }
        }

        void OnOperaterEnd( IDictionary obj ){
            OnTimerOver();
        }

        void OnTimerOver(){
            // Clearing the select callback stops further seat taps once time runs out or the
            // server ends the operation.
            game.GetUI().GetPlayerManager().RegistSelect(null);
        }

        private void OnProphetResult( IDictionary dic  )
        {
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();

            if(dic != null)
            {  
                string data = CollectionTool.GetValue<string>(dic, "data");
                if(!string.IsNullOrEmpty(data))
                {
                    // Only the string 1 means werewolf. Any other non-empty value, such as 0, is
                    // shown as a justice role.
                    WolfPlayer.Role role = data == "1" ? WolfPlayer.Role.Werewolf : WolfPlayer.Role.Justice;
                    game.GetUI().GetProphet().ShowResult( role );
                    // Storing the role locally makes a later tap on the same seat be refused as
                    // already checked.
                    game.GetPlayer(index_select).SetRole(role);
                    game.UpdateRole(index_select, role);
                }

                
            }
        }

        private void OnProphetSelect( int index )
        {
            // An invalid index, such as the waiver's -1, is still sent to the server so it can
            // record the pass, and selection is then closed.
            if(!game.IsPlayerIndexValid(index))
            {
                game.GetServer().RequestProphet(index);
                game.GetUI().GetPlayerManager().RegistSelect(null);
                game.GetUI().GetProphet().ShowButton(false);
                return;
            }

            if(!game.IsPlayerAlive(index))
            {
                MessageTool.Hint("该玩家已死");
                return;
            }

            if(index == game.GetPlayerSeat()){
                MessageTool.Hint("不能选择自己");
                return;
            }

            WolfPlayer toSelect = game.GetPlayer(index);
            game.SetPlayerSelected(index);

            if(toSelect.GetRole() != WolfPlayer.Role.Unkown){
                MessageTool.Hint("该玩家身份已验过");
                return;
            }
            
            game.GetServer().RequestProphet(index);
            game.GetUI().GetPlayerManager().RegistSelect(null);
            index_select = index;
            game.GetUI().GetProphet().ShowButton(false);
        }

        public override void OnStateLeave(){
            // Passing null unregisters both callbacks, so later responses no longer reach this
            // state.
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , null , 0);
            game.GetServer().GetRemote().RegistDelegate( WolfServer.Resp.GOD_DO_CB , null , 0);
            game.GetUI().GetProphet().Hide();
            game.ShowScene(WolfGame.SceneState.BG);
        }

        public override void OnNewTurn(){
        }
    }
}
