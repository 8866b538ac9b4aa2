/// <summary>
/// Names three pool actions, Destroy, Active and Deactive, valued 0 to 2.
/// </summary>
public enum PoolFunctionType
{
    Destroy,
    Active,
    Deactive
}
