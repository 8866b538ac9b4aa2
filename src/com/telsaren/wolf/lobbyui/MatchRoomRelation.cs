/*
 * Drives the match-room panel: it binds widgets from fixed RelationLink slots, turns the four
 * button clicks into Event values raised through CallEvent, and fills the room from a
 * MatchPrepare. ShowMatchPrepare clears the previous room and lays out the buttons for the
 * viewer's Type. It then creates a role-count badge for each role with a nonzero count and a row
 * for each player, and starts a countdown that OnUpdate runs down each frame. list_identifys and
 * list_players keep the created objects so Clear can destroy them and SetReady can mark a player's
 * row.
 */
using UnityEngine;
using com.brabenor.ui;
using com.priroria.relation;

namespace com.telsaren.wolf.lobbyui{
public class MatchRoomRelation:RelationView {

	UIGrid grid_identify;
	RelationLink prefab_identify;
	UIGrid table_player;
	RelationLink prefab_player;
	Transform pos_l;
	Transform pos_r;
	GameObject btn_start;
	GameObject btn_invite;
	GameObject btn_exit;
	GameObject btn_ready;

	UILabel label_time;
	UISprite sprite_time;

	/// <summary>
	/// Indexed by role number; slots for roles with a zero count stay null.
	/// </summary>
	RelationLink[] list_identifys;
	/// <summary>
	/// Indexed like match_info.players, so SetReady's index is a position in that array.
	/// </summary>
	RelationLink[] list_players;
	
	public enum Event{
		Start,
		Exit,
		Invite,
		Ready
	}

	public enum Type{
		Match,
		Creater,
		Joiner,
	}

	/// <summary>
	/// Each widget comes from a fixed slot of the link list, so these numbers must match how the
	/// panel's RelationLink is set up.
	/// </summary>
	public MatchRoomRelation(RelationLink list):base(list){
		grid_identify=list.GetLinkComponent<UIGrid>(0);
		prefab_identify=list.GetLinkList(1);
		table_player=list.GetLinkComponent<UIGrid>(2);
		prefab_player=list.GetLinkList(3);

		pos_l=list.GetLinkComponent<Transform>(4);
		pos_r=list.GetLinkComponent<Transform>(5);
		btn_start=list.GetLinkObject(6);
		btn_invite=list.GetLinkObject(7);
		btn_exit=list.GetLinkObject(8);
		btn_ready=list.GetLinkObject(9);

		label_time=list.GetLinkComponent<UILabel>(10);
		sprite_time=list.GetLinkComponent<UISprite>(11);

		UITool.RegistClickFun(btn_start, OnStartClick);
		UITool.RegistClickFun(btn_invite, OnInviteClick);
		UITool.RegistClickFun(btn_ready, OnReadyClick);
		UITool.RegistClickFun(btn_exit, OnExitClick);

	}

	public override void OnEnable(){
		base.OnEnable();
		// btn_ready is registered with the debug robot-touch list while the panel is enabled and
		// removed again in OnDisable.
		DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd,btn_ready,0);
	}

	public override void OnDestroy(){
		base.OnDestroy();
	}

