/*
 * Runs the buy-quantity dialog for a store item. ShowPlayItemBox fills it from a StoreItem and
 * resets the quantity to 1, the plus and minus buttons change curr_pay_num, and confirming hides
 * the box and raises Pay with the item and quantity. Close and cancel only hide it.
 */
using UnityEngine;
using com.brabenor.ui;
using com.priroria.relation;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui{
public class PayItemBoxRelation :RelationView{
	public enum Event{
		Pay,
	}
	GameObject btn_close;
	GameObject btn_sure;
	GameObject btn_canel;
	GameObject btn_add;
	GameObject btn_minus;
	UISprite sprite_icon;
	UILabel label_name;
	UILabel label_pay_num;
	UILabel label_diamond;
	UILabel label_have_num;
	StoreItem item;
	public PayItemBoxRelation(RelationLink list):base(list){
		btn_close=list.GetLinkObject(0);
		btn_sure=list.GetLinkObject(1);
		btn_canel=list.GetLinkObject(2);
		btn_add=list.GetLinkObject(3);
		btn_minus=list.GetLinkObject(4);
		sprite_icon=list.GetLinkComponent<UISprite>(5);
		label_name=list.GetLinkComponent<UILabel>(6);
		label_pay_num=list.GetLinkComponent<UILabel>(7);
		label_diamond=list.GetLinkComponent<UILabel>(8);
		label_have_num=list.GetLinkComponent<UILabel>(9);
		UITool.RegistClickFun(btn_close,OnCloseClick);
		UITool.RegistClickFun(btn_canel,OnCloseClick);
		UITool.RegistClickFun(btn_sure,OnSureClick);
		UITool.RegistClickFun(btn_add,OnAddClick);
		UITool.RegistClickFun(btn_minus,OnMinusClick);
		// The quantity starts at 1 even before any item is shown.
		SetLabelPlayNum(1);

	}

	void OnCloseClick(GameObject go){
		Hide();
	}
	void OnSureClick(GameObject go){
		// The box hides before Pay is raised, and the click sound plays last.
		Hide();
		//购买
		CallEvent(Event.Pay,item,curr_pay_num);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
	}
	void OnAddClick(GameObject go){
		// No upper limit is applied to the quantity.
		curr_pay_num++;
		SetLabelPlayNum(curr_pay_num);
	}
	void OnMinusClick(GameObject go){
		// Minus at 1 goes to 0, which SetLabelPlayNum raises back to 1.
		curr_pay_num--;
		SetLabelPlayNum(curr_pay_num);
	}

	public void ShowPlayItemBox(StoreItem item){
		Show();
		this.item=item;
		SetLabelPlayNum(1);
		// The icon sprite name is built from the item id: id 12 gives Item_Icon_12.
		AtlasDictionary.SetSprite(sprite_icon,"Item_Icon_"+item.item_id);
		UITool.SetText(label_name,item.name);
		UITool.SetText(label_diamond,item.price.ToString());
		UITool.SetText(label_have_num,string.Format("当前已有道具：{0}",item.have_num));
	}
	void SetLabelPlayNum(int num){
		curr_pay_num=num;
		// The quantity never stays below 1: 0 or any negative value becomes 1.
		if(curr_pay_num<=0){curr_pay_num=1;}
		UITool.SetText(label_pay_num,curr_pay_num.ToString());
	}

	int curr_pay_num;
	internal int GetLastPayNum ()
	{
		// Returns the quantity as last clamped by SetLabelPlayNum.
		return curr_pay_num;
	}
}
}
