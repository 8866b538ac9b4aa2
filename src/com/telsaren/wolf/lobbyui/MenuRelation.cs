/*
 * Runs the lobby main menu: button clicks become Event values through CallEvent, mostly paired
 * with a click-sound share event, and dragging over drag_charactor spins the 3D character under
 * trans_3d. Matching is a small state machine. ProcessMatch with code "0" swaps the enter button
 * for the exit button and shows the timer. OnUpdate then counts clock_match up each frame and
 * refreshes the elapsed time and player count, and ClearMatch returns to the idle state. SetUser
 * swaps the displayed character model by the player's gender.
 */
using UnityEngine;
using com.brabenor.ui;
using com.priroria.relation;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui{
public class MenuRelation:RelationView {
	public enum Event{
		Create,
		Join,
		Play,
		Match_Enter,
		Match_Exit
	}

	GameObject btn_create_game;
	GameObject btn_join_game;
	GameObject btn_match_enter;
	GameObject btn_match_exit;
	UILabel label_match_time;
	UILabel label_match_player;
	Transform trans_3d;
	GameObject drag_charactor;

	/// <summary>
	/// Player count shown while matching; set to 1 when matching starts and updated by
	/// OnMatchPlayer.
	/// </summary>
	int curr_player;
	/// <summary>
	/// Seconds since matching started; reset to 0 in ProcessMatch.
	/// </summary>
	float clock_match;
	public MenuRelation(RelationLink link):base(link){
		btn_create_game=link.GetLinkObject(0);
		btn_join_game=link.GetLinkObject(1);
		btn_match_enter=link.GetLinkObject(2);
		btn_match_exit=link.GetLinkObject(3);
		label_match_time=link.GetLinkComponent<UILabel>(4);
		trans_3d=link.GetLinkComponent<Transform>(5);
		drag_charactor=link.GetLinkObject(6);
		label_match_player=link.GetLinkComponent<UILabel>(7);
		UITool.RegistClickFun(btn_create_game,OnCreateGame);
		UITool.RegistClickFun(btn_join_game,OnJoinGame);
		UITool.RegistClickFun(btn_match_enter,OnMatchGame);
		UITool.RegistClickFun(btn_match_exit,OnMatchExit);
		UITool.RegistDragFun(drag_charactor,null,OnDrag,null);
		// Both labels start hidden; OnUpdate uses the time label's active state to tell whether
		// matching is running.
		label_match_time.gameObject.SetActive(false);
		label_match_player.gameObject.SetActive(false);
	}
	public override void OnDisable(){
		base.OnDisable();
		DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove,btn_match_enter,0);
	}
	public override void OnDestroy(){
		base.OnDestroy();
	}
	void OnDrag(GameObject go, Vector2 delta){
		// Rotates about trans_3d's local up axis by the negative horizontal drag: dragging right
		// by 10 turns it -10 degrees.
		trans_3d.Rotate(Vector3.up,-delta.x);
	}
	void OnMatchExit(GameObject go){
		// Exit clicks in the first 0.3 seconds after matching starts are ignored.
		if(clock_match>0.3f){
			CallEvent(Event.Match_Exit);
			ClearMatch();
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
		}
	}

	void OnMatchGame(GameObject go){
		CallEvent(Event.Match_Enter);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	public override void OnUpdate(){
		base.OnUpdate();
		// The timer runs only while the time label is shown, that is between ProcessMatch code "0"
		// and ClearMatch.
		if(label_match_time.gameObject.activeSelf){
			clock_match+=Time.deltaTime;
			UpdateMatchTime();
		}
	}

	void UpdateMatchTime(){
		string time=StringTool.GetTimeString(clock_match);
		UITool.SetText(label_match_time,time);
		UITool.SetText(label_match_player,string.Format("(当前玩家{0}人)",curr_player));
	}

	void OnPlayGame(GameObject go){
		CallEvent(Event.Play);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	GameObject go_charactor;
	public override void OnEnable(){
		// Each enable resets to the idle state, so a reopened menu shows the enter button again.
		ClearMatch();
		DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd,btn_match_enter,0);
	}

	void OnJoinGame(GameObject go){
		CallEvent(Event.Join);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	void OnCreateGame(GameObject go){
		CallEvent(Event.Create);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	internal void ProcessMatch (string code,float estimate)
	{
		// The connecting indicator is turned off for every code; codes other than "0" and "1" do
		// nothing else.
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
		if(code=="0"){
			curr_player=1;
			btn_match_enter.gameObject.SetActive(false);
			btn_match_exit.gameObject.SetActive(true);
			clock_match=0;
			label_match_time.gameObject.SetActive(true);
			UpdateMatchTime();
		}else if (code=="1"){
			// estimate is the remaining lockout in seconds, formatted by StringTool.GetTimeString
			// for the message.
			MessageTool.MessageBox(string.Format("由于您在过去比赛中未准备，在{0}秒内不能匹配",StringTool.GetTimeString(estimate)),null,true);
		}


	}

	internal void SetUser (WolfPlayerDetail loginData)
	{
		// Any previous model is destroyed first so only one character sits under trans_3d.
		if(go_charactor!=null){
			GameObject.Destroy(go_charactor);
			go_charactor=null;
		}
		GameObject go;
		Vector3 origin_scale=Vector3.one;
		if(loginData.player_info.male){
			GameObject prefab=Resources.Load("Charactor/nanzhujue_l") as GameObject;
			go=GameObject.Instantiate(prefab);
			origin_scale=prefab.transform.localScale;
		}else{
			GameObject prefab=Resources.Load("Charactor/nvzhujue_l") as GameObject;
			go=GameObject.Instantiate(prefab);
			origin_scale=prefab.transform.localScale;
		}
		Transform trans=go.transform;
		trans.parent=trans_3d;
		trans.localPosition=Vector3.zero;
		trans.localRotation=Quaternion.identity;
		// Setting parent keeps world scale, so the prefab's own local scale is applied again
		// afterwards.
		trans.localScale=origin_scale;
		go_charactor=go;
	}

	internal void ShowMenu ()
	{
		Show();
		ClearMatch();
	}

	internal void ClearMatch ()
	{
		btn_match_enter.SetActive(true);
		btn_match_exit.SetActive(false);
		label_match_time.gameObject.SetActive(false);
	}

	internal void OnMatchPlayer (int player_number)
	{
		// Only stores the count; the label picks it up on the next OnUpdate while matching.
		curr_player=player_number;
	}
}
}
