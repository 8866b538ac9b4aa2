/*
 * Binds a user info panel's avatar, name, money and id widgets from link slots 0 to 3, and
 * provides a setter for each.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;

public class UserInfoRelation : RelationView
{

	private UITexture tex_icon;
	private UILabel label_name;
	private UILabel label_money;
	private UILabel label_id;
	private GameObject btn;
	

	public UserInfoRelation(RelationLink link):base(link)
	{
		this.tex_icon = link.GetLinkComponent<UITexture>(0);
		// Link slot 0 supplies both the avatar texture and the button object.
		this.btn = link.GetLinkObject(0);
		this.label_name = link.GetLinkComponent<UILabel> (1);
		this.label_money = link.GetLinkComponent<UILabel> (2);
		this.label_id = link.GetLinkComponent<UILabel> (3);
	}

	public void SetAvatar(string icon)
	{
		WolfResTool.SetTexture(tex_icon, icon);
	}
	
	public void SetTexture(Texture texture)
	{
		if (tex_icon)
		{
			this.tex_icon.mainTexture = texture;
		}

	}
	/// <summary>
	/// When max_length is above 0, a longer name keeps max_length-2 characters plus "...", so a
	/// 10-character name with max 6 shows 4 characters and "...".
	/// </summary>
	public void SetName(string name, int max_length = -1)
	{
		if (label_name != null) 
		{
			if(max_length>0 && name.Length>max_length)
			{
				name = name.Substring(0,max_length-2)+"...";
			}
			UITool.SetText (label_name, name);
		}
	}
	
	public void SetID(string id)
	{
		UITool.SetText (label_id, id);
	}
	
	public void SetMoney(int money)
	{
		UITool.SetText (label_money, string.Format ("{0}", money));

	}
}
