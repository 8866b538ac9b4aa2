/*
 * Bag panel that lists the player's items of one category in a pooled, scrollable grid and
 * switches between category tabs. ShowBag shows the panel, fills the grid through UpdateBag and
 * lays out the tab buttons. Each row is a BagItemRelation from the pool; clicking one raises
 * Select with its item and plays the shared click sound. Recycled rows are parked under
 * root_unused, which is kept inactive so they stay hidden.
 */
namespace com.telsaren.wolf.lobbyui
{
    using com.brabenor.ui;
    using com.brabenor.tool;
    using com.priroria.relation;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class BagRelation : RelationView
    {
        public enum Event
        {
            Close,
            Select,
        }

        GameObject prefab_item;
        UIGrid grid;
        UIScrollView scroll;
        Transform root_unused;
        GameObject btn_close;
        GameObject btn_prop;
        GameObject btn_gift;
        GameObject btn_clothing;
        ObjectPoolExtend<BagItemRelation> pool_items;

        BagItem last_select;
        Backpack.Category last_select_type;

        public List<BagItem> list_bag = new List<BagItem>();


        public BagRelation(RelationLink list)
            : base(list) 
        {
            prefab_item = list.GetLinkObject(0);
            grid = list.GetLinkComponent<UIGrid>(1);
            scroll = list.GetLinkComponent<UIScrollView>(2);
            root_unused = list.GetLinkComponent<Transform>(3);
            btn_close = list.GetLinkObject(4);
            btn_prop = list.GetLinkObject(5);
            btn_gift = list.GetLinkObject(6);
            btn_clothing = list.GetLinkObject(7);

            // Pool of row views built from prefab_item by OnCreateItem, with PoolState moving rows
            // in and out of the grid.
            pool_items = new ObjectPoolExtend<BagItemRelation>(10, 20, root_unused, prefab_item, OnCreateItem, PoolState);
            root_unused.gameObject.SetActive(false);

            UITool.RegistClickFun(btn_close, OnClose);
            UITool.RegistClickFun(btn_gift, OnGift);
            UITool.RegistClickFun(btn_prop, OnProp);
            UITool.RegistClickFun(btn_clothing, OnClothing);
           
            
        }

        void OnClothing(GameObject go)
        {
            MessageTool.Hint("衣橱即将开放!");
        }

        void OnGift(GameObject go)
        {
            ShowBag(Backpack.Category.Gift);
        }

        void OnProp(GameObject go)
        {
            ShowBag(Backpack.Category.Prop);
        }

        private void OnClose(GameObject go)
        {
            Hide();
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        BagItemRelation OnCreateItem(int tag, params object[] objs)
        {
            // The pool passes the new prefab instance as the first argument, and its RelationLink
            // feeds the row's constructor.
            GameObject go = (GameObject)objs[0];
            RelationLink link = go.GetComponent<RelationLink>();
            BagItemRelation t = new BagItemRelation(link);
            return t;
        }

        void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            BagItemRelation t = (BagItemRelation)objs[0];
            switch (type)
            {
                case PoolFunctionType.Active:
                    if (t != null && t.GetGameObject() != null)
                    {
                    }
                    break;
                case PoolFunctionType.Deactive:
                    if (t != null && t.GetGameObject() != null)
                    {
                        // Deactivated rows go back under the hidden root_unused; destroyed rows
                        // have their GameObject destroyed.
                        t.GetGameObject().transform.parent = root_unused;
                    }
                    break;
                case PoolFunctionType.Destroy:
                    if (t != null && t.GetGameObject() != null)
                    {
                        UnityEngine.MonoBehaviour.Destroy(t.GetGameObject());
                    }
                    break;
            }
        }

        void OnSelect(BagItem info)
        {
            last_select = info;
            CallEvent(Event.Select, info);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);          
        }

        void Reset()
        {
            grid.Reposition();
            scroll.ResetPosition();
        }

        internal void UpdateBag(Backpack.Category category)
        {
            // Every row is returned first so the previous category's items disappear; a null list
            // leaves the grid empty.
            pool_items.RecycleAll();
            Backpack bag = DataManager.Get<Backpack>("backpack");
            List<BagItem> list = bag.GetItems(category);
            if (list != null)
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    BagItem iinfo = list[i];
                    BagItemRelation item = pool_items.Spawn();
                    if (item == null)
                        continue;

                    item.SetItem(list[i], category, OnSelect);
                    // Only the last AddChild passes true, e.g. with three items only at i == 2;
                    // Reset then repositions grid and scroll.
                    grid.AddChild(item.GetGameObject().transform, i == count - 1);
                }
            Reset();
        }

        internal void ShowBag(Backpack.Category category)
        {
            Show();
            UpdateBag(category);
            SetTitleButtons(category);
            GameObject[] btns;
            // verify_version from the shared DataManager decides which tab buttons appear.
            bool verify = DataManager.Get<bool>("verify_version");

			// Clothing and prop are hidden first, and only the buttons placed in btns are shown
			// again below, so in verify mode clothing stays hidden.
			btn_clothing.SetActive(false);
            btn_prop.SetActive(false);

            if (verify)
            {
				
                btns = new GameObject[] { btn_prop, btn_gift };
                // Two buttons are spaced 300 apart along x at the gift button's height; the
                // three-button layout below uses 215.
                UITool.Marshalling(btns, new Vector3(0, btn_gift.transform.localPosition.y, 0), new Vector3(300, 0, 0));
            }
            else
            {
               
                btns = new GameObject[] { btn_prop, btn_gift, btn_clothing};
                UITool.Marshalling(btns, new Vector3(0, btn_gift.transform.localPosition.y, 0), new Vector3(215, 0, 0));
            }

            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].SetActive(true);
            }
        }

        void SetTitleButtons(Backpack.Category evt)
        {
            // The tab of the shown category gets false and the other tab gets true.
            UITool.SetButtonState(btn_gift, evt != Backpack.Category.Gift);
            UITool.SetButtonState(btn_prop, evt != Backpack.Category.Prop);
        }

        internal void SetLastSelectType(int category)
        {
            // Values that are not a defined Category are ignored and keep the previous type.
            if (Enum.IsDefined(typeof(Backpack.Category), category))
            {
                last_select_type = (Backpack.Category)category;
            }
        }
    }
}
