/*
 * Holds two pointer states: Inside, valued 0, and Outside, valued 1.
 */
namespace UnityEngine.UI
{
    public enum PointerState
    {
        Inside,
        Outside,
    }
}
