/*
 * Shows "版本号:" followed by the display version read from DataManager, and wraps the popup list in
 * a PoplistSelection; no click handlers or events are registered.
 */
using MiniJSON;
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

public class AccountMainRelation : RelationView 
{
    UILabel label_version;
    private PoplistSelection pop_filter;

    public AccountMainRelation(RelationLink list) : base(list)
    {
        label_version = list.GetLinkComponent<UILabel>(0);
        pop_filter = new PoplistSelection(list.GetLinkComponent<UIPopupList>(1));
        label_version.SetText(string.Format("版本号:{0}", DataManager.Get<string>("display_version")));
    }
}
