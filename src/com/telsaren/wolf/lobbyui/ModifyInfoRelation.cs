/*
 * Runs the profile edit panel, whose nickname, title and friend-info sections each come from their
 * own sub-list of the panel link. An edit in a section switches its modify button on, and clicking
 * that button raises a Modify_* event with the edited value; the internal OnModifyTitle and
 * OnModifyFriend overloads switch the buttons off again. ShowModify loads a WolfPlayerDetail into
 * the controls and keeps it in detail_player, which the title and area callbacks and
 * GetFriendModify read. The title toggles are built once in the constructor, one per entry of
 * WolfTextInfo.title_list.
 */
using UnityEngine;
using com.brabenor.ui;
using com.brabenor.tool;
using com.priroria.relation;

namespace com.telsaren.wolf.lobbyui{
public class ModifyInfoRelation:RelationView {
	public enum Event{
		Modify_Friend,
		Modify_Title,
		Modify_NickName
	}
	GameObject btn_close;
	UIInput input_nickname;
	GameObject btn_modify_nickname;
	GameObject btn_modify_title;
	UIScrollView scroll_title;
	UIGrid grid_title;
	GameObject prefab_toggle;
	GameObject btn_modify_friend;
	PoplistRelation poplist_find;
	PoplistRelation poplist_role_1;
	PoplistRelation poplist_role_2;
	PoplistRelation poplist_area_1;
	PoplistRelation poplist_area_2;
	PoplistRelation poplist_time;
	UIInput input_desc;
	/// <summary>
	/// The saved profile being edited; changes are compared against it to decide whether they count
	/// as edits.
	/// </summary>
	WolfPlayerDetail detail_player;
	
	ToggleRelation[] toggles;
	public ModifyInfoRelation(RelationLink link):base(link){
		// Slot 3 of the top list is the close button; slots 0 to 2 are the section sub-lists.
		btn_close=link.GetLinkObject(3);
		RelationLink link_nickname=link.GetLinkList(0);
		RelationLink link_title=link.GetLinkList(1);
		RelationLink link_friend=link.GetLinkList(2);

		input_nickname=link_nickname.GetLinkComponent<UIInput>(0);
		btn_modify_nickname=link_nickname.GetLinkObject(1);

		btn_modify_title=link_title.GetLinkObject(0);
		scroll_title=link_title.GetLinkComponent<UIScrollView>(1);
		grid_title=link_title.GetLinkComponent<UIGrid>(2);
		prefab_toggle=link_title.GetLinkObject(3);

		btn_modify_friend=link_friend.GetLinkObject(0);

		poplist_find=new PoplistRelation(link_friend.GetLinkList(1));
		poplist_role_1=new PoplistRelation(link_friend.GetLinkList(2));
		poplist_role_2=new PoplistRelation(link_friend.GetLinkList(3));
		poplist_area_1=new PoplistRelation(link_friend.GetLinkList(4));
		poplist_area_2=new PoplistRelation(link_friend.GetLinkList(5));
		poplist_time=new PoplistRelation(link_friend.GetLinkList(6));
		input_desc=link_friend.GetLinkComponent<UIInput>(7);

		poplist_find.SetItems(WolfTextInfo.find_list);
		poplist_role_1.SetItems(WolfTextInfo.role_list);
		poplist_role_2.SetItems(WolfTextInfo.role_list);
		poplist_area_1.SetItems(WolfTextInfo.Area_List_1);
		// area_1 gets OnAreaPoplist instead of OnPopChange because changing it must reload the
		// sub-area list.
		poplist_area_1.SetDelegate(OnAreaPoplist);
		poplist_find.SetDelegate(OnPopChange);
		poplist_role_1.SetDelegate(OnPopChange);
		poplist_role_2.SetDelegate(OnPopChange);
		poplist_area_2.SetDelegate(OnPopChange);
		poplist_time.SetDelegate(OnPopChange);
		// The sub-area list starts with the entries for the first area; ShowModify replaces it.
		poplist_area_2.SetItems(WolfTextInfo.Area_List_2[0]);
		poplist_time.SetItems(WolfTextInfo.time_list);
		UITool.RegistClickFun(btn_close,OnClose);
		UITool.RegistClickFun(btn_modify_nickname,OnModifyName);
		UITool.RegistClickFun(btn_modify_title,OnModifyTitle);
		UITool.RegistClickFun(btn_modify_friend,OnModifyFriend);
		string[] list_title=WolfTextInfo.title_list;
			toggles=new ToggleRelation[list_title.Length];
			for (int i = 0; i < list_title.Length; i++) {
				GameObject go=GameObject.Instantiate(prefab_toggle);
				ToggleRelation toggle=new ToggleRelation(go.GetComponent<RelationLink>());
				toggle.SetLabel(i,list_title[i],1);
				toggle.RegistSelect(OnTitleSelect);
				grid_title.AddChild(go.transform,i==list_title.Length);
				go.transform.localScale=Vector3.one;
				toggles[i]=toggle;
			}
		UITool.ResetGrid(scroll_title,grid_title);
		// Any typing in the description switches the friend modify button on.
		EventDelegate.Add(input_desc.onChange,OnDescChange);
	}

	void OnDescChange ()
	{
		UITool.SetButtonState(btn_modify_friend,true);
	}

