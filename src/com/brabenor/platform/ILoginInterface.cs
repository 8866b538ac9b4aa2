/*
 * Callbacks the native login side invokes, each with a string payload.
 */
namespace com.brabenor.platform
{
    public interface ILoginInterface
    {
        void OnInitOver(string str);
        void OnLogin(string str);
        void OnLogout(string str);
        void OnExit(string str);
    }
}
