/*
 * Night phase. On entry it hides the day panels, stops the shared time ticker and clears player
 * selection. For Start it then runs the day-change transition, advances the round, and after 0.5
 * seconds shows the night and starts the countdown from the data's "time" entry. For Resume it
 * shows the night and starts the countdown at once from the remaining time given. ps[0] is a State
 * as an int; ps[1] is a Dictionary for Start or a float for Resume.
 */
using System.Collections.Generic;
using com.priroria.relation;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;
using com.telsaren.wolf.data;
using UnityEngine;

namespace com.telsaren.wolf.state
{
    /// <summary>
    /// 控制黑夜显示，包括不同角色的事件
    /// </summary>
    public class StateDark : StateBase
    {

        public StateDark(WolfGame game)
            : base(game)
        {

        }

        public override void Update(float step)
        {

        }


        public enum State
        {
            Start, Resume
        }
        public override void OnStateEnter(params object[] ps)
        {
            game.ShowScene(WolfGame.SceneState.BG);
            game.GetUI().GetUserInfoChange().Hide();
            game.GetUI().GetGameGoal().Hide();
            game.GetUI().GetHUD().EndTime();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            // ps[0] must be a boxed int; a boxed State value would fail this unboxing.
            State state = (State)((int)ps[0]);


            // Any running countdown stops before either branch starts a new one.
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            switch (state)
            {
                case State.Start:
                    game.GetUI().GetDayChange().ShowDayChange(false);
                    // Only a fresh night advances the round, so Resume keeps the current day.
                    WolfRound round = game.NewRound();
                    game.GetUI().GetHUD().SetDay(round, WolfRound.Day.Dark);
                    Dictionary<string, object> data = (Dictionary<string, object>)ps[1];
                    // The server data travels as the delay timer argument to DelayShowDark.
                    DataManager.Get<DelayTimer>("delay_timer").Add(DelayShowDark, 0.5f, new object[] { data });


                    break;
                case State.Resume:
                    // ps[1] must be a boxed float; a boxed int or double throws here.
                    float time = (float)ps[1];

                    DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetNight().UpdateTime, OnTimerOver);
                    game.GetUI().GetNight().StartTimer(time);


                    ShowDark();
                    break;
            }

        }

        private void DelayShowDark(params object[] objs)
        {

            Dictionary<string, object> data = (Dictionary<string, object>)objs[0];
            ShowDark();
            float time = WolfParse.GetTime(data, "time");


            // The ticker feeds each tick to the night panel's UpdateTime and calls OnTimerOver
            // when time runs out.
            DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetNight().UpdateTime, OnTimerOver);
            game.GetUI().GetNight().StartTimer(time);
        }

        private void OnTimerOver()
        {

        }

        public void ShowDark()
        {
            game.GetUI().GetPlayerManager().PlayerFadeOut();
            game.GetUI().GetNight().Show();
        }

        public override void OnStateLeave()
        {

        }

        public override void OnNewTurn()
        {
        }
    }

}
