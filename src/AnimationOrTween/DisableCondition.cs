/*
 * Lists three disable choices, valued -1, 0 and 1 like Direction.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward,
    }
}
