/*
 * Parses caret-separated item definitions and bag entries from server lists, and keeps the
 * player's bag grouped by category. BackpackInfo builds an ItemInfo catalogue and returns a fixed
 * placeholder for unknown ids. Backpack fills per-category BagItem lists through ParseItems,
 * merges incoming items in UpdateItem, and drops used-up entries in UpdateBag or Consume. Each
 * BagItem turns its begin and end times into date-only validity text when it is built.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.brabenor.tool;

public class ItemInfo
{
	public string item_id;
	public string name;
	public string description;
	public int price;
	public int rmb;
	public int icon;
	public string remark;
	public Backpack.Category category;
	public int have_num;
	public int flag;
	public int type;
	/// <summary>
	/// Fields are read in the order item_id, name, category, description, icon, price, remark, flag
	/// and an optional type. Fewer than eight fields makes the array access throw, and a
	/// non-numeric number field makes int.Parse throw.
	/// </summary>
	public ItemInfo(string str)
	{
		string[] array = str.Split('^');
		int index = 0;
		item_id = array[index++];
		name = array[index++];
		category = (Backpack.Category)(int.Parse(array[index++]));
		description = array[index++];
		icon = int.Parse(array[index++]);
		price = int.Parse(array[index++]);
		remark = array[index++].Trim();
	
		// The literal text "null" in the remark field means there is no remark.
		if (remark.Equals("null"))
		{
			remark = string.Empty;
		}
		flag = int.Parse(array[index++]);
		// type is read only when a ninth field exists; otherwise it stays 0.
		if(array.Length>index)
			type = int.Parse(array[index++]);
	}

	internal bool IsUseable ()
	{
		return item_id == BackpackInfo.GMK || item_id == BackpackInfo.SBJYK2 || item_id == BackpackInfo.SBJYK7;
	}
}
public class BackpackInfo
{
	public const string GMK = "gmk";                      //卡面
	public const string SBJYK2 = "sbjyk2";                     //喜报（开通vip）
	public const string SBJYK7 = "sbjyk7";                     //喜报（赞助会员）
	public static string[] gifts_id = { "bbt", "cake", "egg", "ring", "kiss", "chocolate", "rose", "flowers" };
	/// <summary>
	/// gift must index gifts_id (0 to 7), or the array access throws.
	/// </summary>
	public static string GetGiftID(int gift)
	{
		return gifts_id[gift];
	}
	/// <summary>
	/// Returns the position in gifts_id, so "ring" gives 3; any id not listed gives -1.
	/// </summary>
	public static int GetGiftIndex(string item)
	{
		for (int i = 0; i < gifts_id.Length; i++ )
		{
			if (item == gifts_id[i])
			{
				return i;
			}
		}
		return -1;
	}




	private ItemInfo[] infos;
	private ItemInfo info_default;
	/// <summary>
	/// Empty and non-string entries are skipped. With a null or empty list, infos stays null and
	/// every lookup falls back to the placeholder.
	/// </summary>
	public BackpackInfo(IList list)
	{
		if (list != null && list.Count>0)
		{
			List<ItemInfo> ls = new List<ItemInfo>();
			for(int i=0;i<list.Count;i++)
			{
				string data = list[i] as string;
				if(string.IsNullOrEmpty(data))
					continue;
				ls.Add(new ItemInfo(data));
			}
			infos = ls.ToArray();
		}
		// The placeholder goes through the same parser, so its item_id is the text "null", its
		// remark is empty and its numbers are 0.
		info_default = new ItemInfo("null^未知^0^未知^0^0^^0^0");
	}
	/// <summary>
	/// Does a linear search and returns the first match. It returns info_default instead of null,
	/// so callers can always read fields.
	/// </summary>
	internal ItemInfo GetItem(string item_id)
	{
		if (infos != null)
		{
			for (int i = 0; i < infos.Length; i++)
			{
				if (infos[i].item_id == item_id)
				{
					return infos[i];
				}
			}
		}
		return info_default;
	}
}
public class Backpack
{
	public enum Category
	{
		Prop,
		Gift,
	}
	private Dictionary<Category, List<BagItem>> dic_backpack;
	public Backpack()
	{
		this.dic_backpack = new Dictionary<Category, List<BagItem>>();
	}

	/// <summary>
	/// A missing or empty "list" leaves the category as it was. Otherwise the category's whole list
	/// is replaced by the newly parsed items.
	/// </summary>
	internal void ParseItems (IDictionary dic,Category category)
	{
		List<object> bag = dic["list"] as List<object>;
		if (bag!=null && bag.Count>0)
		{
			List<BagItem> ls = new List<BagItem>();
			for(int i=0;i<bag.Count;i++)
			{
				string data = bag[i] as string;
				if(string.IsNullOrEmpty(data))
				{
					continue;
				}
				ls.Add(new BagItem(data));
			}
			if (dic_backpack.ContainsKey(category))
			{
				dic_backpack[category]=ls;
			}else
			{
				dic_backpack.Add(category,ls);
			}
		}
	}

	/// <summary>
	/// Returns the stored list itself, so changes made to it alter the bag. Returns null if the
	/// category was never filled.
	/// </summary>
	public List<BagItem> GetItems(Category category)
	{
		if (dic_backpack.ContainsKey(category))
		{
			return dic_backpack[category];
		}
		return null;
	}
	public BagItem GetItem(Category category, string server_id)
	{
		List<BagItem> ls = GetItems(category);
		if (ls != null)
		{
			for (int i = 0; i < ls.Count; i++)
			{
				if (ls[i].server_id==server_id)
				{
					return ls[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Searches Prop before Gift.
	/// </summary>
	public BagItem GetItem(string server_id)
	{
		BagItem item = GetItem(Category.Prop, server_id);
		if (item == null)
			item = GetItem(Category.Gift, server_id);
		return item;
	}
	/// <summary>
	/// A matching server_id in the item's category adds to that entry's number, so 2 plus an
	/// incoming 3 gives 5, and the existing entry is returned. A null server_id never matches.
	/// Appending builds a new list, so lists taken earlier from GetItems do not see the new item.
	/// </summary>
	public BagItem UpdateItem(BagItem item_info)
	{
		if (item_info != null)
		{
			List<BagItem> ls = GetItems(item_info.category);
			List<BagItem> ns = new List<BagItem>();
			if (ls != null)
			{
				for (int i = 0; i < ls.Count; i++)
				{
					if (item_info.server_id != null && item_info.server_id.Equals(ls[i].server_id))
					{
						ls[i].number += item_info.number;
						return ls[i];
					}
					ns.Add(ls[i]);
				}
				ns.Add(item_info);
				dic_backpack[item_info.category] = ns;
			}else
			{
				
				ns.Add(item_info);
				dic_backpack.Add(item_info.category, ns);
			}
		}
		return item_info;
	}

	/// <summary>
	/// Swaps in a new list holding only items with a number above 0; lists taken earlier still hold
	/// the dropped ones.
	/// </summary>
	public void UpdateBag(Category category)
	{
		if (dic_backpack.ContainsKey(category))
		{
			List<BagItem> ls = GetItems(category);
			if (ls != null)
			{

				List<BagItem> remove = new List<BagItem>();
				for (int i = 0; i < ls.Count; i++)
				{
					if (ls[i].number > 0)
					{
						remove.Add(ls[i]);
					}
				}
				dic_backpack[category] = remove;
			}
		}
	}

	/// <summary>
	/// Sums every stack with this item_id, so stacks of 2 and 3 give 5; an unfilled category gives
	/// 0.
	/// </summary>
	public int GetItemTotalNumber(Category category, string item_id)
	{
		List<BagItem> ls = GetItems(category);
		int number = 0;
		if(ls!=null)
		{
			for(int i=0;i<ls.Count;i++)
			{
				if(ls[i].item_id == item_id)
				{
					number +=ls[i].number;
				}
			}
		}
		return number;
	}

	/// <summary>
	/// The item leaves its list only when its number reaches exactly 0.
	/// </summary>
	internal void Consume(BagItem item)
	{
		item.number--;
		if (item.number == 0)
		{
			List<BagItem> ls = GetItems(item.category);
			ls.Remove(item);
		}
	}
}
public class BagItem
{
	public string item_id;
	public string server_id;
	public Backpack.Category category;
	public int number;
	public string begin_time;
	public string end_time;
	public int type;
	public string use_time_desc;
	/// <summary>
	/// Fields 0 to 2 (item_id, category, type) are required. number, begin_time, end_time and
	/// server_id are optional at positions 3 to 6 and stay 0 or null when absent.
	/// </summary>
	public BagItem(string str)
	{
		string[] array = str.Split('^');
		this.item_id = array[0];
		this.category = (Backpack.Category)(int.Parse(array[1]));
		this.type = int.Parse(array[2]);
		if (array.Length>3)
		{
			number = int.Parse(array[3]);


		}
		if (array.Length>4)
		{
			this.begin_time = array[4];

		}
		if (array.Length>5)
		{
			this.end_time = array[5];

		}
		if (array.Length > 6)
		{
			this.server_id = array[6];
		}
		SetUseTimeDesc(begin_time, end_time);
	}


	/// <summary>
	/// An end date with a begin date gives, for example, "2012/12/13-2013/01/01\n之间使用". An end date
	/// alone gives "…\n之前使用". No end date means permanent, whatever the begin date is.
	/// </summary>
	private void SetUseTimeDesc(string begin, string end)
	{
		string begin_time = GetTimeDesc(begin);
		string end_time = GetTimeDesc(end);
		if (!string.IsNullOrEmpty(end_time))
		{
			if (!string.IsNullOrEmpty(begin_time))
			{
				use_time_desc = begin_time + "-" + end_time + "\n之间使用";
			}
			else
			{
				use_time_desc = end_time + "\n之前使用";
			}
		}else
		{
			use_time_desc = "永久有效";
		}
	}




	/// <summary>
	/// 输入时间格式 例如:   2012-12-13  11:25:36
	///  	进行转换   只处理时间 日期部分
	/// </summary>
	private string GetTimeDesc(string time)
	{
		try
		{
			// Keeps only the part before the first space and turns dashes into slashes, so
			// "2012-12-13 11:25:36" becomes "2012/12/13".
			if (!time.IsNullOrEmpty())
			{
				string[] ss = time.Split(' ');
				ss[0] = ss[0].Replace('-', '/');
				return ss[0];
			}
		}
		catch (System.Exception)
		{
			TestTool.Log("BagItem.class GetTimeDesc() 时间格式不对");
		}
		return string.Empty;
	}
}
