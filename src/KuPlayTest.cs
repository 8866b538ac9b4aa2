/*
 * Provides an on-screen test panel for the video and voice component stored under "kuplay". OnGUI
 * walks a three-state machine. Start initializes the component with the video parameters from
 * "login_data". Inited offers entering one fixed channel in one of three media types, and Room
 * offers leaving, switching camera and setting mute flags.
 */
using UnityEngine;
using com.brabenor.tool;

public class KuPlayTest : MonoBehaviour
{

    public enum State
    {
        Start,
        Inited,
        Room,
    }

    [SerializeField]
    UITexture ui_texture_remote;

    [SerializeField]
    UITexture ui_texture_local;
    State state;
    /// <summary>
    /// Toolbar labels; the clicked index picks a case in the mute switch in OnGUI.
    /// </summary>
    string[] mute = new string[] { "All", "Video", "Audio", "None" };
    /// <summary>
    /// Fetched from DataManager on every access, so GlobalObject must have stored "kuplay" first.
    /// </summary>
    KuPlay kuplay
    {
        get
        {
            return DataManager.Get<KuPlay>("kuplay");
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        switch (state)
        {
            case State.Start:
                if (GUI.Button(new Rect(0, 0, 100, 100), "Start"))
                {
                    VideoParams param=DataManager.Get<LoginInfo> ("login_data").video_param;
                    kuplay.Init(param.host,param.port, param.uid, param.password, param.realm);
                    state = State.Inited;
                }
                break;
            case State.Inited:
                if (GUI.Button(new Rect(0, 0, 200, 100), "Enter Chanel 320x320"))
                {
                    EnterRoom("1503545986019_3", KuPlay.MediaType.Video_320x320);
                    }
                if (GUI.Button(new Rect(0, 100, 200, 100), "Enter Chanel 360x640"))
                {
                    EnterRoom("1503545986019_3", KuPlay.MediaType.Vedio_360x640);
                }
                if (GUI.Button(new Rect(0, 200, 200, 100), "Enter Chanel Audio"))
                {
                    EnterRoom("1503545986019_3", KuPlay.MediaType.Voice);
                }
                break;
            case State.Room:
                if (GUI.Button(new Rect(0, 0, 200, 100), "Leave Chanel"))
                {
                    kuplay.LeaveChannel();
                    state = State.Inited;
                }
                if (GUI.Button(new Rect(0, 100, 200, 100), "Toggle Camera"))
                {
                    kuplay.ToggleCamera();
                }


                // Passing -1 as the selection leaves no button selected, so the call returns -1
                // except on the frame a button is clicked. The flags are therefore sent only on a
                // click.
                int mute_index = GUI.Toolbar(new Rect(0, 200, 720, 100), -1, mute);
                if (mute_index != -1)
                {

                    // The first flag of each call follows the label: "All" passes true to both,
                    // "Video" to video only, "Audio" to audio only, "None" to neither.
                    switch (mute_index)
                    {
                        case 0:
                            kuplay.SetVideo(true, true);
                            kuplay.SetAudio(true, true);
                            break;
                        case 1:
                            kuplay.SetVideo(true, true);
                            kuplay.SetAudio(false, true);
                            break;
                        case 2:
                            kuplay.SetVideo(false, true);
                            kuplay.SetAudio(true, true);
                            break;
                        case 3:
                            kuplay.SetVideo(false, true);
                            kuplay.SetAudio(false, true);
                            break;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// The remote texture is shown at twice the stream size and the local one at its native size;
    /// for example, 320x320 gives a remote of 640x640 and a local of 320x320. With no data both are
    /// hidden, yet the state still moves to Room, so Leave stays reachable.
    /// </summary>
    void EnterRoom(string room_id, KuPlay.MediaType mediatype)
    {
        KuPlay.VideoData data = kuplay.EnterChannel(room_id, mediatype);

        if (data != null)
        {
            ui_texture_remote.gameObject.SetActive(true);
            ui_texture_remote.mainTexture = data.remote;
            ui_texture_remote.width =data .width*2;
            ui_texture_remote.height = data.height * 2;

            ui_texture_local.gameObject.SetActive(true);
            ui_texture_local.mainTexture = data.local;
            ui_texture_local.width = data.width;
            ui_texture_local.height = data.height;

                }
        else
        {
            ui_texture_remote.gameObject.SetActive(false);
            ui_texture_local.gameObject.SetActive(false);
        }
        state = State.Room;
    }
}
