/*
 * Runs a step-by-step loading sequence, advancing once each time UpdateLoading is called, until
 * IsEnd reports completion. LoadNext moves to the next Step and runs that step's entry action: it
 * shows the UI and loads the scene, starts loading characters, or starts the server. Characters
 * load one per call, so the work is spread across frames. Scene and character loading happen only
 * in avatar view mode.
 */
using com.brabenor.tool;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using UnityEngine.UI;

namespace com.telsaren.wolf
{
    public class WolfLoading
    {
        private Step step;
        /// <summary>
        /// Index of the next player in match_result to load.
        /// </summary>
        private int curr_charactor;
        private MatchResult match_result;
        private WolfGame game;

        public WolfLoading(WolfGame game, MatchResult match_result)
        {
            this.step = Step.Start;
            this.match_result = match_result;
            this.game = game;
        }

        public void UpdateLoading()
        {
            switch(this.step)
            {
                case Step.Start:
                    game.GetUI().GetTable().Hide();
                    LoadNext();
                    break;
                case Step.Load_Scene:
                    LoadNext();
                    break;
                // The first character loads on entry to this step, and each later call loads one
                // more. With three players, entry loads index 0, two calls load 1 and 2, and the
                // fourth call moves on to UI.
                case Step.Load_Charactor:
                    if (curr_charactor < match_result.players.Length)
                    {
                        LoadCharactor();
                    }
                    else
                    {
                        LoadNext();
                    }
                    break;
                case Step.UI:
                    LoadNext();
                    break;
                case Step.Server_Connect:
                    LoadNext();
                    break;
            }
        }

        private void LoadCharactor()
        {
            if (game.IsViewModeAvatar())
            {
                WolfPlayerInfo info = match_result.players[curr_charactor];

                game.GetUI().GetTable().LoadingCharactor(info);
            }
            // Advances even when no avatar is loaded, so non-avatar mode still passes through this
            // step.
            curr_charactor++;
        }

        private void LoadNext()
        {
            // Because step++ relies on the declaration order of Step, new steps must be placed in
            // sequence order.
            step++;
            switch (step)
            {
                case Step.Load_Scene:
                   game.GetUI().Show();
                    if (game.IsViewModeAvatar())
                    {
                        game.GetUI().GetTable().LoadingScene(match_result.scene, match_result.players.Length);
                    }
					game.ClearUI();
                    break;
                case Step.Load_Charactor:
                    curr_charactor = 0;
                    LoadCharactor();
                    break;
                case Step.UI:
                    break;
                case Step.Server_Connect:
					game.StartServer();
                    break;
            }
        }

        public bool IsEnd()
        {
            return step == Step.End;
        }

        private enum Step
        {
            Start, Load_Scene, Load_Charactor, UI, Server_Connect, End
        }



    }
}
