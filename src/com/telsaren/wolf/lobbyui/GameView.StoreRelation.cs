/*
 * Runs the store window: diamond, prop and clothing tabs, a grid of item cards drawn from pooled
 * prefabs, a purchase box for props and a separate clothing panel. Store data lives in the shared
 * StoreInfo; UpdateStoreItems reads one category and fills have_num for props from the backpack.
 * UpdateStore then recycles the pooled cards and spawns one per item into the grid. A buy click
 * reaches OnPay, which raises Event.Pay for diamonds or opens the purchase box for props, whose
 * confirmation also raises Event.Pay. last_pay keeps the latest item so callers can read it back
 * with GetLastPayItem and GetLastPayNum.
 */
using com.priroria.relation;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using com.lorrerel.web;
using com.brabenor.ui;

namespace com.telsaren.wolf.lobbyui
{
    public class StoreRelation : RelationView
    {
        /// <summary>
        /// Pay carries either a StoreItem or the purchase box's argument array.
        /// </summary>
        public enum Event { Pay, Repair }

        GameObject prefab_pay_prop;
        GameObject prefab_pay_diamond;
        GameObject prefab_pay_clothing;

        UIGrid grid_1;

        UIScrollView scroll1;

        /// <summary>
        /// Parking root for recycled cards; deactivated in the constructor so parked cards stay
        /// hidden.
        /// </summary>
        Transform root_unused;

        GameObject btn_close;

        GameObject btn_diamond;
        GameObject btn_prop;
        GameObject btn_clothing;

        UILabel label_diamond;

        PayItemBoxRelation play_box;
        StorePayClothingRelation clothing_store;

        ObjectPoolExtend<StorePayItemRelation> pool_pay_props;

        ObjectPoolExtend<StorePayItemRelation> pool_pay_diamonds;

        ObjectPoolExtend<StorePayItemRelation> pool_pay_clothings;

        /// <summary>
        /// Items of the category last loaded by UpdateStoreItems; UpdatePropHaveNum edits it and
        /// redraws from it.
        /// </summary>
        public List<StoreItem> list_store = new List<StoreItem>();

        /// <summary>
        /// Link slots 0-12: three card prefabs, grid, scroll view, parking root, close and three
        /// tab buttons, diamond label, purchase box and clothing panel.
        /// </summary>
        public StoreRelation(RelationLink list)
            : base(list)
        {
            prefab_pay_prop = list.GetLinkObject(0);
            prefab_pay_diamond = list.GetLinkObject(1);
            prefab_pay_clothing = list.GetLinkObject(2);
            grid_1 = list.GetLinkComponent<UIGrid>(3);
            scroll1 = list.GetLinkComponent<UIScrollView>(4);
            root_unused = list.GetLinkComponent<Transform>(5);
            btn_close = list.GetLinkObject(6);
            btn_diamond = list.GetLinkObject(7);
            btn_prop = list.GetLinkObject(8);
            btn_clothing = list.GetLinkObject(9);
            label_diamond = list.GetLinkComponent<UILabel>(10);

            play_box = new PayItemBoxRelation(list.GetLinkList(11));
            clothing_store = new StorePayClothingRelation(list.GetLinkList(12));
            // The last argument is a tag (1 props, 0 diamonds, 2 clothing) that OnCreateItem and
            // PoolState receive but do not read.
            pool_pay_props = new ObjectPoolExtend<StorePayItemRelation>(10, 20, root_unused, prefab_pay_prop, OnCreateItem, PoolState, 1);
            pool_pay_diamonds = new ObjectPoolExtend<StorePayItemRelation>(6, 10, root_unused, prefab_pay_diamond, OnCreateItem, PoolState, 0);
            pool_pay_clothings = new ObjectPoolExtend<StorePayItemRelation>(0, 10, root_unused, prefab_pay_clothing, OnCreateItem, PoolState, 2);
            root_unused.gameObject.SetActive(false);

            UITool.RegistClickFun(btn_close, OnClose);
            UITool.RegistClickFun(btn_diamond, OnDiamond);
            UITool.RegistClickFun(btn_prop, OnProp);
            UITool.RegistClickFun(btn_clothing, OnClothing);

            play_box.SetEventDelegate<PayItemBoxRelation.Event>(OnPropPay);

            play_box.Hide();
            clothing_store.Hide();
        }

