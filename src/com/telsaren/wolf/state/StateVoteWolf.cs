/*
 * Handles the day vote on who is voted out. On entry with a positive time it starts the countdown
 * and decides from the server data whether a living player may vote. Players listed in state_data
 * are excluded, a recorded -2 means the player already waived, and everyone else gets seat
 * selection and the waiver button. A seat tap or waiver goes through the int overload of
 * OnVoteWolf to the server, and the Vote_Wolf_CB reply moves the highlight to the new vote.
 * OnVoteWolfResult shows the tally, and three seconds later ShowResult2 marks the voted-out seat
 * dead.
 */
using System.Collections.Generic;
using com.telsaren.wolf.gameui;
using UnityEngine;
using DG.Tweening;
using com.brabenor.tool;
using System.Collections;
using com.telsaren.wolf.data;

namespace com.telsaren.wolf.state {
    public class StateVoteWolf : StateBase{

        /// <summary>
        /// Seats taken from state_data. When set, only these seats can receive votes, and players
        /// sitting in them get no voting controls.
        /// </summary>
        int[] vote_list;

        public StateVoteWolf( WolfGame game ) : base( game )
        {
            game.GetUI().GetVoteWolf().SetEventDelegate<VoteWolfEvent>(OnVoteWolf);
            // Registered once in the constructor. OnStateLeave only unregisters Operator_End, so
            // this callback stays registered between turns.
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Vote_Wolf_CB , OnVoteWolfCB , 0);
        }

        /// <summary>
        /// last_vote is the seat highlighted as confirmed. curr_select is the seat last sent to the
        /// server, and it becomes confirmed when the callback arrives.
        /// </summary>
        int last_vote = -1;
        int curr_select = -1;

        void OnVoteWolfCB(IDictionary dic)
        {
            if(game.IsPlayerIndexValid(last_vote))
            {
                game.GetUI().GetPlayerManager().SetSelected(last_vote , false);
            }

            if(game.IsPlayerIndexValid(curr_select))
            {
                game.GetUI().GetPlayerManager().SetSelected(curr_select , true);
            }
            // Example: with a confirmed vote on seat 3 and a new request for seat 5, seat 3 is
            // unhighlighted, seat 5 is highlighted, and 5 is stored. A waiver stores -2, which
            // highlights nothing.
            last_vote = curr_select;
        } 

        private void OnVoteWolf(VoteWolfEvent evt, params object[] objs)
        {
            switch(evt)
            {
                case VoteWolfEvent.Waiver:
                    // -2 is the waiver code, the same value the server sends in vote_to_kill.
                    OnVoteWolf( -2);
                    break;
            }
        }

        public override void Update(float step){
            
        }

        public override void OnStateEnter(params object[] ps){

            WolfPlayer player = game.GetPlayer();
            Dictionary<string, object> dic = ps[0] as Dictionary<string, object>;
            float time = WolfParse.GetTime(dic, "time");
            if(time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                
                       
                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , OnOperaterEnd , 0);
                DataManager.Get<TimeTicker>("time_ticker").Start(time , game.GetUI().GetHUD().UpdateTime , OnTimerOver );

                if(player.IsAlive()){
                    
                    int vote_kill = -1;
                    if(dic.ContainsKey("vote_to_kill"))
                    {
                        vote_kill = int.Parse((string)dic["vote_to_kill"]);
                    }
                    vote_list = WolfParse.GetList(CollectionTool.GetValue<string>(dic, "state_data"));
                    // Seeds the confirmed vote from the server, so re-entering the state shows the
                    // earlier choice.
                    last_vote = vote_kill;

                    game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Wolf);
                    game.GetUI().GetVoteWolf().Show();
                    game.GetUI().GetVoteWolf().Show();
                    

                    if(IsInVoted(game.GetPlayerSeat()))
                    {
                        game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Voted_Second);
                        game.GetUI().GetVoteWolf().ShowButton(false);
                    }else{

                        game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Wolf);
                        game.GetUI().GetVoteWolf().Show();

