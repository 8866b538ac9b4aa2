/*
 * One row of the bag list: shows an item's name, icon, count and use-time text, and reports clicks
 * to its owner through the OnSelectItem callback given in SetItem.
 */
namespace com.telsaren.wolf.lobbyui
{
    using com.brabenor.ui;
    using com.brabenor.tool;
    using com.priroria.relation;
    using UnityEngine;

    public class BagItemRelation : RelationView
    {
        public delegate void OnSelectItem(BagItem item);

        OnSelectItem on_select;
        BagItem item;

        GameObject btn_select;
        UILabel label_name;
        UISprite sprite_icon;
        UILabel label_description;
        UILabel label_number;
        UILabel label_time;
        UILabel label_end_time;

        public BagItemRelation(RelationLink list)
            : base(list)
        {
            btn_select = list.GetLinkObject(0);
            label_name = list.GetLinkComponent<UILabel>(1);
            sprite_icon = list.GetLinkComponent<UISprite>(2);
            label_description = list.GetLinkComponent<UILabel>(3);
            label_number = list.GetLinkComponent<UILabel>(4);
            label_time = list.GetLinkComponent<UILabel>(5);

            UITool.RegistClickFun(btn_select, OnSelectClick);
        }

        public void OnSelectClick(GameObject go)
        {
            // Calls the callback stored by SetItem, so SetItem has to run before the row can be
            // clicked.
            on_select(item);
        }

        internal void SetItem(BagItem item, Backpack.Category category, OnSelectItem on_select)
        {
            this.item = item;
            this.on_select = on_select;
            BackpackInfo info = DataManager.Get<BackpackInfo>("backpack_info");

            // Display data comes from the shared backpack_info by item_id; the count shows as "x"
            // plus the number, e.g. 3 gives "x3".
            ItemInfo iinfo = info.GetItem(item.item_id);

            UITool.SetText(label_name, iinfo.name);
            UITool.SetText(label_number, string.Format("x{0}", item.number));
            UITool.SetText(label_time, item.use_time_desc);

            // Icon sprite names are "Item_Icon_" followed by the item id.
            AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + iinfo.item_id);
        }
    }

}