        /// <summary>
        /// The clothing tab shows the clothing panel and empties the grid of prop and diamond cards
        /// rather than spawning any.
        /// </summary>
        private void OnClothing(GameObject go)
        {
            clothing_store.Show();
            pool_pay_props.RecycleAll();
            pool_pay_diamonds.RecycleAll();
            SetTitleButtons(StoreInfo.StoreType.Clothing);
            SetLabelDiamondActive(StoreInfo.StoreType.Clothing);
        }

        private void OnProp(GameObject go)
        {
            clothing_store.Hide();
            UpdateStoreItems(StoreInfo.StoreType.Prop);
        }

        private void OnDiamond(GameObject go)
        {
            clothing_store.Hide();
            UpdateStoreItems(StoreInfo.StoreType.Diamond);
        }

        private StorePayItemRelation OnCreateItem(int tag, params object[] objs)
        {
            // objs[0] is the GameObject the pool created from the prefab; it must carry a
            // RelationLink.
            GameObject card = (GameObject)objs[0];
            RelationLink link = card.GetComponent<RelationLink>();
            StorePayItemRelation card_detail = new StorePayItemRelation(link);
            return card_detail;
        }

        private void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            StorePayItemRelation card = (StorePayItemRelation)objs[0];
            if (card != null && card.GetGameObject())
            {
                switch (type)
                {
                    case PoolFunctionType.Active:
                        break;

                    // Moving a recycled card under the hidden parking root takes it out of the
                    // grid.
                    case PoolFunctionType.Deactive:
                        card.GetGameObject().transform.parent = root_unused;
                        break;

                    // Called when the pool discards a card for good.
                    case PoolFunctionType.Destroy:
                        Object.Destroy(card.GetGameObject());
                        break;
                }
            }
        }

