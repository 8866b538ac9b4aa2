/*
 * Charm panel for one player: shows name, avatar and charm value, a fixed row with one total per
 * gift type, and a pooled list of single gift records. The totals row is built once in the
 * constructor, one view per entry of BackpackInfo.gifts_id. Detail rows are taken from an
 * ObjectPool on each ShowCharm and recycled on the next call. Unused detail rows sit under
 * root_unused, which is deactivated so they stay hidden.
 */
namespace com.telsaren.wolf.lobbyui
{
    using com.brabenor.tool;
    using com.brabenor.ui;
    using com.priroria.relation;
    using System;
    using UnityEngine;

    public class CharmRelation : RelationView
    {
        UserInfoRelation user_info;
        UIScrollView scroll_view_total;
        UIGrid grid_total;
        RelationLink prefab_gift_total;
        UIScrollView scroll_view_detail;
        UIGrid grid_detail;
        RelationLink prefab_gift_detail;
        UILabel label_charm;
        GameObject btn_close;
        Transform root_unused;

        GiftTotalRelation[] gift_total;
        ObjectPool<GiftDetailRelation> pool_gift_detail;

        public CharmRelation(RelationLink link)
            : base(link)
        {
            this.user_info = new UserInfoRelation(link.GetLinkList(0));
            this.scroll_view_total = link.GetLinkComponent<UIScrollView>(1);
            this.grid_total = link.GetLinkComponent<UIGrid>(2);
            this.prefab_gift_total = link.GetLinkComponent<RelationLink>(3);
            this.scroll_view_detail = link.GetLinkComponent<UIScrollView>(4);
            this.grid_detail = link.GetLinkComponent<UIGrid>(5);
            this.prefab_gift_detail = link.GetLinkComponent<RelationLink>(6);
            this.label_charm = link.GetLinkComponent<UILabel>(7);
            this.btn_close = link.GetLinkObject(8);
            root_unused = link.GetLinkComponent<Transform>(9);
            this.root_unused.gameObject.SetActive(false);
            UITool.RegistClickFun(btn_close, OnClose);

            // The number and order of total views are fixed here by gifts_id, so the counts given
            // to ShowCharm must follow that order.
            int total_types = BackpackInfo.gifts_id.Length;
            gift_total = new GiftTotalRelation[total_types];
            for(int i = 0; i < gift_total.Length; i ++)
            {
                RelationLink gift_link = RelationLink.Instantiate<RelationLink>(prefab_gift_total);
                GiftTotalRelation relation = new GiftTotalRelation(gift_link);
                Transform tranform = relation.GetGameObject().transform;
                grid_total.AddChild(tranform, i == gift_total.Length - 1);
                // Local scale is reset after the view joins the grid, because reparenting can
                // change it.
                tranform.localScale = Vector3.one;
                relation.SetGift(BackpackInfo.gifts_id[i]);
                gift_total[i] = relation;
            }
            // Pool of detail rows: OnCreateGift builds one, OnDeactiveGift parks it and
            // OnDestroyGift destroys it immediately.
            pool_gift_detail = new ObjectPool<GiftDetailRelation>(
                10,
                20,
                OnCreateGift,
                OnActivieGift,
                OnDeactiveGift,
                OnDestroyGift);
        }

        GiftDetailRelation OnCreateGift()
        {
            RelationLink link = RelationLink.Instantiate<RelationLink>(prefab_gift_detail);
            GiftDetailRelation relation = new GiftDetailRelation(link);
            // New rows wait under the hidden root until ShowCharm adds them to the detail grid.
            link.transform.parent = root_unused;
            link.transform.localScale = Vector3.one;
            return relation;
        }

        void OnActivieGift(GiftDetailRelation t)
        {
        }

        void OnDeactiveGift(GiftDetailRelation t)
        {
            // A recycled row moved here is hidden with the inactive root.
            t.GetGameObject().transform.parent = this.root_unused;
        }

        void OnDestroyGift(GiftDetailRelation t)
        {
            UnityEngine.Object.DestroyImmediate(t.GetGameObject());           
        }

        private void OnClose(GameObject go)
        {
            Hide();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        internal void ShowCharm(WolfPlayerDetail detail_player, CharmSummary data_charm)
        {
            Show();
            user_info.SetName(detail_player.player_info.nickname, -1);
            user_info.SetAvatar(detail_player.player_info.head);
            UITool.SetText(label_charm, detail_player.charm.ToString());

            // gift_total counts are matched by position with the prebuilt views, so there must not
            // be more counts than gift types; e.g. 4 counts with 3 types throws at i == 3.
            for(int i = 0; i < data_charm.gift_total.Length; i ++)
            {
                gift_total[i].SetCount(data_charm.gift_total[i]);
            }

            // Rows from the previous call go back to the pool before new records are spawned, so
            // old entries are not shown beside the new ones.
            pool_gift_detail.RecycleAll();
            GiftDetail[] gifts = data_charm.gift_detail;
            for (int i = 0; i < gifts.Length; i++)
            {
                GiftDetailRelation relation = pool_gift_detail.Spawn();
                Transform transform = relation.GetGameObject().transform;
                grid_detail.AddChild(transform, i == gifts.Length - 1);
                transform.localScale = Vector3.one;
                relation.SetGift(gifts[i]);
            }

            // Both scroll views are reset only after all rows have been added.
            UITool.ResetGrid(scroll_view_detail, grid_detail);
            UITool.ResetGrid(scroll_view_total, grid_total);
        }

        /// <summary>
        /// Icon and count for one gift type in the totals row; the icon is set once from the gift
        /// id and the count on each ShowCharm.
        /// </summary>
        class GiftTotalRelation : RelationView
        {
            UISprite sprite_icon;
            UILabel label_count;

            public GiftTotalRelation(RelationLink link)
                : base(link)
            {
                sprite_icon = link.GetLinkComponent<UISprite>(0);
                label_count = link.GetLinkComponent<UILabel>(1);
            }

            public void SetGift(string id)
            {
                AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + id);
            }

            public void SetCount(int count)
            {
                UITool.SetText(label_count, string.Format("x{0}", count));
            }
        }

        /// <summary>
        /// One received gift: icon from the gift id, count as "x" plus the number, sender after a
        /// fixed prefix, and the time text as given.
        /// </summary>
        class GiftDetailRelation : RelationView
        {
            UISprite sprite_icon;
            UILabel label_count;
            UILabel label_sender;
            UILabel label_time;

            public GiftDetailRelation(RelationLink link)
                : base(link)
            {
                sprite_icon = link.GetLinkComponent<UISprite>(0);
                label_count = link.GetLinkComponent<UILabel>(1);
                label_sender = link.GetLinkComponent<UILabel>(2);
                label_time = link.GetLinkComponent<UILabel>(3);
            }

            public void SetGift(GiftDetail gift)
            {
                BackpackInfo info = DataManager.Get<BackpackInfo>("backpack_info");

                ItemInfo iinfo = info.GetItem(gift.gift_id);

                AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + gift.gift_id);
                UITool.SetText(label_count, string.Format("x{0}", gift.count));
                UITool.SetText(label_sender, string.Format("赠送者{0}", gift.sender));
                UITool.SetText(label_time, gift.time);
            }
        }
    }
}
