/*
 * Records, uploads, downloads and plays short voice messages through the GCloudVoice engine, and
 * keeps received messages in a history list. Outgoing audio goes from MeRecordStartRequest to
 * MeRecordStopRequest, then to the upload callback, which broadcasts the returned file id as a
 * share event. Incoming ids reach OnReceiveVoice, which starts a download and queues a ChatVoice.
 * The download callback marks it ready, Update starts playback, and the play callback deletes the
 * file and drops the entry. LoginChatSystem must run first, because it initialises the engine,
 * hooks the callbacks and sets the record path.
 */
using gcloud_voice;
using System.Collections.Generic;
using System;
using UnityEngine;
using com.brabenor.tool;

public class GChatSystem : MonoBehaviour
{
    public enum VoiceType
    {
        url
    }
    /// <summary>
    /// One received message. downloaded and played both start false; DownLoadOver sets downloaded
    /// and Update sets played. url_path is the local file path, and the engine callbacks use it as
    /// the lookup key.
    /// </summary>
    public class ChatVoice
    {

        public VoiceType voice_type;
        public float voice_time;
        public string url_path;

        public int user_id;
        public bool downloaded;
        public bool played;

        public ChatVoice(int user_id,VoiceType voice_type,float voice_time,string url_path="")
        {
            this.user_id = user_id;
            this.voice_type = voice_type;
            this.voice_time = voice_time;
            this.url_path = url_path;
        }
    }
    LoginInfo m_account;
    private  int volume_open = 200;
    private int volume_close = 0;
    private string room_id;
    private string m_recordpath;
    /// <summary>
    /// This flag is static, so the engine callbacks are hooked only on the first LoginChatSystem
    /// call in the process, however often login repeats.
    /// </summary>
    private static bool bIsStart = false;
    /// <summary>
    /// Set by the key-applied callback; once it is true, later logins skip ApplyMessageKey.
    /// </summary>
    private bool bIsGetAuthKey = false;

   
    /// <summary>
    /// Holds only incoming messages: entries are added by OnReceiveVoice and removed on download
    /// failure, after playback, or when leaving a room.
    /// </summary>
    private ChatHistory<ChatVoice> m_history = new ChatHistory<ChatVoice>();
    /// <summary>
    /// drag_to_cancel makes the next MeRecordStopRequest skip the upload, and that call clears it.
    /// voice_btn_press stops PlayRecordOver from turning the game sound back on.
    /// </summary>
    public bool drag_to_cancel = false;
    public bool voice_btn_press = false;
    public bool record_start = false;
    IGCloudVoice m_voiceengine =  GCloudVoice.GetEngine();
    private static GChatSystem m_instance = null;
    public static GChatSystem Instance { get { return m_instance; } }
    /// <summary>
    /// The last instance to wake takes the singleton slot; Instance is null until some Awake has
    /// run.
    /// </summary>
    void Awake() 
    {
        m_instance = this;
    }