        private void OnRepair(GameObject go)
        {
            CallEvent(Event.Repair);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnClose(GameObject go)
        {
            Hide();
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        StoreItem last_pay;
        private void OnPay(StoreItem info)
        {
            // Clothing items are recorded in last_pay but start nothing else.
            last_pay = info;
            switch (info.store_type)
            {
                case StoreInfo.StoreType.Diamond:
                    CallEvent(Event.Pay, info);
                    break;
                case StoreInfo.StoreType.Prop:
                    play_box.ShowPlayItemBox(info);
                    break;
                case StoreInfo.StoreType.Clothing:

                    break;
            }
        }

        private void OnPropPay(PayItemBoxRelation.Event evt, params object[] objs)
        {
            // objs[0] is the StoreItem confirmed in the box; the box's whole argument array goes
            // out as the payload.
            last_pay = (StoreItem)objs[0];
            CallEvent(Event.Pay, objs);
        }

        /// <summary>
        /// Repositions the grid, then returns the scroll view to its start.
        /// </summary>
        private void Reset()
        {
            grid_1.Reposition();
            scroll1.ResetPosition();
        }

        internal void UpdateStore(StoreItem[] items, StoreInfo.StoreType category)
        {
            pool_pay_props.RecycleAll();
            pool_pay_diamonds.RecycleAll();
            pool_pay_clothings.RecycleAll();

            // A category other than the three known ones spawns nothing, leaving the grid empty.
            for (int len = items.Length, i = 0; i < len; i++)
            {
                StorePayItemRelation card = null;
                if (category == StoreInfo.StoreType.Diamond)
                {
                    card = pool_pay_diamonds.Spawn();
                }
                else if (category == StoreInfo.StoreType.Prop)
                {
                    card = pool_pay_props.Spawn();
                }
                else if (category == StoreInfo.StoreType.Clothing)
                {
                    card = pool_pay_clothings.Spawn();
                }
                if (card == null) continue;
                card.SetItem(items[i], OnPay);
                // True only for the last item, so the grid sorts once after the batch.
                grid_1.AddChild(card.GetGameObject().transform, i == len - 1);
                // The first card sets cell height to its background height plus 10; later cards
                // raise it only when taller than the current cell, e.g. 200 then 205 gives 210 and
                // stays 210.
                if (card.GetSpriteBGHeight() > 0)
                {
                    if (i == 0 || grid_1.cellHeight < card.GetSpriteBGHeight())
                    {
                        grid_1.cellHeight = card.GetSpriteBGHeight() + 10;
                    }
                }
            }
            Reset();
        }

        internal void UpdateStoreData(System.Collections.IDictionary dic, StoreInfo.StoreType category)
        {
            StoreInfo info_store = DataManager.Get<StoreInfo>("store_info");
            // dic["list"] must be a List<object>; anything else reaches SetInfo as null.
            info_store.SetInfo(dic["list"] as List<object>, category);
            // The grid is redrawn only while the window is open; otherwise the new data shows on
            // the next ShowStore or tab click.
            if (GetGameObject().activeSelf)
            {
                UpdateStoreItems(category);
            }
        }

        internal void ShowStore(StoreInfo.StoreType category, bool ingame = false)
        {
            play_box.Hide();
            clothing_store.Hide();
            Show();
            // Items load before the tab buttons are laid out.
            UpdateStoreItems(category);
            // ingame shows only the diamond tab and wins over verify_version, which picks the
            // two-tab layout without clothing.
            bool apple = DataManager.Get<bool>("verify_version");
            // Prop and clothing tabs are hidden first and only the chosen set is activated; the
            // diamond tab is never hidden here.
            btn_clothing.SetActive(false);
            btn_prop.SetActive(false);
            GameObject[] all;
            if (ingame)
            {
                all = new GameObject[] { btn_diamond };
                // Marshalling gets the diamond tab's current y as the start and an x step of 215,
                // or 300 for the two-button layout.
                UITool.Marshalling(all, new Vector3(0, btn_diamond.transform.localPosition.y, 0), new Vector3(215, 0, 0));
            }
            else if (apple)
            {
                all = new GameObject[] { btn_prop, btn_diamond };
                UITool.Marshalling(all, new Vector3(0, btn_diamond.transform.localPosition.y, 0), new Vector3(300, 0, 0));
            }
            else
            {
                all = new GameObject[] { btn_prop, btn_diamond, btn_clothing };
                UITool.Marshalling(all, new Vector3(0, btn_diamond.transform.localPosition.y, 0), new Vector3(215, 0, 0));
            }
            for (int i = 0; i < all.Length; i++)
            {
                all[i].SetActive(true);
            }
        }

        /// <summary>
        /// The diamond balance is hidden on the clothing tab and shown on the others.
        /// </summary>
        private void SetLabelDiamondActive(StoreInfo.StoreType category)
        {
            if (category == StoreInfo.StoreType.Clothing)
            {
                label_diamond.gameObject.SetActive(false);
            }
            else
            {
                label_diamond.gameObject.SetActive(true);
            }
        }

        private void UpdateStoreItems(StoreInfo.StoreType category)
        {
            StoreInfo info_store = DataManager.Get<StoreInfo>("store_info");
            var info_pack = DataManager.Get<Backpack>("backpack");
            var items = info_store.GetStoreItems(category);
            // A new list replaces list_store on each load, so older references keep the old items.
            list_store = new List<StoreItem>();
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    StoreItem item_temp = items[i];
                    if (category == StoreInfo.StoreType.Prop)
                    {
                        // Prop items get have_num from the backpack total for their category and
                        // id.
                        item_temp.have_num = info_pack.GetItemTotalNumber((Backpack.Category)item_temp.category, item_temp.item_id);
                    }
                    list_store.Add(item_temp);
                }
            }
            UpdateStore(list_store.ToArray(), category);
            // The balance is refreshed only when player details are stored.
            var info_detail = DataManager.Get<WolfPlayerDetail>("detail_player");
            if (info_detail != null)
            {
                UpdateDiamond(info_detail.diamond);
            }
            SetTitleButtons(category);
            SetLabelDiamondActive(category);
        }

        private void SetTitleButtons(StoreInfo.StoreType category)
        {
            // SetButtonState gets false for the selected tab and true for the others.
            UITool.SetButtonState(btn_diamond, category != StoreInfo.StoreType.Diamond);
            UITool.SetButtonState(btn_prop, category != StoreInfo.StoreType.Prop);
            UITool.SetButtonState(btn_clothing, category != StoreInfo.StoreType.Clothing);
        }

        internal void UpdateDiamond(int diamond)
        {
            UITool.SetText(label_diamond, diamond.ToString());
        }

        /// <summary>
        /// Sets have_num on each listed item whose id matches, then redraws the grid with the prop
        /// pool.
        /// </summary>
        internal void UpdatePropHaveNum(string item_id, int total_number)
        {
            for (int i = 0; i < list_store.Count; i++)
            {
                StoreItem item = list_store[i];
                if (item.item_id.Equals(item_id))
                {
                    item.have_num = total_number;

                }
            }
            UpdateStore(list_store.ToArray(), StoreInfo.StoreType.Prop);
        }

        internal StoreItem GetLastPayItem()
        {
            return last_pay;
        }

        /// <summary>
        /// The count comes from the purchase box, so it concerns prop purchases made there.
        /// </summary>
        internal int GetLastPayNum()
        {
            return play_box.GetLastPayNum();
        }
    }
}
