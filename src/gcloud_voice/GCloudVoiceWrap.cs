/*
 * Defines voice role, mode and error enums with fixed numeric values. Error codes fall into groups
 * that each start one past a multiple of 4096 (0x1001, 0x2001, 0x3001, 0x5001, 0x6001 and 0x7001),
 * so the high hex digit marks the group, while 0 is success.
 */
namespace gcloud_voice
{
    public enum GCloudVoiceRole
    {
        /// <summary>
        /// Starts at 1, so AUDIENCE is 2 and no role has the value 0.
        /// </summary>
        ANCHOR = 1,   //主播
        AUDIENCE,    //听众
    };

    public enum GCloudVoiceMode
    {
        /// <summary>
        /// Messages follows as 1 and Translation as 2.
        /// </summary>
        RealTime = 0,  //实时语音
        Messages,    //留言模式
        Translation, //翻译
    };

    public enum GCloudVoiceErr
    {
        GCLOUD_VOICE_SUCC = 0, // 成功
            

        /// 客户端参数错误
        GCLOUD_VOICE_PARAM_NULL = 4097,
        GCLOUD_VOICE_NEED_SETAPPINFO = 4098,
        GCLOUD_VOICE_INIT_ERR = 4099,
        GCLOUD_VOICE_RECORDING_ERR = 4100,
        GCLOUD_VOICE_POLL_BUFF_ERR = 4101,
        GCLOUD_VOICE_MODE_STATE_ERR = 4102,
        GCLOUD_VOICE_PARAM_INVALID = 4103,
        GCLOUD_VOICE_OPENFILE_ERR = 4104,
        GCLOUD_VOICE_NEED_INIT = 4105,
        GCLOUD_VOICE_ENGINE_ERR = 4106,
        GCLOUD_VOICE_POLL_MSG_PARSE_ERR = 4107,
        GCLOUD_VOICE_POLL_MSG_NO = 4108,

        /// 实时语音错误类型
        GCLOUD_VOICE_REALTIME_STATE_ERR = 8193,
        GCLOUD_VOICE_JOIN_ERR = 8194,
        GCLOUD_VOICE_QUIT_ROOMNAME_ERR = 8195,
        GCLOUD_VOICE_OPENMIC_NOTANCHOR_ERR = 8196,

        /// 留言模式、翻译模式错误类型
        GCLOUD_VOICE_AUTHKEY_ERR = 12289,
        GCLOUD_VOICE_PATH_ACCESS_ERR = 12290,
        GCLOUD_VOICE_PERMISSION_MIC_ERR = 12291,
        GCLOUD_VOICE_NEED_AUTHKEY = 12292,
        GCLOUD_VOICE_UPLOAD_ERR = 12293,
        GCLOUD_VOICE_HTTP_BUSY = 12294,
        GCLOUD_VOICE_DOWNLOAD_ERR = 12295,
        GCLOUD_VOICE_SPEAKER_ERR = 12296,
        GCLOUD_VOICE_TVE_PLAYSOUND_ERR = 12297,
        GCLOUD_VOICE_AUTHING = 12298,

        /// 语音内部网络错误
        GCLOUD_VOICE_INTERNAL_TVE_ERR = 20481,
        GCLOUD_VOICE_INTERNAL_VISIT_ERR = 20482,
        GCLOUD_VOICE_INTERNAL_USED = 20483,

        /// 语音服务器错误
        GCLOUD_VOICE_BADSERVER = 24577,
        /// <summary>
        /// Sits at 28673, or 0x7001, one group above BADSERVER.
        /// </summary>
        GCLOUD_VOICE_STTING = 28673,
    };
}
