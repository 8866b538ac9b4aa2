/*
 * Routes each action to one of several configured platforms. InitPlatform keeps the factory's
 * settings dictionary and passes its MultiplePlatforms list into the init input; Login, Logout,
 * MoreGame, Pay and PayPrepare then each add a Platform number chosen by GetSelectPlatform, taking
 * the caller's own choice when present and otherwise a per-action default from the settings.
 * GetConfig reads a Features sub-dictionary of the same settings, so InitPlatform must run before
 * any of these.
 */
using com.brabenor.tool;
using System;
using System.Collections.Generic;

namespace com.brabenor.platform
{
    class PlatformMultiple : IPlatformInstance
    {
        /// <summary>
        /// The same dictionary object the factory holds, not a copy; null until InitPlatform runs.
        /// </summary>
        private Dictionary<string, object> dic_config;
        public void InitPlatform(System.Collections.IDictionary ji)
        {
            PlatformConfig pf_config = PlatformFactory.config;
            dic_config = pf_config.GetDictionary();
            System.Collections.IList dic_multiple = JSONOutput.Get<System.Collections.IList>(dic_config, InputKey.MultiplePlatforms);

            JSONInput.Add(ji, InputKey.MultiplePlatforms, dic_multiple);
        }

        /// <summary>
        /// Returns the Platform value already in ji when it is zero or more, else the setting named
        /// by default_key. Example: ji with Platform 5 gives 5; ji with no Platform entry, or with
        /// -1, gives the Default_Pay value when called from Pay.
        /// </summary>
        public int GetSelectPlatform(System.Collections.IDictionary ji, string default_key)
        {
            int default_pf = -1;
            if (ji.Contains(InputKey.Platform.ToString()))
            {
                default_pf = JSONOutput.Get<int>(ji, InputKey.Platform);
            }
            if (default_pf < 0)
            {
                default_pf = CollectionTool.GetValue<int>(dic_config, default_key);
            }
            return default_pf;
        }

        /// <summary>
        /// Login and Logout both fall back to Default_Login, so they pick the same platform unless
        /// ji names one.
        /// </summary>
        public void Login(System.Collections.IDictionary ji)
        {
            JSONInput.Add(ji, InputKey.Platform, GetSelectPlatform(ji, "Default_Login"));
        }

        public void Logout(System.Collections.IDictionary ji)
        {
            JSONInput.Add(ji, InputKey.Platform, GetSelectPlatform(ji, "Default_Login"));
        }

        public void MoreGame(System.Collections.IDictionary ji)
        {
            JSONInput.Add(ji, InputKey.Platform, GetSelectPlatform(ji, "Default_More_Game"));
        }

        /// <summary>
        /// The order is not read; only the platform choice is added.
        /// </summary>
        public void Pay(System.Collections.IDictionary ji, Payorder order)
        {
            JSONInput.Add(ji, InputKey.Platform, GetSelectPlatform(ji, "Default_Pay"));
        }

        public string GetClassName()
        {
            return "com.brabenor.platform.PlatformMultiple";
        }

        public int GetPlatformType()
        {
            return (int)Platform.Multiple;
        }

        /// <summary>
        /// Every flag is true only when its text is exactly "TRUE", so "true" or "1" counts as
        /// false. Dictionary.Add throws ArgumentException if a key is already in config, so the
        /// passed dictionary must not already hold any of these features.
        /// </summary>
        public Dictionary<PlatformFeature, object> GetConfig(Dictionary<PlatformFeature, object> config)
        {
            System.Collections.IDictionary pf_config = CollectionTool.GetValue<System.Collections.IDictionary>(dic_config, "Features");
            // LoginType is stored by name and parsed with Enum.Parse, which throws when the text
            // matches no PlatformLoginType member. It is kept as the AcountType, the login type
            // that GetPlatformLoginType reads.
            PlatformLoginType multiple_login = (PlatformLoginType)(Enum.Parse(typeof(PlatformLoginType), JSONOutput.Get<string>(pf_config, PlatformFeature.LoginType)));
            config.Add(PlatformFeature.AcountType, multiple_login);
            config.Add(PlatformFeature.MoreGame, JSONOutput.Get<string>(pf_config, PlatformFeature.MoreGame) == "TRUE");
            config.Add(PlatformFeature.PayByPlatform, JSONOutput.Get<string>(pf_config, PlatformFeature.PayByPlatform) == "TRUE");
            config.Add(PlatformFeature.LandScape, JSONOutput.Get<string>(pf_config, PlatformFeature.LandScape) == "TRUE");
            config.Add(PlatformFeature.Exit, JSONOutput.Get<string>(pf_config, PlatformFeature.Exit) == "TRUE");
            config.Add(PlatformFeature.UserData, JSONOutput.Get<string>(pf_config, PlatformFeature.UserData) == "TRUE");
            config.Add(PlatformFeature.Records, JSONOutput.Get<string>(pf_config, PlatformFeature.Records) == "TRUE");
            config.Add(PlatformFeature.Facebook, JSONOutput.Get<string>(pf_config, PlatformFeature.Facebook) == "TRUE");
            config.Add(PlatformFeature.PayPrepare, JSONOutput.Get<string>(pf_config, PlatformFeature.PayPrepare) == "TRUE");
            config.Add(PlatformFeature.Share, JSONOutput.Get<string>(pf_config, PlatformFeature.Share) == "TRUE");
            return config;
        }

        /// <summary>
        /// Uses the same Default_Pay fallback as Pay, so preparation and payment go to one platform
        /// unless ji says otherwise.
        /// </summary>
        public void PayPrepare(System.Collections.IDictionary ji)
        {
            JSONInput.Add(ji, InputKey.Platform, GetSelectPlatform(ji, "Default_Pay"));
        }

        /// <summary>
        /// The remaining hooks add nothing for the multiple-platform case.
        /// </summary>
        public void SetUserData(System.Collections.IDictionary ji)
        {
        }

        public void GetUserData(System.Collections.IDictionary ji)
        {
        }

        public void Exit(System.Collections.IDictionary ji)
        {
        }

        public void Quit(System.Collections.IDictionary ji)
        {
        }

        public void CallEvent(System.Collections.IDictionary ji)
        {
        }
    }
}
