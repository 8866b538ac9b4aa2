namespace com.brabenor.platform
{
    /// <summary>
    /// Adapters return these ordinals as hex literals (LD91 is 44, Yijie 45, ZhiJian 46), so new
    /// members belong only at the end.
    /// </summary>
    public enum Platform
    {
        BELVADEX,
        YJSingle,
        YJTest,
        Qihoo360,
        Baidu,
        Mi,
        MSDK,
        As,
        Wandou,
        XY,
        Migu,
        Huawei,
        Xunlei,
        Guopan,
        KO,
        Kugou,
        Midas,
        UCSA,
        Appstore,
        Meizu,
        ITools,
        Vivo,
        XSDK,
        ZH,
        Oppo,
        MatchVS,
        SMSDK,
        UU,
        Jolo,
        Yixin,
        UUCun,
        Anqu,
        Letv,
        Lesp,
        Jinli,
        YSDK,
        IAppPay,
        PP,
        YYH,
        IMI,
        Yufutong,
        Halopay,
        BaiduDKSingle,
        Weixin,
        LD91,
        Yijie,
        ZhiJian,
        HX1862,
        Multiple,
        UnityPay,
        // The first member's ordinal, which PlatformYJ reports as its type.
        YJ = BELVADEX
    }
}