	void Start () {
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Enter_Chat_Chanel, OnEnterRoom);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Leave_Chat_Chanel, OnLeaveRoom);
	}

    /// <summary>
    /// The room id comes from the first event argument, which is cast to string.
    /// </summary>
    private void OnEnterRoom(params object[] objs)
    {
        room_id = (string)objs[0];
    }
    private void OnLeaveRoom(params object[] objs)
    {
        room_id = (string)objs[0];
        // Pending entries are dropped, so later download or play callbacks for them find no match
        // and do nothing.
        m_history.Clear();
    }

    public void LoginChatSystem(LoginInfo account)
    {
        m_account = account;
        // The player's user id, turned into a string, identifies this client to the engine.
        m_voiceengine.SetAppInfo("YOUR_APP_ID", "YOUR_APP_KEY", m_account.user_id.ToString());
        m_voiceengine.Init();
        // Only the callback hookup is guarded; SetAppInfo and Init above run on every login.
        if (!bIsStart)
        {
            bIsStart = true;
            m_voiceengine.OnApplyMessageKeyComplete +=
                delegate(IGCloudVoice.GCloudVoiceCompleteCode code)
                {
                    if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC)
                    {
                        bIsGetAuthKey = true;
                    }
                    else
                    {

                    }
                };
            m_voiceengine.OnUploadReccordFileComplete +=
                delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
                {
                    if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE)
                    {
                        OnUploadOver(fileid);
                    }
                    else
                    {

                    }
                };
   
            m_voiceengine.OnDownloadRecordFileComplete +=
                delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
                {
                    if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE)
                    {
                        DownLoadOver(true,filepath);
                    }
                    else
                    {
                        DownLoadOver(false,filepath);
                    }
                };
            m_voiceengine.OnPlayRecordFilComplete +=
                delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath) 
                {
                    if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE)
                    {
                        PlayRecordOver(true,filepath);
                    }
                    else
                    {
                        PlayRecordOver(false,filepath);
                    }
                };
        }
        // The engine is put into message mode before the key is requested, so that recording and
        // upload can work.
        m_voiceengine.SetMode(GCloudVoiceMode.Messages);
        if (!bIsGetAuthKey)
        {
            m_voiceengine.ApplyMessageKey(6000);
        }
        // One fixed file is reused, so each new recording overwrites the previous one.
        m_recordpath = Application.persistentDataPath + "/recording.dat";
    }

    private void OnUploadOver(string file_id)
    {

        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.BroadcastReq, GetChatBodyDic(file_id,ChatPayload.ChatBodyType.url_voice));
    }

    /// <summary>
    /// Builds the broadcast payload with the keys userid, chatbody and chatbodytype; the type is
    /// stored as its int value. The user id is read from login_data, not from m_account.
    /// </summary>
    private Dictionary<string, object> GetChatBodyDic(string chatbody, ChatPayload.ChatBodyType chatbodytype)
    {
        Dictionary<string, object> body_dic = new Dictionary<string, object>();
        body_dic.Add("userid", DataManager.Get<LoginInfo>("login_data").user_id);
        body_dic.Add("chatbody", chatbody);
        body_dic.Add("chatbodytype", (int)chatbodytype);
        return body_dic;
    }
    public void OnReceiveVoice(int userid, string file_id)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Unix seconds plus a unique suffix name the file, so each path is unique. The callbacks below
        // find history entries by this path.
        string name = Convert.ToInt64(ts.TotalSeconds).ToString() + "_" + Guid.NewGuid().ToString("N");

        string downloadpath = Application.persistentDataPath +"/"+ name + "download.dat";
        DownloadRecordedFile(file_id, downloadpath);
        // voice_time stays 0 until DownLoadOver reads the real length from the downloaded file.
        m_history.Add(new ChatVoice(userid, VoiceType.url, 0, downloadpath));
    }


    public void DownloadRecordedFile(string fileid, string downloadpath)
    {
        int ret = m_voiceengine.DownloadRecordedFile(fileid, downloadpath, 60000);
        if (ret != 0)
        {
            return;
        }
    }
    /// <summary>
    /// Acts only on the first entry whose path matches. On success it records the length, so Update
    /// can report it. On failure it removes the entry, and the break makes removing inside the loop
    /// harmless.
    /// </summary>
    public void DownLoadOver(bool result, string downloadpath)
    {
        for (int i = 0; i < m_history.GetList().Count; i++)
        {
            if (m_history.GetList()[i].url_path == downloadpath)
            {
                if (result)
                {
                    m_history.GetList()[i].downloaded = true;
                    m_history.GetList()[i].voice_time = GetVoiceSeconds(downloadpath);
                }
                else
                {
                    m_history.GetList().RemoveAt(i);
                }


                break;
            }
        }
    }
    /// <summary>
    /// Success and failure are handled alike: the game sound comes back unless the voice button is
    /// held, the file is deleted and the entry is removed.
    /// </summary>
    public void PlayRecordOver(bool result, string path)
    {
        for (int i = 0; i < m_history.GetList().Count; i++)
        {
            if (m_history.GetList()[i].url_path == path)
            {
                if (!voice_btn_press)
                {

                    DataManager.Get<WolfSound>("wolf_sound").YuyinOpenCloseSound(true);
                }
                System.IO.File.Delete(path);

                m_history.GetList().RemoveAt(i);
                break;
            }
        }
    }
    public void MeRecordStartRequest()
    {
        // Game sound is switched off before recording; a failed start stops the recorder but does
        // not switch the sound back on here.
        DataManager.Get<WolfSound>("wolf_sound").YuyinOpenCloseSound(false);
        int ret = m_voiceengine.StartRecording(m_recordpath);
        if (ret == 0)
        {
            record_start = true;
        }
        else
        {
            m_voiceengine.StopRecording();
        }
    }

    public void MeRecordStopRequest()
    {
        
        int ret = m_voiceengine.StopRecording();
        if (ret == 0)
        {
            if (!drag_to_cancel)
            {
                // A clip under 0.1 s is not uploaded; instead Voice is raised with user -1 and
                // length -1. For example, 0.05 s raises the event, while 0.3 s is uploaded.
                if (GetVoiceSeconds(m_recordpath) < 0.1)
                {
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Voice, -1, -1f);
                }
                else
                {
                    
                    // The result arrives later through the upload callback, which calls
                    // OnUploadOver with the file id.
                    int ret1 = m_voiceengine.UploadRecordedFile(m_recordpath, 60000);
                }
            }
        }
        else
        {
            //录音停止失败 
        }
        // Cleared whatever the outcome, so a cancel applies to one stop only.
        drag_to_cancel = false;
    }

    void Update()
    {
        if (m_voiceengine != null)
        {
            // The engine delivers its completion callbacks from Poll, so the callbacks above fire
            // only while this component updates.
            m_voiceengine.Poll();
        }
        List<ChatVoice> list = m_history.GetList();
        // Every entry that is downloaded but not yet played starts in the same frame. Setting
        // played prevents a second start, and the entry remains until PlayRecordOver removes it.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].downloaded && !list[i].played)
            {
                list[i] = list[i];
                DataManager.Get<WolfSound>("wolf_sound").YuyinOpenCloseSound(false);
                if(list[i].voice_type == VoiceType.url)
                {
                    int ret = m_voiceengine.PlayRecordedFile(list[i].url_path);
                    list[i].played = true;
                    // The sender id and length measured in DownLoadOver go out with the Voice
                    // event.
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Voice, list[i].user_id, list[i].voice_time);
                }
            }
        }
        
    }

    /// <summary>
    /// One-element arrays act as output buffers for the engine. The result is seconds, and it stays
    /// 0 if the engine writes nothing.
    /// </summary>
    public float GetVoiceSeconds(string path)
    {
        int[] msec = new int[1];
        msec[0] = 0;
        float[] sec = new float[1];
        sec[0] = 0;
        m_voiceengine.GetFileParam(path, msec, sec);
        return sec[0];
    }
    /// <summary>
    /// Unity calls this when the app pauses or resumes; the engine is paused or resumed to match,
    /// and nothing happens if the engine is null.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
          
            if (m_voiceengine == null)
            {
                return;
            }
            m_voiceengine.Pause();
        }
        else
        {
            if (m_voiceengine == null)
            {
                return;
            }
            m_voiceengine.Resume();
        }
    }

    public void SetSpeakerVolume(bool open)
    {
       
        // true sets the volume to 200 and false sets it to 0.
        m_voiceengine.SetSpeakerVolume(open ? volume_open : volume_close);
    }

    public void StopPlayVoiceFile()
    {
        m_voiceengine.StopPlayFile();
    }
}
