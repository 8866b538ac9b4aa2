/*
 * Lists three enable choices, numbered 0 to 2 in declared order.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState
    }
}
