/*
 * Per-platform hook that PlatformInterface calls before each matching plugin call, so the platform
 * can add fields to the request dictionary before it is serialized. GetConfig may amend the parsed
 * feature config, and GetClassName supplies the class name that Init hands to
 * PlatformPlugin.InitApp.
 */
namespace com.brabenor.platform
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IPlatformInstance
    {
        void InitPlatform(IDictionary ji);
        void Login(IDictionary ji);
        void Logout(IDictionary ji);
        void MoreGame(IDictionary ji);
        void Pay(IDictionary ji, Payorder order);
        string GetClassName();
        Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config);
        void PayPrepare(IDictionary ji);
        void SetUserData(IDictionary ji);
        void GetUserData(IDictionary ji);
        void Exit(IDictionary ji);
        void Quit(IDictionary ji);
        void CallEvent(IDictionary ji);

    }
}