	void OnPopChange(int index){
		UITool.SetButtonState(btn_modify_friend,true);

	}
	/// <summary>
	/// The sub-area list is reloaded for the chosen area; it resets to its first entry unless the
	/// saved area is chosen again, which restores the saved sub-area.
	/// </summary>
	void OnAreaPoplist (int index)
	{
		string area1=WolfTextInfo.Area_List_1[index];
		// Picking an area other than the saved one counts as an edit; re-picking the saved area
		// only restores the sub-area and does not switch the button on by itself.
		if(area1!=detail_player.friend_info.area_1){
		string[] area_2=WolfTextInfo.Area_List_2[index];
		poplist_area_2.SetItems(area_2);
		// The first sub-area becomes the default for a newly picked area.
		poplist_area_2.SetSelect(area_2[0]);
			OnPopChange(index);
		}else{
		poplist_area_2.SetItems(WolfTextInfo.Area_List_2[index]);
		poplist_area_2.SetSelect(detail_player.friend_info.area_2);
		}
	}

	void OnModifyFriend(GameObject go){
		MakeFriendInfo friend_info=GetFriendModify();
		CallEvent(Event.Modify_Friend,friend_info);
	}
	

		/// <summary>
		/// The sub-area text needs both selections because its list depends on the area, and tags
		/// are copied from the saved info unchanged.
		/// </summary>
		public MakeFriendInfo GetFriendModify(){
			MakeFriendInfo friend_info=new MakeFriendInfo(
		WolfTextInfo.GetStringFind(poplist_find.GetSelect()),
		WolfTextInfo.GetStringRole(poplist_role_1.GetSelect()),
		WolfTextInfo.GetStringRole(poplist_role_2.GetSelect()),
		WolfTextInfo.GetStringArea1(poplist_area_1.GetSelect()),
		WolfTextInfo.GetStringArea2(poplist_area_1.GetSelect(),poplist_area_2.GetSelect()),
		WolfTextInfo.GetStringTime(poplist_time.GetSelect()),
		input_desc.value,
		detail_player.friend_info.tags);
		return friend_info;
	}

	void OnModifyTitle(GameObject go){
		CallEvent(Event.Modify_Title,GetTitleModify());
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	void OnModifyName(GameObject go){
		string new_nickname=input_nickname.value;
		// An empty nickname shows a hint and raises no event.
		if(string.IsNullOrEmpty(new_nickname)){
			MessageTool.Hint("请输入新的昵称");
			return;
		}
		// item_server_id goes out with the name; ShowModify resets it to empty and SetItemServerID
		// sets it.
		CallEvent(Event.Modify_NickName,new_nickname,item_server_id);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}

	void OnTitleSelect(int index){
		// The button is on only for a real selection that differs from the current title; an index
		// below zero switches it off.
		if(index>=0&&index!=detail_player.playertitle){
		UITool.SetButtonState(btn_modify_title,true);
		}else{
		UITool.SetButtonState(btn_modify_title,false);
		}
	}

	void OnClose(GameObject go){
		Hide();
	}

	public override void OnEnable(){
		base.OnEnable();
		UITool.ResetGrid(scroll_title,grid_title);
		// The nickname input is cleared on each enable, so an unsent name is not kept.
		input_nickname.value=string.Empty;
	}

	internal void ShowModify (WolfPlayerDetail detail_player)
	{
		Show();
		item_server_id=string.Empty;
		this.detail_player=detail_player;
		for (int i = 0; i < toggles.Length; i++) {
			// Only the toggle matching the saved title is selected; a title outside the list range
			// leaves them all cleared.
			toggles[i].SetSelected(detail_player.playertitle==i);
		}
		MakeFriendInfo friend_info=detail_player.friend_info;
		poplist_time.SetSelect(friend_info.time);
		poplist_area_1.SetSelect(friend_info.area_1);
		// The sub-area list is loaded for the saved area before the saved sub-area is selected, so
		// that selection is made in the matching list.
		poplist_area_2.SetItems(WolfTextInfo.Area_List_2[WolfTextInfo.GetIndexArea1(friend_info.area_1)]);
		poplist_area_2.SetSelect(friend_info.area_2);
		poplist_find.SetSelect(friend_info.find);
		poplist_role_1.SetSelect(friend_info.role_1);
		poplist_role_2.SetSelect(friend_info.role_2);
		input_desc.value=friend_info.desc;
		// Both buttons start off after loading, so only later edits switch them on.
		UITool.SetButtonState(btn_modify_title,false);
		UITool.SetButtonState(btn_modify_friend,false);
	}

	internal string GetNickModify ()
	{
		return input_nickname.value;
	}

	internal int GetTitleModify ()
	{
		for (int i = 0; i < toggles.Length; i++) {
			if(toggles[i].IsSelected()){
				return i;
			}
		}
		// -1 when no title toggle is selected.
		return -1;
	}

	internal void OnModifyTitle ()
	{
		UITool.SetButtonState(btn_modify_title,false);
	}

	internal void OnModifyFriend ()
	{
		UITool.SetButtonState(btn_modify_friend,false);
	}

	string item_server_id;
	internal void SetItemServerID (string server_id)
	{
		item_server_id=server_id;
	}
}
}
