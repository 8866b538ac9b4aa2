/*
 * Drives a channel's video output on the Unity side. Init puts the connection settings into a
 * dictionary, logs them with the password masked, and loads a byte buffer from a text resource.
 * EnterChannel builds a YUV-to-RGB material and, for the video media types, allocates remote and
 * local render textures plus Y, U and V plane textures. The render handlers split a buffer into
 * the three planes, upload them, blit into the target texture and pass it to the callback.
 * LeaveChannel destroys those textures. Init must run first, because every public method except
 * GetRenderTexture and RegistCallback uses log_queue, which Init creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.brabenor.platform;
using com.brabenor.tool;
using System.IO;
public class KuPlay : MonoBehaviour
{
    /// <summary>
    /// Holds the frame size chosen in EnterChannel and the two render textures the handlers draw
    /// into; the constructor also names both textures, so a null texture makes it throw.
    /// </summary>
    public class VideoData
    {
        public int width;
        public int height;
        public RenderTexture remote;
        public RenderTexture local;

        public VideoData(int width, int height, RenderTexture remote, RenderTexture local)
        {
            this.width = width;
            this.height = height;
            this.remote = remote;
            this.local = local;
            remote.name = "Remote_Texture";
            local.name = "Local_Texture";
        }
    }

    private LogQueue log_queue;

    /// <summary>
    /// Voice has no case in the size switches, so it gets -1 for width and height and no textures
    /// are allocated for it.
    /// </summary>
    public enum MediaType
    {
        Voice = 0,
        Video_320x320 = 1,
        Vedio_360x640 = 2,
    }

    public delegate void OnCallback(RenderTexture texture);

    // 回调
    [HideInInspector]
    public OnCallback callback = null;

    /// <summary>
    /// Used only as the source argument of Graphics.Blit; nothing writes pixels into it, because
    /// the frame bytes go into the material's plane textures instead.
    /// </summary>
    private Texture2D dummyRenderTex;
    private VideoData video_data;
    private MediaType mediatype;

    /// <summary>
    /// Set by EnterChannel and not cleared by LeaveChannel; LeaveChannel reaches the plane textures
    /// through it, and null here means EnterChannel never ran.
    /// </summary>
    private Material material;

    private byte[] testbuff;
    // 初始化
    public void Init(string ip, int port, string user, string password, string sip)
    {
        log_queue = new LogQueue(10);
        log_queue.AddLog("KuPlay Init");
        Dictionary<string, object> hashtable = new Dictionary<string, object>();
        JSONInput.Add(hashtable, "IP", ip);
        JSONInput.Add(hashtable, "Port", port);
        JSONInput.Add(hashtable, "User", user);
        JSONInput.Add(hashtable, "Password", password);
        JSONInput.Add(hashtable, "SIP", sip);
        JSONInput.Add(hashtable, InputKey.UnityObject, gameObject.name);
        // The copy is what gets logged, so masking the password below leaves the real value in
        // hashtable.
        Dictionary<string, object> log_table = new Dictionary<string, object>(hashtable);
        log_table["Password"] = "***";
        Debug.Log("Init KuPlay:" + JSONInput.GetText(log_table));

        testbuff = ReadTestBuff();
    }

    /// <summary>
    /// Reads the text asset line by line, stops at the first empty line, takes the text after the
    /// last colon of each line and parses its comma-separated integers into bytes. For example "x:
    /// 1, -1," splits into "1", " -1" and ""; the empty item is skipped, int.Parse accepts the
    /// leading space, and -1 masked with 0xff becomes 255, so the line adds 1 and 255.
    /// </summary>
    private static byte[] ReadTestBuff()
    {
        List<byte> buff = new List<byte>();
        string text = Resources.Load<TextAsset>("buff").text;
        StringReader reader = new StringReader(text);
        string line;
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
        {
            string[] split = line.Split(':');
            string[] split2 = split[split.Length - 1].Trim().Split(',');
            for (int i = 0; i < split2.Length; i++)
            {
                if (!string.IsNullOrEmpty(split2[i]))
                {
                    int value = int.Parse(split2[i]);
                    if (value < 0)
                    {
                        value &= 0xff;
                    }
                    // Values above 255 are not masked; the default unchecked cast keeps the low
                    // eight bits, so 300 becomes 44.
                    buff.Add((byte)value);
                }
            }
        }
        Debug.Log("read buff size:" + buff.Count);
        return buff.ToArray();
    }

    /// <summary>
    /// 进入频道
    /// </summary>
    /// <param name="room_id">播放的频道号</param>
    /// <returns></returns>
    public VideoData EnterChannel(string room_id, MediaType mediatype)
    {

        log_queue.AddLog("EnterChannel:" + room_id + "  " + mediatype);
        Shader shader = Shader.Find("Tango/YUV2RGB2");

        Material material = new Material(shader);
        this.mediatype = mediatype;
        this.material = material;

        Dictionary<string, object> dic = new Dictionary<string, object>();


        JSONInput.Add(dic, "RoomID", room_id);
        JSONInput.Add(dic, "MediaType", (int)mediatype);


        // For Voice both are -1, which skips the block below. video_data is then not reassigned,
        // so the call returns null on first use or after LeaveChannel, and otherwise the earlier
        // channel's data.
        int width = GetVideoWidth(mediatype);
        int height = GetVideoHeight(mediatype);
        if (width > 0 && height > 0)
        {

            dummyRenderTex = new Texture2D(width, height, TextureFormat.RGBA32, false);
            RenderTexture remote_video = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            RenderTexture local_video = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            video_data = new VideoData(width, height, remote_video, local_video);

            // Alpha8 holds one byte per pixel, so each plane's bytes load directly. U and V are
            // half size in both directions, so 320x320 gives a 320x320 Y plane and 160x160 U and V
            // planes.
            Texture2D m_TexY = new Texture2D(width, height, TextureFormat.Alpha8, false);
            Texture2D m_TexU = new Texture2D(width / 2, height / 2, TextureFormat.Alpha8, false);
            Texture2D m_TexV = new Texture2D(width / 2, height / 2, TextureFormat.Alpha8, false);
            material.SetTexture("_YTex", m_TexY);
            material.SetTexture("_UTex", m_TexU);
            material.SetTexture("_VTex", m_TexV);
            material.SetFloat("_TexWidth", width);
            material.SetFloat("_TexHeight", height);
        }

        return video_data;
    }

    /// <summary>
    /// 退出频道
    /// </summary>
    public void LeaveChannel()
    {
        log_queue.AddLog("LeaveChannel:");
        if (material == null)
        {
            return;
        }
        // EnterChannel keeps no other reference to the plane textures. The implicit bool checks
        // skip any texture that is missing or already destroyed.
        Texture2D m_TexY = (Texture2D)material.GetTexture("_YTex");
        Texture2D m_TexU = (Texture2D)material.GetTexture("_UTex");
        Texture2D m_TexV = (Texture2D)material.GetTexture("_VTex");
        if (m_TexY)
        {
            Destroy(m_TexY);
        }
        if (m_TexU)
        {
            Destroy(m_TexU);
        }
        if (m_TexV)
        {
            Destroy(m_TexV);
        }
        if (video_data != null)
        {
            // Both the remote and local textures are destroyed here.
            Destroy(video_data.remote);
            Destroy(video_data.local);
        }
        if (dummyRenderTex != null)
        {
            Destroy(dummyRenderTex);
        }
        video_data = null;
        Dictionary<string, object> dic = new Dictionary<string, object>();
    }

    /// <summary>
    /// 获得频道视频信息
    /// </summary>
    /// <returns></returns>
    public VideoData GetRenderTexture()
    {
        return video_data;
    }

    // 获取视频宽
    private int GetVideoWidth(MediaType type)
    {
        switch (type)
        {
            case MediaType.Video_320x320: return 320;
            case MediaType.Vedio_360x640: return 360;
            default: return -1;
        }
    }

    // 获取视频高
    private int GetVideoHeight(MediaType type)
    {
        switch (type)
        {
            case MediaType.Video_320x320: return 320;
            case MediaType.Vedio_360x640: return 640;
            default: return -1;
        }
    }


    #region plugin响应;
    /// <summary>
    /// Ignores its string argument. It renders the remote buffer into the remote texture, then
    /// calls the callback, even when the buffer was too short to draw and the texture is unchanged.
    /// </summary>
    void RenderRemoteTexture(string param)
    {
        if (video_data == null)
        {
            return;
        }
        RenderTexture(video_data.remote, GetRemoteBuff());
        if (callback != null)
        {
            callback(video_data.remote);
        }
    }

    void RenderLocalTexture(string param)
    {
        if (video_data == null)
        {
            return;
        }
        RenderTexture(video_data.local, GetLocalBuff());
        if (callback != null)
        {
            callback(video_data.local);
        }
    }

    /// <summary>
    /// Reads buff as three consecutive planes: width*height Y bytes, then (width/2)*(height/2) U
    /// bytes, then the same count of V bytes. For 360x640 that is 230400 Y bytes at offset 0, 57600
    /// U bytes at 230400 and 57600 V bytes at 288000, so buff needs 345600 bytes; a shorter buffer
    /// that passes the length check makes Array.Copy throw. Each plane is applied before the Blit
    /// so the material draws current data.
    /// </summary>
    void RenderTexture(RenderTexture texture, byte[] buff)
    {
        if (buff == null || buff.Length <= 1)
        {
            return;
        }
        int width = video_data.width;
        int height = video_data.height;

        byte[] ydata = new byte[width * height];
        byte[] udata = new byte[(width / 2) * (height / 2)];
        byte[] vdata = new byte[(width / 2) * (height / 2)];
        Array.Copy(buff, 0, ydata, 0, ydata.Length);
        Array.Copy(buff, ydata.Length, udata, 0, udata.Length);
        Array.Copy(buff, ydata.Length + udata.Length, vdata, 0, vdata.Length);

        Texture2D y_texture = (Texture2D)material.GetTexture("_YTex");
        y_texture.LoadRawTextureData(ydata);
        y_texture.Apply();
        Texture2D u_texture = (Texture2D)material.GetTexture("_UTex");
        u_texture.LoadRawTextureData(udata);
        u_texture.Apply();
        Texture2D v_texture = (Texture2D)material.GetTexture("_VTex");
        v_texture.LoadRawTextureData(vdata);
        v_texture.Apply();
        Graphics.Blit(dummyRenderTex, texture, material);
    }

    /// <summary>
    /// Both getters return the array loaded in Init, so the remote and local textures receive the
    /// same bytes.
    /// </summary>
    byte[] GetRemoteBuff()
    {
        return testbuff;
    }

    byte[] GetLocalBuff()
    {
        return testbuff;
    }
    #endregion

    // 切换摄像头
    public void ToggleCamera()
    {
        log_queue.AddLog("ToggleCamera:");
        Dictionary<string, object> dic = new Dictionary<string, object>();
    }

    // 切换相机开关
    public void SetCamera(bool enable)
    {
        log_queue.AddLog("设置相机:" + enable);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, "Camera", (enable ? 1 : 0));
    }

    // 结指上下行视频开关
    public void SetVideo(bool video_up, bool video_down)
    {
        log_queue.AddLog("设置视频上传=" + video_up + " 视频下载= " + video_down);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, "Video_Up", (video_up ? 1 : 0));
        JSONInput.Add(dic, "Video_Down", (video_down ? 1 : 0));
    }

    // 结指上下行音频开关
    public void SetAudio(bool audio_up, bool audio_down)
    {
        log_queue.AddLog("设置音频上传=" + audio_up + " 音频下载= " + audio_down);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, "Audio_Up", (audio_up ? 1 : 0));
        JSONInput.Add(dic, "Audio_Down", (audio_down ? 1 : 0));
    }

    /// <summary>
    /// Replaces any earlier callback rather than adding to it; because the field is public, it can
    /// also be set directly.
    /// </summary>
    public void RegistCallback(OnCallback callback)
    {
        this.callback = callback;
    }

    public string GetLog()
    {
        return log_queue.GetLog();
    }
}
