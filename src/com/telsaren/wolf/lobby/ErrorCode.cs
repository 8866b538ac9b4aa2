/*
 * Holds lobby error codes, such as SystemError 100 and Connect_Fail -100, and IProcesser, which
 * receives codes as strings.
 */
namespace com.telsaren.wolf.lobby
{
    public enum ErrorCode 
    {
        None,
        Token_Invalid,
        Token_Remote,
        SlienceError = 99,
        SystemError = 100,
        ParamError = 101,
        PayError = 103,
        Connect_Fail = -100,
    }
}



namespace com.telsaren.wolf.lobby
{
    public interface IProcesser
    {
        void OnErrcode(string code,string p);
    }
}
