/*
 * Announces deaths, either at dawn or from a hunter's shot. ps[0] is an Event as an int and ps[1]
 * the server dictionary. A hunter shot parses "kill_who", plays its sound, then logs and marks the
 * victims Shoted immediately. Dawn parses "death" and plays the death sound with DelayShowInfo as
 * the callback. DelayShowInfo then logs either a peaceful night or the deaths, marks the dead and
 * plays their sounds. Leaving hides the user-info panel and the hint.
 */
using System.Collections.Generic;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;
using com.priroria.relation;
using UnityEngine;
using com.telsaren.wolf.gameui;

namespace com.telsaren.wolf.state
{
    public class StateDead : StateBase
    {


        const float Duration_Dawn = 3;
        const float Duration_Dead = 2;

        public StateDead(WolfGame game) : base(game)
        {

        }

        public override void Update(float step)
        {

        }

        public enum Event
        {
            Dawn, Hunter
        }

        public override void OnStateEnter(params object[] ps)
        {

            Event evt = (Event)((int)ps[0]);
            game.GetUI().GetUserInfoChange().Hide();
            Dictionary<string, object> data = ps[1] as Dictionary<string, object>;
            int[] deads = null;
            switch (evt)
            {
                case Event.Hunter:

                    // Indexing the dictionary throws KeyNotFoundException if "kill_who" is absent;
                    // the same applies to "death" below.
                    deads = WolfParse.GetList((string)data["kill_who"]);

                    WolfGame.SoundPlayer.Play(WolfResTool.GetEventSound(ChangeEvent.Hunter, deads), null);
                    game.AddLog(string.Format("{0}死亡", WolfParse.ParseIndex(deads)), true);
                    game.SetDead(deads, WolfPlayer.State.Shoted, ChangeEvent.Hunter, true);
                    break;
                case Event.Dawn:
                    deads = WolfParse.GetList((string)data["death"]);

                    if (deads == null || deads.Length == 0)
                    {
                        // In both branches deads is passed as the callback's first argument, so
                        // DelayShowInfo reads it from objs[0].
                        WolfGame.SoundPlayer.Play(WolfResTool.GetEventSound(ChangeEvent.Dead, deads), new WolfGame.SoundPlayer.Function(DelayShowInfo), deads, ChangeEvent.Dead);
                    }
                    else
                    {
                        WolfGame.SoundPlayer.Play(WolfResTool.GetEventSound(ChangeEvent.Dead, null), new WolfGame.SoundPlayer.Function(DelayShowInfo), deads);
                    }
                    break;
            }


        }

        private void DelayShowInfo(object[] objs)
        {
            // True only if the game is still in this state when the sound finishes; SetDead
            // receives this flag.
            bool state_cur = ((object)game.GetState() == this);
            int[] deads = (int[])objs[0];
            // A null or empty list shows the silent-night hint and the "平安夜" log, but SetDead and
            // the player sounds still run with that same list.
            if (deads == null || deads.Length == 0)
            {
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.SilentNight);
                game.AddLog("平安夜", true);

            }
            else
            {
                game.AddLog(string.Format("{0}死亡", WolfParse.ParseIndex(deads)), true);

            }

            game.SetDead(deads, WolfPlayer.State.Dead, ChangeEvent.Dead, state_cur);
            WolfGame.SoundPlayer.Play(WolfResTool.GetPlayerSounds(deads), null);
        }

        public override void OnStateLeave()
        {
            // Clears whatever this state left visible, so the next state starts without it.
            game.GetUI().GetUserInfoChange().Hide();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
        }

        public override void OnNewTurn()
        {
        }
    }

}
