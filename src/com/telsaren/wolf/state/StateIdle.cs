/*
 * Resting state that clears the HUD hint, ends the on-screen timer and stops the shared time
 * ticker on entry, doing nothing per frame or on leave.
 */
using UnityEngine;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;

namespace com.telsaren.wolf.state
{
    public class StateIdle:StateBase
    {
        public StateIdle(WolfGame game):base(game)
        {
        }

        public override void Update(float step)
        {
            
        }

        public override void OnStateEnter(params object[] ps)
        {
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
        }

        public override void OnStateLeave()
        {
            
        }

        public override void OnNewTurn()
        {
            
        }
    }
}
