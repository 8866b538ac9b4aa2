/*
 * Base for game phases: each holds the WolfGame it acts on and implements per-frame Update, entry
 * with positional arguments, leave and a new-turn hook.
 */
namespace com.telsaren.wolf.state
{
    /// <summary>
    /// 游戏状态基类
    /// </summary>
    public abstract class StateBase
    {
        protected WolfGame game;

        protected StateBase(WolfGame game)
        {
            this.game = game;
        }

        public abstract void Update(float step);

        public abstract void OnStateEnter(params object[] ps);

        public abstract void OnStateLeave();

        public abstract void OnNewTurn();
    }
}
