/*
 * Fills one store item card from a StoreItem and reports a buy click. SetItem keeps the item and
 * callback, sets the title and optional remark badge, then branches on store type. Diamond cards
 * hide the price and show the rmb amount; other cards show the price and an optional description.
 * The owning store reads GetSpriteBGHeight to size grid cells.
 */
using com.lorrerel.web;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.lobbyui
{
    public class StorePayItemRelation : RelationView
    {
        /// <summary>
        /// Receives the card's current item when its buy button is clicked.
        /// </summary>
        public delegate void OnPayItem(StoreItem item);
        public enum ItemType { Prop, Diamond, Clothing }

        GameObject btn_buy;
        UILabel label_price;
        UILabel label_title;
        UILabel label_remark;
        UILabel label_description;
        UISprite sprite_remark_bg;
        UISprite sprite_icon;
        UISprite sprite_bg;

        OnPayItem on_buy;

        StoreItem item;

        /// <summary>
        /// Link slots 0-7: buy button, title, icon, remark, remark background, price, description,
        /// background.
        /// </summary>
        public StorePayItemRelation(RelationLink list)
            : base(list)
        {
            btn_buy = list.GetLinkObject(0);
            label_title = list.GetLinkComponent<UILabel>(1);
            sprite_icon = list.GetLinkComponent<UISprite>(2);
            label_remark = list.GetLinkComponent<UILabel>(3);
            sprite_remark_bg = list.GetLinkComponent<UISprite>(4);
            label_price = list.GetLinkComponent<UILabel>(5);
            label_description = list.GetLinkComponent<UILabel>(6);
            sprite_bg = list.GetLinkComponent<UISprite>(7);

            UITool.RegistClickFun(btn_buy, OnBuyClick);
        }

        public void OnBuyClick(GameObject go)
        {
            // SetItem must have run first; until then on_buy is null.
            on_buy(item);
        }

        internal void SetItem(StoreItem item, OnPayItem on_buy)
        {
            this.item = item;
            this.on_buy = on_buy;
            UITool.SetText(label_title, item.name);
            if (string.IsNullOrEmpty(item.remark))
            {
                label_remark.gameObject.SetActive(false);
            }
            else
            {
                label_remark.gameObject.SetActive(true);
                // remark is "text|suffix": the text is shown and a suffix picks sprite "remark"
                // plus it, so "Hot|2" shows Hot on remark2; without a bar the background keeps its
                // previous sprite.
                string[] vrs = item.remark.Split('|');
                UITool.SetText(label_remark, vrs[0]);
                if (vrs.Length > 1)
                {
                    AtlasDictionary.SetSprite(sprite_remark_bg, "remark" + vrs[1]);
                }
            }
            // Diamond cards show the rmb value in the description label and take their icon from
            // "StoreItem_" plus item.icon.
            if (item.store_type == StoreInfo.StoreType.Diamond)
            {
                if (label_price)
                {
                    label_price.gameObject.SetActive(false);
                }
                label_description.gameObject.SetActive(true);
                AtlasDictionary.SetSprite(sprite_icon, "StoreItem_" + item.icon);
                UITool.SetText(label_description, item.rmb.ToString());
            }
            else
            {
                // Only prop cards set their icon here, from "Item_Icon_" plus item_id; other types
                // keep whatever sprite they had.
                if (item.store_type == StoreInfo.StoreType.Prop)
                {
                    if (item.category == 0)
                    {
                        AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + item.item_id);
                    }
                    else
                    {
                        AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + item.item_id);
                    }
                }
                if (label_price)
                {
                    label_price.gameObject.SetActive(true);
                    UITool.SetText(label_price, item.price.ToString());
                }
                if (label_description)
                {
                    // An empty description hides its label, leaving title and price.
                    if (string.IsNullOrEmpty(item.description))
                    {
                        label_description.gameObject.SetActive(false);
                    }
                    else
                    {
                        label_description.gameObject.SetActive(true);
                        UITool.SetText(label_description, item.description);
                    }
                }
            }
        }

        /// <summary>
        /// 0 when no background is linked, which the store treats as no height.
        /// </summary>
        internal int GetSpriteBGHeight()
        {
            return sprite_bg != null ? sprite_bg.height : 0;
        }
    }
}
