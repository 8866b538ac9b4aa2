/*
 * Turns platform settings into the IPlatformInstance for the configured platform. Both public
 * CreatePlatform overloads wrap their input in a PlatformConfig and pass it to the private
 * overload, which first stores it in the static config field and then picks a class from the
 * "Platform" value. Platform instances read that static field in their InitPlatform, so
 * CreatePlatform must run first, and each call replaces the settings every instance sees.
 */
using com.brabenor.tool;
using System;
using System.Collections.Generic;

namespace com.brabenor.platform
{
    /// <summary>渠道特性工厂</summary>
    public static class PlatformFactory
    {
        /// <summary>
        /// Shared with the platform classes through internal access; null until the first
        /// CreatePlatform call, and overwritten by each later one.
        /// </summary>
        internal static PlatformConfig config;

        /// <summary>
        /// This overload copies the Config's string pairs, while the dictionary overload below
        /// shares the caller's dictionary.
        /// </summary>
        public static IPlatformInstance CreatePlatform(Config config)
        {
            return CreatePlatform(new PlatformConfig(config));
        }
        public static IPlatformInstance CreatePlatform(Dictionary<string,object> config)
        {
            return CreatePlatform(new PlatformConfig(config));
        }

        private static IPlatformInstance CreatePlatform(PlatformConfig platformconfig)
        {
            // Stored before parsing, so the new settings are in place even if Enum.Parse below
            // throws.
            config = platformconfig;
            // Enum.Parse is case-sensitive and throws on a name that matches no Platform member; a
            // numeric string such as "999" parses to that number even when no member has it, and
            // then falls to the default branch.
            Platform pf = (Platform)System.Enum.Parse(typeof(Platform), config.GetValue("Platform"));

            // Most members get a dedicated class; Mi, Vivo, Wandou, ZH, MatchVS, UU, Jinli, PP,
            // IMI, Halopay and BaiduDKSingle share the do-nothing PlatformDefault with their own
            // class-name string, and HX1862 gets PlatformDefault2. For example "Vivo" yields a
            // PlatformDefault whose GetClassName is "com.brabenor.platform.Vivo" and whose
            // GetPlatformType is (int)Platform.Vivo.
            switch (pf)
            {
                case Platform.YJ:
                    return new PlatformYJ();
                case Platform.YJSingle:
                    return new PlatformYJSingle();
                case Platform.Appstore:
                    return new PlatformAppstore();
                case Platform.As:
                    return new PlatformAS();
                case Platform.Baidu:
                    return new PlatformBaidu();
                case Platform.Guopan:
                    return new PlatformGuopan();
                case Platform.Huawei:
                    return new PlatformHuawei();
                case Platform.KO:
                    return new PlatformKO();
                case Platform.Kugou:
                    return new PlatformKugou();
                case Platform.Mi:
                    return new PlatformDefault("com.brabenor.platform.Mi", pf);
                case Platform.Midas:
                    return new PlatformMidas();
                case Platform.Migu:
                    return new PlatformMigu();
                case Platform.MSDK:
                    return new PlatformMSDK();
                case Platform.Qihoo360:
                    return new PlatformQihoo();
                case Platform.UCSA:
                    return new PlatformUC();
                case Platform.Xunlei:
                    return new PlatformXunlei();
                case Platform.XY:
                    return new PlatformXY();
                case Platform.Meizu:
                    return new PlatformMeizu();
                case Platform.ITools:
                    return new PlatformITools();
                case Platform.Vivo:
                    return new PlatformDefault("com.brabenor.platform.Vivo", pf);
                case Platform.Wandou:
                    return new PlatformDefault("com.brabenor.platform.Wandou", pf);
                case Platform.XSDK:
                    return new PlatformXSDK();
                case Platform.ZH:
                    return new PlatformDefault("com.brabenor.platform.ZH", pf);
                case Platform.Oppo:
                    return new PlatformOppo();
                case Platform.MatchVS:
                    return new PlatformDefault("com.brabenor.platform.MatchVS", pf);
                case Platform.SMSDK:
                    return new PlatformSMSDK();
                case Platform.UU:
                    return new PlatformDefault("com.brabenor.platform.UU", pf);
                case Platform.Jolo:
                    return new PlatformJolo();
                case Platform.Yixin:
                    return new PlatformYixin();
                case Platform.UUCun:
                    return new PlatformUUCun();
                case Platform.Anqu:
                    return new PlatformAnqu();
                case Platform.Letv:
                    return new PlatformLetv();
                case Platform.Lesp:
                    return new PlatformLesp();
                case Platform.Jinli:
                    return new PlatformDefault("com.brabenor.platform.Jinli", pf);
                case Platform.YSDK:
                    return new PlatformYSDK();
                case Platform.IAppPay:
                    return new PlatformIAppPay();
                case Platform.PP:
                    return new PlatformDefault("com.brabenor.platform.PP", pf);
                case Platform.YYH:
                    return new PlatformYYH();
                case Platform.IMI:
                    return new PlatformDefault("com.brabenor.platform.IMI", pf);
                case Platform.Yufutong:
                    return new PlatformYufutong();
                case Platform.Halopay:
                    return new PlatformDefault("com.brabenor.platform.Halopay", pf);
                case Platform.BaiduDKSingle:
                    return new PlatformDefault("com.brabenor.platform.BaiduDKSingle", pf);
                case Platform.Weixin:
                    return new PlatformWeixin();
                case Platform.LD91:
                    return new PlatformLD91();
                case Platform.Yijie:
                    return new PlatformYijie();
                case Platform.ZhiJian:
                    return new PlatformZhiJian();
                case Platform.HX1862:
                    return new PlatformDefault2("com.brabenor.platform.HX1862",pf);
                case Platform.Multiple:
                    return new PlatformMultiple();
                // Members with no case, including parsed numbers that name no member, give null,
                // so callers must check the result.
                default:
                    return null;
            }
        }
    }

}
