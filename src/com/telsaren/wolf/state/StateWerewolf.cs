/*
 * Runs the werewolves' night turn. On entry with a positive time it resets the target map, starts
 * the countdown and marks every seat in wolf_list as a werewolf. For a werewolf player it then
 * opens the wolf scene, where living wolves can pick targets and speak and dead wolves only
 * observe. Picks and waivers go to the server through OnKillSelect, and the server's map of each
 * wolf's target comes back through SetTarget. UpdateTarget redraws the highlights from that map,
 * and with no time left the dark phase resumes instead.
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

    public class StateWerewolf : StateBase{

        /// <summary>
        /// Maps a wolf's seat to the seat it chose. A value of -2 means that wolf waived.
        /// </summary>
        public Dictionary<int, int> dic_target ;

        /// <summary>
        /// Seat currently highlighted as the local wolf's target, kept so the highlight can be
        /// moved or removed.
        /// </summary>
        int last_select = -1;
        
        public StateWerewolf( WolfGame game ) : base( game )
        {
            dic_target = new Dictionary<int, int>(); 
            game.GetUI().GetWerewolf().SetEventDelegate<KillerEvent>(OnWerewolfEvent);
        }

        public override void Update(float step){

        }

        public override void OnStateEnter(params object[] ps){

            DataManager.Get<WolfSound>("wolf_sound").StopSound("BGM_Night");
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Werewolf");

            Dictionary<string, object> dic = ps[0] as Dictionary<string, object>;
            float time = WolfParse.GetTime(dic, "time");
            if(time > 0 )
            {
                // Cleared before UpdateTarget so that targets from an earlier night are not
                // redrawn.
                dic_target.Clear();

                last_select = -1;
                UpdateTarget();

                game.GetUI().GetHUD().StartTime(WolfParse.GetTime(dic , "time"));

                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , OnOperaterEnd , 0);
                DataManager.Get<TimeTicker>("time_ticker").Start(time , game.GetUI().GetHUD().UpdateTime , OnTimerOver );
                
                int[] wolves = WolfParse.GetList((string)dic["wolf_list"]);
                WolfPlayer[] players = game.GetPlayers();
                // This runs before the role check below, so the werewolf roles are set on every
                // client, wolf or not.
                for(int i = 0; i < wolves.Length; ++i)
                {
                    players[wolves[i]].SetRole(WolfPlayer.Role.Werewolf);
                    game.UpdateRole(wolves[i] , WolfPlayer.Role.Werewolf);
                }

                WolfPlayer player = game.GetPlayer();
                Debug.Log("OnStateEnter:" + player + "   " + player.IsRole(WolfPlayer.Role.Werewolf));
                if( player.IsRole(WolfPlayer.Role.Werewolf))
                {
                    game.StartWerewolfTalk();
                    
                    game.GetUI().GetNight().Hide();
                    game.GetUI().GetPlayerManager().PlayerFadeIn();
                    // Dead wolves still get the scene and the hint but no selection, and they join
                    // the live talk as observers.
                    if(player.IsAlive())
                    {
                        game.GetUI().GetPlayerManager().RegistSelect(OnKillSelect);
                        game.GetUI().GetWerewolf().ShowWerewolf(true);
                        game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Werewolf_Alive);
                        game.ShowScene(WolfGame.SceneState.Crystal_Ball);
                        game.SetLive(LiveType.Speaker);
                    }else{
                        game.GetUI().GetPlayerManager().RegistSelect(null);
                        game.GetUI().GetWerewolf().ShowWerewolf(false);
                        game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Werewolf_Dead);
                        game.ShowScene(WolfGame.SceneState.Crystal_Ball);
                        game.SetLive(LiveType.Observer);
                    }
                    
                }
            }else{
                game.ResumeStateDark(WolfParse.GetTime(dic , "night_keep_time"));
            }
        }

        void OnOperaterEnd( IDictionary obj ){
            OnTimerOver();
        }

        void OnTimerOver(){
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetWerewolf().Hide();
        }

        private void UpdateTarget()
        {
            game.GetUI().GetWerewolf().ShowWerewolfTarget(dic_target);
            game.GetUI().GetPlayerManager().ShowWolfTarget(dic_target , game.GetPlayerSeat());
            int curr_select = -1;
            // Only the local wolf's own choice drives this highlight. Other wolves' choices are
            // shown through the two calls above.
            if(dic_target.ContainsKey(game.GetPlayerSeat()))
            {
                curr_select = dic_target[game.GetPlayerSeat()];
            }

            // Example: with last_select 3 and a new own target 5, seat 3 is cleared and seat 5 is
            // marked. An unchanged target keeps its mark.
            if (game.IsPlayerIndexValid(last_select) && last_select != curr_select)
            {
                game.GetUI().GetPlayerManager().SetWolfTarget(last_select, false);
            }

            if (game.IsPlayerIndexValid(curr_select))
            {
                game.GetUI().GetPlayerManager().SetWolfTarget(curr_select, true);
                game.SetPlayerSelected(curr_select);
            }
            last_select = curr_select;
            
            // A stored -2 means this wolf waived, so selection is closed and the waiver hint is
            // shown. This also happens when the waiver is reported by the server.
            if(last_select == -2)
            {
                game.GetUI().GetPlayerManager().RegistSelect(null);
                game.GetUI().GetWerewolf().ShowWerewolf(false);
                game.SetPlayerSelected(-1);
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Werewolf_Waiver);
            }
        }

        private void OnWerewolfEvent(KillerEvent evt, params object[] objs)
        {
            switch(evt)
            {
                case KillerEvent.Waiver:
                    OnKillSelect( -2);
                    break;
            }
        }

        private void OnKillSelect( int index)
        {
            if(index == -2)
            {
                // The waiver is sent to the server with the -2 code. The highlight changes only
                // when SetTarget reports it back.
                game.GetServer().RequestKill( index );

                game.GetUI().GetPlayerManager().RegistSelect(null);
                game.GetUI().GetWerewolf().ShowWerewolf(false);
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Werewolf_Waiver);
                return;
            }

            if(!game.IsPlayerAlive(index)){
                MessageTool.Hint("该玩家已死");
                return;
            }

            // No local highlight is set here either; it waits for SetTarget.
            game.GetServer().RequestKill( index );
        }

        public void SetTarget( IDictionary dic )
        {
            dic_target.Clear();

            Debug.Log("Target:" + dic);
            Dictionary<string,object> map = dic as Dictionary<string, object>;
            foreach(KeyValuePair<string, object> pair in map)
            {
                // Keys and values are seat numbers held as strings, so {"2":"5"} maps wolf seat 2
                // to target 5. A non-string value makes the cast throw.
                int target1 = int.Parse(pair.Key);
                int target2 = int.Parse((string)pair.Value);

                dic_target.Add(target1, target2);
                Debug.Log("Wolf Kill Target:" + target1 + "  " + target2);
            }

            UpdateTarget();
        }

        public override void OnStateLeave(){
            if(game.IsPlayerIndexValid(last_select))
            {
                // Puts the last target's seat back into the alive state before the map is cleared.
                game.GetUI().GetPlayerManager().SetState(last_select , WolfPlayer.State.Alive);
            }
            game.SetLive(LiveType.None);
            game.EndWerewolfTalk();
            game.ShowScene(WolfGame.SceneState.BG);
            dic_target.Clear();
            // With the map empty, UpdateTarget finds no own target, removes the last highlight and
            // resets last_select to -1.
            UpdateTarget();
            game.GetUI().GetWerewolf().Hide();

            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , null , 0);
        }

        public override void OnNewTurn(){
            
        }
    }
}
