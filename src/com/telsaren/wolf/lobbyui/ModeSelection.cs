/*
 * Groups a set of toggles under one index and reports their state as a bitmask. Every toggle's
 * select callback is forwarded to select_fun together with this group's index, and GetSelectFlag
 * and SetSelect convert between toggle states and a mask where bit i stands for toggle i.
 */
using UnityEngine;

namespace com.telsaren.wolf.lobbyui{
public class ModeSelection {
	public delegate void OnModeSelect(int index,int toggle);
	ToggleRelation[] toggles;
	int index;
	OnModeSelect select_fun;
	public ModeSelection(int index,ToggleRelation[]toggles,OnModeSelect select_fun){
		this.index=index;
		for (int i = 0; i < toggles.Length; i++) {
			toggles[i].RegistSelect(OnToggleSelect);
		}
		this.toggles=toggles;
		this.select_fun=select_fun;
	}

	public void OnToggleSelect(int toggle){
		select_fun(index,toggle);
	}

	public int GetSelectFlag()
	{
		int flag=0;
		for (int i = 0; i < toggles.Length; i++) {
			if(toggles[i].IsSelected()){
				// Toggles 0 and 2 selected give 1|4 = 5.
				flag|=1<<i;
			}
		}
		return flag;
	}

	internal void SetSelect (int p)
	{
		for (int i = 0; i < toggles.Length; i++) {
			// SetSelect(5) selects toggles 0 and 2 and clears all others.
			toggles[i].SetSelected(((p&(1<<i))!=0));
		}
	}

	internal ToggleRelation GetToggle (int p)
	{
		return toggles[p];
	}
}
}
