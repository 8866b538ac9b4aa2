/*
 * Holds the store items for three categories, built from lists of encoded item strings. It also
 * keeps a placeholder item for each category, which GetItem returns when no item matches the ID.
 * UpdatePropItemNum changes the owned count of prop items in place.
 */
using System.Collections;
using System.Collections.Generic;

public class StoreInfo
{
    public enum StoreType
    {
        Diamond,
        Prop,
        Clothing,
    }

    private StoreItem[] diamond_items;
    private StoreItem[] prop_items;
    private StoreItem[] clothing_items;
    private StoreItem diamond_info_default;
    private StoreItem prop_info_default;
    private StoreItem clothing_info_default;

    public StoreInfo (IList diamond, IList prop, IList clothing)
    {
        SetInfo (diamond, StoreType.Diamond);
        SetInfo (prop, StoreType.Prop);
        SetInfo (clothing, StoreType.Clothing);
    }

    public void SetInfo (IList list, StoreType category)
    {
        // A null or empty list leaves that category's array as it was, which after construction is
        // null. Entries that are not strings or are empty are skipped.
        if (list != null && list.Count > 0)
        {
            List<StoreItem> items = new List<StoreItem> ();
            for (int i = 0; i < list.Count; i ++)
            {
                string content = list[i] as string;
                if (string.IsNullOrEmpty(content))
                {
                    continue;
                }
                items.Add (new StoreItem (content, category));
            }
            switch (category)
            {
            case StoreType.Diamond: diamond_items = items.ToArray (); break;
            case StoreType.Prop: prop_items = items.ToArray (); break;
            case StoreType.Clothing: clothing_items = items.ToArray (); break;
            }
        }
        // The placeholder is rebuilt on every call, including when the list was empty, so GetItem
        // has a fallback for every category once the constructor has run.
        SetDefaultInfo (category);
    }

    void SetDefaultInfo (StoreType category)
    {
        switch (category)
        {
        case StoreType.Diamond: 
            diamond_info_default = new StoreItem ("null^未知^未知^^0^0^0^0^0", StoreType.Diamond);
            break;
        case StoreType.Prop: 
            prop_info_default = new StoreItem ("null^未知^0^未知^0^0^^0^0", StoreType.Prop);
            break;
        case StoreType.Clothing: 
            clothing_info_default = new StoreItem ("null^未知^未知^^0^0^0^0^0", StoreType.Clothing);
            break;
        }
    }

    public StoreItem[] GetStoreItems (StoreType category)
    {
        switch (category)
        {
        case StoreType.Diamond: return diamond_items;
        case StoreType.Prop: return prop_items;
        case StoreType.Clothing: return clothing_items;
        }
        // Reached only for a value outside the three enum members. An empty category also returns
        // null, from its unset array.
        return null;
    }

    public StoreItem GetItem (StoreType category, string item_id)
    {
        // Any category other than Prop or Clothing searches the diamond items.
        StoreItem[] items = diamond_items;
        StoreItem info_default = diamond_info_default;
        if (category == StoreType.Prop)
        {
            items = prop_items;
            info_default = prop_info_default;
        }
        else if (category == StoreType.Clothing)
        {
            items = clothing_items;
            info_default = clothing_info_default;
        }
        if (items != null)
        {
            for (int i = 0; i < items.Length; i ++)
            {
                // A linear search by item_id. The first match is returned, and if nothing matches
                // the category placeholder is returned instead of null.
                if (items[i].item_id == item_id)
                {
                    return items[i];
                }
            }
        }
        return info_default;
    }

    /// <summary>
    /// 更新道具信息。
    /// </summary>
    /// <param name="item_id">Item identifier.</param>
    /// <param name="num">Number.</param>
    public void UpdatePropItemNum (string item_id, int num)
    {
        StoreItem item = GetItem (StoreType.Prop, item_id);
        if (prop_items != null)
        {
            // Every prop item whose item_id matches gets the new count, not only the first one,
            // and an ID that matches nothing changes nothing.
            for (int i = 0; i < prop_items.Length; i ++)
            {
                if (prop_items[i].item_id == item_id)
                {
                    prop_items[i].have_num = num;
                }
            }
        }
    }
}
