/*
 * Lists four app states, numbered 0 to 3 in declared order.
 */
namespace com.brabenor.tool
{
    public enum MobileState
    {
        OnPause,
        OnResume,
        GameWait,
        GameIng,
    }
}
