/*
 * Drives the speaking turns of the day vote and of last words, with one entry for each speaker
 * update from the server. OnStateEnter reads the mode and the current and next speakers. A
 * positive time starts a speaking turn with a countdown, live controls and a hint, while zero or
 * less closes the turn and clears the speaker mark. The waiver button sends the pass request that
 * matches the stored mode, and OnStateLeave undoes the live, timer and hint setup.
 */
using System.Collections.Generic;
using com.telsaren.wolf.gameui;
using UnityEngine;
using DG.Tweening;
using com.brabenor.tool;
using System.Collections;
using com.telsaren.wolf.data;

namespace com.telsaren.wolf.state {

    public class StateTalk : StateBase{

        public enum State{
            Vote,
            LastWords,
        }

        /// <summary>
        /// Mode from the last entry. OnLiveEvent reads it to pick which pass request to send.
        /// </summary>
        State state;

        public StateTalk( WolfGame game ) : base( game )
        {
            
        }

        private void OnLiveEvent(LiveEvent evt, params object[] objs)
        {
            switch(evt)
            {
                case LiveEvent.Waiver:

                    switch(state)
                    {
                        case State.LastWords:
                        game.GetServer().RequestLastWordsPass();
                        break;

                        case State.Vote:
                        game.GetServer().RequestTalkPass();
                        break;
                    }
                    // Hides both the speaking and the next-speaker controls once the pass has been
                    // sent.
                    game.GetUI().GetLive().ShowLive(false, false);
                    break;
                    
            }

        }

        public override void Update(float step){
            clock -= step;
        }

        float clock;
        int curr_talk;

        public override void OnStateEnter(params object[] ps){
            // ps[0] carries the mode as a boxed int, and ps[1] carries the server dictionary. The
            // seat values are cast to string before parsing, so a non-string value makes the cast
            // throw.
            state = (State)(int)ps[0];

            game.GetUI().GetUserInfoChange().Hide();
            game.GetUI().GetLive().SetEventDelegate<LiveEvent>(OnLiveEvent);

            Dictionary<string, object> dic = ps[1] as Dictionary<string, object>;
            int next_talk = -1;

            if(dic.ContainsKey("talk_sit"))
            {
                curr_talk = int.Parse((string)dic["talk_sit"]);
            }

            // When both keys are present, cur_last_word wins because it is read second. When
            // neither is present, curr_talk keeps its value from the previous entry.
            if(dic.ContainsKey("cur_last_word"))
            {
                curr_talk = int.Parse((string)dic["cur_last_word"]);
            }

            if(dic.ContainsKey("next_talk_sit"))
            {
                next_talk = int.Parse((string)dic["next_talk_sit"]);
            }

            float time = WolfParse.GetTime(dic, "time");
            
            int index = game.GetPlayerSeat();

            // A positive time means a speech is starting. Zero or less means the current speaker
            // has finished.
            if( time>0 ){

                if(state == State.LastWords )
                {
                    string[] soundIds = new string[]
                    {
                        WolfResTool.GetPlayerSound(curr_talk),
                        "Last_Words"
                    };

                    WolfGame.SoundPlayer.Play(soundIds, null);
                }

                game.GetUI().GetHUD().StartTime(time);

                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , OnOperaterEnd , 0);
                DataManager.Get<TimeTicker>("time_ticker").Start(time , game.GetUI().GetHUD().UpdateTime , OnTimerOver );

                // The first flag enables speaking when the current seat is the local player's. The
                // second flag marks the local player as the next speaker.
                game.GetUI().GetLive().ShowLive(curr_talk == index, next_talk == index);

                // The poison note is added only when the speaker is the local player and that
                // player is poisoned.
                string hint = GetTalkHint(state, curr_talk, true , curr_talk == index && game.GetPlayer().IsPosioned());
                game.GetUI().GetHUD().ShowHintTalk(hint);
                game.SetPlayerTalk(curr_talk);
                game.SetLive(curr_talk == index ? LiveType.Speaker : LiveType.Observer);
                game.GetUI().GetPlayerManager().SetTalk(curr_talk , true);
            }else{
                game.GetUI().GetLive().ShowLive(false, next_talk == index);
                game.GetUI().GetHUD().EndTime();
                string hint = GetTalkHint(state, curr_talk, false, false);
                game.GetUI().GetHUD().ShowHintTalk(hint);
                game.SetLive(LiveType.None);

                if(game.IsPlayerIndexValid(curr_talk))
                {
                    game.GetUI().GetPlayerManager().SetTalk(curr_talk , false);
                }

                if(state == State.LastWords )
                {
                    // The end of a set of last words triggers a bag refresh.
                    game.UpdateBag();
                }
            }
        }

        void OnOperaterEnd( IDictionary obj ){
            OnTimerOver();
        }

        void OnTimerOver(){
        }

        string GetTalkHint( State state , int talk_sit , bool talking , bool posioned)
        {
            switch(state){
                case State.Vote:
                if(talking){
                    // Seats are zero-based, so seat index 2 is shown as player 3.
                    return string.Format("现在是[{0}号]玩家发言", talk_sit + 1);
                }else{
                    return string.Format("[{0}号]玩家发言结束", talk_sit + 1);
                }

                case State.LastWords:
                if(talking){
                    return string.Format("[{0}号]玩家发表遗言{1}", talk_sit + 1 , (posioned ? "\n(无法使用技能)" : string.Empty));
                }else{
                    return string.Format("[{0}号]玩家遗言结束", talk_sit + 1 );
                }
            }
            return string.Empty;
        }

        public override void OnStateLeave(){
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End , null , 0);
            game.SetPlayerTalk(-1);
            game.GetUI().GetLive().Hide();
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            // Guards the speaker-mark reset for the case where no valid speaker was read.
            if(game.IsPlayerIndexValid(curr_talk))
            {
                game.GetUI().GetPlayerManager().SetTalk(curr_talk , false);
            }
            game.SetLive(LiveType.None);
        }

        public override void OnNewTurn(){
        }
    }
}
