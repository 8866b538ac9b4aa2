/*
 * Drives a small immediate-mode GUI through the voice-chat steps Start, Inited and Room. Each
 * button raises an event on GVoiceRealtime.evt instead of calling the voice service directly.
 * Start and Update are empty, so all logic runs in OnGUI. The state only moves forward after a
 * click, and leaving the room returns it to Inited.
 */
using UnityEngine;
using com.brabenor.tool;
public class GVoiceTest : MonoBehaviour {
    public enum State {
        Start,
        Inited,
        Room,
    }
    State state;
    private string[] user_name = new string[]{
        "1015",
        "1016",
        "1017",
        "1018",
        "1019",
        "1020"
    };
    string[] mute = new string[]{
        "All",
        "Speaker",
        "Mic",
        "None"
    };
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnGUI() {
        switch (state) {
            case State.Start:
                // The toolbar is passed -1 as its selection, so it returns -1 until a button is
                // clicked. The returned index then picks the user name sent with Init.
                int start_index = GUI.Toolbar(new Rect(0, 0, 720, 100), -1, user_name);
                if (start_index != -1) {
                    // Sends the two credential strings and the chosen user name as the Init
                    // arguments.
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Init, "YOUR_GVOICE_APP_ID", "YOUR_GVOICE_APP_KEY", user_name[start_index]);
                    state = State.Inited;
                }
                break;
            case State.Inited:
                if (GUI.Button(new Rect(0, 0, 200, 100), "Enter Chanel Audio")) {
                    // Join and Quit use the same room string, so both events refer to one channel.
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.JoinRoom, "0122012");
                    state = State.Room;
                }
                break;
            case State.Room:
                if (GUI.Button(new Rect(0, 0, 200, 100), "Leave Chanel")) {
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.QuitRoom, "0122012");
                    state = State.Inited;
                }
                // The mute toolbar sits below the leave button and returns -1 in frames with no
                // click.
                int mute_index = GUI.Toolbar(new Rect(0, 100, 720, 100), -1, mute);
                if (mute_index != -1) {
                    // The labels map to Mic/Speaker flags as follows: "All" sends true/true,
                    // "Speaker" sends false/true, "Mic" sends true/false and "None" sends
                    // false/false.
                    switch (mute_index) {
                        case 0:
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, true);
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, true);
                            break;
                        case 1:
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, false);
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, true);
                            break;
                        case 2:
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, true);
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, false);
                            break;
                        case 3:
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, false);
                            GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, false);
                            break;
                    }
                }
                break;
        }
    }
}
