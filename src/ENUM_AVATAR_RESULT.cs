/// <summary>
/// What the native album picker sends back to Album, by member name.
/// </summary>
public enum ENUM_AVATAR_RESULT
{
    eResult_Success,
    eResult_Cancel,
    eResult_Fail
}