	public override void OnDisable(){
		base.OnDisable();
		DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove,btn_ready,0);
	}

	void OnExitClick(GameObject go){
		CallEvent(Event.Exit);
	}

	void OnReadyClick(GameObject go){
		CallEvent(Event.Ready);

	}

	void OnInviteClick(GameObject go){
		CallEvent(Event.Invite);
	}

	void OnStartClick(GameObject go){
		CallEvent(Event.Start);
	}

	internal void ShowMatchPrepare (MatchPrepare match_info, Type type)
	{
		// Clear runs first so objects from a previous room are destroyed before the arrays are
		// replaced.
		Clear();
		Show();
		SetButtons(type);
		// The ready button is switched back on here because SetReady turns it off once the local
		// player is ready.
		UITool.SetButtonState(btn_ready,true);
		int[] roles=match_info.mode.roles;
		list_identifys=new RelationLink[roles.Length];
		for (int i = 0; i < roles.Length; i++) {
			// The array position doubles as the role, so roles[i] must follow WolfPlayer.Role's
			// order.
			WolfPlayer.Role role=(WolfPlayer.Role)i;
			int num=roles[i];
			if(num>0){
				RelationLink link =GameObject.Instantiate(prefab_identify);
				link.transform.parent=grid_identify.transform;
				link.transform.localPosition=Vector3.zero;
				link.transform.localScale=Vector3.one;

				UISprite sprite=link.GetLinkComponent<UISprite>(0);
				UILabel number=link.GetLinkComponent<UILabel >(1);
				AtlasDictionary.SetSprite(sprite,WolfResTool.GetSpriteIdentify(role));
				UITool.SetText(number,"x"+num.ToString());
				list_identifys[i]=link;
			}

		}

		WolfPlayerInfo[] players=match_info.players;
		list_players=new RelationLink[players.Length];
		for (int i = 0; i < players.Length; i++) {
			RelationLink link=GameObject.Instantiate(prefab_player);
			// The second argument is true only for the last player.
			table_player.AddChild(link.transform,i==players.Length-1);
			link.transform.localPosition=Vector3.zero;
			link.transform.localScale=Vector3.one;

			UITexture head=link.GetLinkComponent<UITexture>(0);
			UILabel names=link.GetLinkComponent<UILabel>(1);
			UISprite sprite_player_ready=link.GetLinkComponent<UISprite>(2);
			UISprite sprite_ready=link.GetLinkComponent<UISprite>(3);
			WolfResTool.SetTexture(head,players[i].head);
			UITool.SetText(names,players[i].nickname);
			sprite_player_ready.gameObject.SetActive(false);
			sprite_ready.gameObject.SetActive(false);
			list_players[i]=link;
		}
		UITool.ResetGrid(null,grid_identify);
		UITool.ResetGrid(null,table_player);
		// The countdown starts full: clock equals duration, so the fill starts at 1 and OnUpdate
		// lowers it toward 0.
		sprite_time.fillAmount=1;
		UITool.SetText(label_time,match_info.time.ToString("f0"));
		duration=match_info.time;
		clock=duration;
	}


	void SetButtons (Type type)
	{
		GameObject[] btns=null;
		switch (type) {
		case Type.Creater:
			btns=new GameObject[3]{btn_start,btn_exit,btn_invite};
			btn_ready.SetActive(false);
			break;
		case Type.Joiner:
			btns=new GameObject[3]{btn_ready,btn_exit,btn_invite};
			btn_start.SetActive(false);
			break;
		case Type.Match:
			btns=new GameObject[1]{btn_ready};
			btn_start.SetActive(false);
			btn_invite.SetActive(false);
			btn_exit.SetActive(false);
			break;
		default:
			break;
		}
		float interval=200;
		// Buttons take their vertical position from pos_l's local y.
		float x=pos_l.localPosition.y;
		// Buttons are centred on x=0 at 200-unit spacing: three buttons land at -200, 0 and 200,
		// and one button lands at 0.
		float start_x=-(interval*(btns.Length-1))*0.5f;
		for (int i = 0; i < btns.Length; i++) {
			btns[i].SetActive(true);
			btns[i].transform.localPosition=new Vector3(start_x+interval*i,x,0);
		}
	}
	float clock;
	float duration;
	public override void OnUpdate(){
		base.OnUpdate();
		// The countdown runs until clock drops below zero; after that the label and fill stop
		// changing.
		if(clock>=0){
			clock -= Time.deltaTime;
			// Adding 0.5 before the f0 format shows the clock roughly rounded up: 9.4 and 9.6 both
			// show 10, and 8.9 shows 9.
			float times=clock+0.5f;
			sprite_time.fillAmount=clock/duration;
			UITool.SetText(label_time,times.ToString("f0"));
		}
	}

	/// <summary>
	/// Uses DestroyImmediate, so the old objects are gone before ShowMatchPrepare adds and lays out
	/// new ones in the same call.
	/// </summary>
	void Clear(){
		if( list_identifys!=null){
			for (int i = 0; i < list_identifys.Length; i++) {
				if(list_identifys[i]!=null){
					GameObject.DestroyImmediate(list_identifys[i].gameObject);
				}
				
			}
		}
		
		if( list_players!=null){
			for (int i = 0; i < list_players.Length; i++) {
				if(list_players[i]!=null){
					GameObject.DestroyImmediate(list_players[i].gameObject);
				}
				
			}
		}

		// Nulling the arrays makes a second Clear call do nothing.
		list_identifys=null;
		list_players=null;
	}

	internal void SetReady (int index, bool self)
	{
		// Slot 3 of a player row is the ready mark that ShowMatchPrepare hid; index must lie
		// within list_players.
		UISprite sprite_ready=	list_players[index].GetLinkComponent<UISprite>(3);
		sprite_ready.gameObject.SetActive(true);
		// Only the local player's own ready turns the ready button's state off.
		if(self){
			UITool.SetButtonState(btn_ready,false);
		}
	}
}
}
