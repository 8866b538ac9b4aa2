/*
 * A Unity component connects a static event bus to a real-time voice engine. Start subscribes
 * handlers for init, join, quit, mic and speaker events, which other code raises through evt. Init
 * has to come first, because every other handler calls the engine that OnInit creates. Update
 * polls the engine each frame. Mic and speaker requests are stored in last_mic and last_speaker so
 * that repeats are skipped and the stored state is applied again after a successful join.
 */
using UnityEngine;
using gcloud_voice;
using com.brabenor.tool;

//说明：
//1.先Init
//2.调用 JoinRoom
//3.后面想听声音，调用不包麦 OpenSpeaker，否则调用 CloseSpeaker
//4.后面想说话，调用包麦 OpenMic，否则调用 CloseMic
//5.RoomChange时 先QuitRoom，再调用 JoinRoom
public class GVoiceRealtime : MonoBehaviour
{
    /// <summary>
    /// Passed as the tag to every TestTool.Log call in this class.
    /// </summary>
    public const string Tag = "GVoiceTool";
    public enum GVoiceEvent
    {
        Init,               //(appId, appKey, openId)
        JoinRoom,           //(sRoomName)
        QuitRoom,           //(sRoomName)
        Mic,                //(bool)
        Speaker,            //(bool)
    }
    /// <summary>
    /// Static, so other code can raise these events without holding a reference to this component.
    /// </summary>
    static public EventManager<GVoiceEvent> evt = new EventManager<GVoiceEvent>();

    private IGCloudVoice m_voiceengine;



    void Start()
    {
        evt.RegistEvent(GVoiceEvent.Init, OnInit);
        evt.RegistEvent(GVoiceEvent.JoinRoom, OnJoinRoom);
        evt.RegistEvent(GVoiceEvent.QuitRoom, OnQuitRoom);
        evt.RegistEvent(GVoiceEvent.Mic, OnMic);
        evt.RegistEvent(GVoiceEvent.Speaker, OnSpeaker);
    }

    void OnSpeaker(object[] objs)
    {
        bool bOpen = (bool)objs[0];
        // The state is 1 for open and 0 for closed; -1 means nothing has been applied yet. A
        // request that matches the stored state returns early, so two OnSpeaker(true) events call
        // OpenSpeaker only once.
        int nState = bOpen ? 1 : 0;
        if(last_speaker==nState)
            return;
        last_speaker = nState;
        TestTool.Log(Tag, "GVoiceRealtime OnSpeaker:"+bOpen);
        if(bOpen)
            m_voiceengine.OpenSpeaker();
        else
            m_voiceengine.CloseSpeaker();
    }

    void OnMic(object[] objs)
    {
        bool bOpen = (bool)objs[0];
        // This uses the same dedupe as OnSpeaker, but with last_mic.
        int nState = bOpen ? 1 : 0;        
        if(last_mic==nState)
            return;
        last_mic = nState;
        TestTool.Log(Tag, "GVoiceRealtime OnMic:"+bOpen);
        if(bOpen)
            m_voiceengine.OpenMic();
        else
            m_voiceengine.CloseMic();        
    }

    void OnQuitRoom(object[] objs)
    {
        int nRet = m_voiceengine.QuitRoom((string)objs[0], 15000);
        TestTool.Log(Tag, "GVoiceRealtime QuitRoom:"+nRet);
    }

    void OnJoinRoom(object[] objs)
    {
        // nRet is only the return code of the request. Success is reported later through the
        // OnJoinRoomComplete handler set up in OnInit.
        int nRet = m_voiceengine.JoinTeamRoom((string)objs[0], 15000);
        TestTool.Log(Tag, "GVoiceRealtime JoinRoom:"+nRet);
    }

    void OnInit(object[] objs)
    {
        string appId = (string)objs[0];
        string appkey = (string)objs[1];
        string openId = (string)objs[2];
        TestTool.Log(Tag, "GVoiceRealtime OnInit:"+openId);

        // The engine and its handlers are set up only once. A repeated Init event only sets the
        // app info again and calls Init again, so the handlers are never attached twice.
        if (m_voiceengine == null)
        {
            m_voiceengine = GCloudVoice.GetEngine();
            m_voiceengine.EnableLog(false);
            m_voiceengine.OnJoinRoomComplete += (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID) =>
            {
                if (code==IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC)
                {
                    // A state still at -1 maps to false here, so the first successful join closes
                    // mic and speaker; a state already set is cleared and passed back, so the
                    // engine applies it in the joined room.
                    bool bMic = last_mic==1;
                    bool bSpeaker = last_speaker==1;
                    last_mic = -1;
                    last_speaker = -1;
                    OnMic(new object[] {bMic});
                    OnSpeaker(new object[] {bSpeaker});
                }
                TestTool.Log(Tag, "OnJoinRoomComplete ret=" + code+" roomName:"+roomName+" memberID:"+memberID);
            };
            m_voiceengine.OnQuitRoomComplete += (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID) =>
            {
                TestTool.Log(Tag, "OnQuitRoomComplete ret=" + code+" roomName:"+roomName+" memberID:"+memberID);
            };
            m_voiceengine.OnMemberVoice += delegate( int[] members, int count )
            {
            };
        }

        m_voiceengine.SetAppInfo(appId, appkey, openId);
        int nRet = m_voiceengine.Init();
        TestTool.Log(Tag, "GVoiceRealtime Init:"+nRet);
        Debug.Log("GVoiceRealtime Init:"+nRet);

        // Real-time mode is set after every Init call.
        m_voiceengine.SetMode(GCloudVoiceMode.RealTime);
    }


    // Update is called once per frame
    void Update()
    {
        // Polling starts only once OnInit has created the engine. The join and quit completion
        // handlers depend on this per-frame Poll.
        if(m_voiceengine!=null)
            m_voiceengine.Poll();
    }

    /// <summary>
    /// Both start at -1, so the first request of either kind always reaches the engine.
    /// </summary>
    int last_mic=-1;
    int last_speaker=-1;
    public void OnApplicationPause(bool pauseStatus)
    {
        TestTool.Log(Tag, "GVoiceRealtime OnApplicationPause:"+pauseStatus);
        // Pause and resume are forwarded only when the engine exists. Before Init they are only
        // logged.
        if(pauseStatus)
        {
            if(m_voiceengine==null)
                return;
            m_voiceengine.Pause();
        }
        else
        {
            if(m_voiceengine==null)
                return;
            m_voiceengine.Resume();
        }
    }
}