                        // -2 here means this player already waived, so they only wait.
                        if(vote_kill != -2)
                        {
                            if(game.IsPlayerIndexValid(vote_kill))
                            {
                                game.GetUI().GetPlayerManager().SetSelected(vote_kill , true);
                            }
                            game.GetUI().GetPlayerManager().RegistSelect( OnVoteWolf );

                            game.GetUI().GetVoteWolf().ShowButton(true);
                        }else{
                            SetStateWait();
                        }
                    }
                }else{
                    game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Dead);
                    game.GetUI().GetVoteWolf().ShowButton(false);
                }
            }else{
                // A non-positive time moves the game to the idle state.
                game.SetStateIdle();
            }
        }

        void OnOperaterEnd( IDictionary obj ){
            OnTimerOver();
        }

        void OnTimerOver(){
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetVoteWolf().Hide();
        }

        bool IsInVoted( int index)
        {
			if (vote_list != null)
			{
				for(int i=0;i<vote_list.Length;++i)
				{
					if(vote_list[i] == index)
					{
						return true;
					}
				}
			}
            return false;
        }

        private void OnVoteWolf( int index )
        {
            // Any invalid index, such as the waiver's -2, is sent unchanged and ends this player's
            // voting.
            if(!game.IsPlayerIndexValid(index))
            {
                curr_select = index;
                game.GetServer().RequestVoteWolf( index );
                SetStateWait();
            }
            else if(game.IsPlayerIndexValid(index))
            {
				// With a restricted list, a seat outside it is refused. Example: with the list
				// [1,4], a tap on seat 2 shows a hint naming the allowed seats.
				if (vote_list != null && !IsInVoted(index)) {
					MessageTool.Hint (string.Format ("本轮只能在{0}中投票", WolfParse.ParseIndex (vote_list)));
				} else if (game.IsPlayerAlive (index)) {
					curr_select = index;
					game.GetServer ().RequestVoteWolf (index);
				} else {
					MessageTool.Hint ("该玩家已死亡");
				}
            }
        }

        private void SetStateWait()
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Wait);
            game.GetUI().GetVoteWolf().ShowButton(false);
        }

        public override void OnStateLeave(){
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , null , 0);
            game.GetUI().GetPlayerManager().ClearSelected();
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetVoteWolf().Hide();
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetUserInfoChange().Hide();
        }

        public override void OnNewTurn(){
            
        }

        internal void OnVoteWolfResult(VoteResult result , int dead)
        {
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetPlayerManager().ClearSelected();
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetVoteWolf().Hide();
            game.GetUI().GetVoteResult().ShowResult(result , game.GetPlayers());
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            // The dead seat is passed through the timer, so ShowResult2 receives it as objs[0]
            // three seconds later.
            DataManager.Get<DelayTimer>("delay_timer").Add(ShowResult2 , 3.0f , dead);
        }

        void ShowResult2(object[] objs){
            game.GetUI().GetVoteResult().Hide();

            int Wolf_Kill_Target = (int)objs[0];

			// A negative index means nobody was voted out, so only the result panel is hidden.
			if(Wolf_Kill_Target >= 0)
			{
                // do_change is true only if the game is still in this state when the delay fires,
                // and it is passed on to SetDead.
                bool do_change = (game.GetState() == this);
                int[] deads = new int[]{Wolf_Kill_Target};
                WolfGame.SoundPlayer.Play(WolfResTool.GetEventSound(ChangeEvent.Voted , deads) , OnVotedSoundOver , deads);
                game.SetDead(deads, WolfPlayer.State.Dead , ChangeEvent.Voted , do_change);
                string log = string.Format("{0}被投票出局", WolfParse.ParseIndex(deads));

		        game.AddLog(log , true);
			}
        }

        void OnVotedSoundOver( object[] objs )
        {
            
        }

    }
}
