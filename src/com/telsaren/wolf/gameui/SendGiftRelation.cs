/*
 * Builds the gift-sending panel: a grid of gift buttons and a row-wrapped set of buttons for every
 * seat except the local one. The constructor creates one gift entry per BackpackInfo.gifts_id, and
 * InitItems fills them later. Both kinds of nested entry report clicks through the private
 * InterEvent delegate to OnInterEvent. A seat click only changes the stored selection. A gift
 * click raises the public Event.Gift with the selected seat and the gift slot. InitPlayer must run
 * before SetSelect or SetGiftAvailable, because those read player_index, and is_anim makes opening
 * and closing wait for their tweens.
 */
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;
using System.Collections.Generic;
using UnityEngine;
using com.telsaren.wolf.gameui;


namespace com.telsaren.wolf.gameui
{
    public class SendGiftRelation : RelationView
    {
        /// <summary>
        /// Raised by the nested entries to this panel only, and each time carries a single int in
        /// objs[0].
        /// </summary>
        enum InterEvent
        {
            Player,
            Gift,
        }

        /// <summary>
        /// Gift is raised with two arguments: the selected seat, then the gift slot index.
        /// </summary>
        public enum Event
        {
            Gift
        }

        /// <summary>
        /// 索引数量
        /// </summary>
        private const int index_per_line = 6;

        /// <summary>
        /// Half-width of a seat row: columns are spread from -300 to this value.
        /// </summary>
        private const float offset_x = 300;

        /// <summary>
        /// Vertical distance between seat rows, also used to shift the background per extra row.
        /// </summary>
        private const float offset_y = 120;

        private GameObject btn_close;

        private UIScrollView sroll;

        private UIGrid grid;

        private RelationLink prefab_gift;

        private Transform transform_player;

        private RelationLink prefab_index;

        private Transform trans_bg;

        private TweenPosition tween;

        /// <summary>
        /// True while an open or close tween is running, and it stays true after closing until the
        /// next ShowGift.
        /// </summary>
        private bool is_anim;

        /// <summary>
        /// One entry per gift slot, in the same order as BackpackInfo.gifts_id and the infos passed
        /// to InitItems.
        /// </summary>
        private GiftIndexRelation[] gifts;

        /// <summary>
        /// Seat number of the chosen player, not a slot in player_index.
        /// </summary>
        private int select_player;

        /// <summary>
        /// Buttons for every seat except the local one, packed without a gap, so slot and seat
        /// differ after the local seat.
        /// </summary>
        private PlayerIndexRelation[] player_index;

        public SendGiftRelation(RelationLink link)
            : base(link)
        {
            // The link indices must match the order in which the prefab's objects were linked.
            btn_close = link.GetLinkObject(0);
            sroll = link.GetLinkComponent<UIScrollView>(1);
            grid = link.GetLinkComponent<UIGrid>(2);
            transform_player = link.GetLinkComponent<Transform>(3);
            prefab_index = link.GetLinkList(4);
            prefab_gift = link.GetLinkList(5);
            tween = link.GetLinkComponent<TweenPosition>(6);
            trans_bg = link.GetLinkComponent<Transform>(7);
            UITool.RegistClickFun(btn_close, OnClose);

            int count = BackpackInfo.gifts_id.Length;
            gifts = new GiftIndexRelation[count];
            for (int ii = 0; ii < count; ii++)
            {
                // Each gift gets its own instance of the prefab, added to the grid.
                RelationLink link1 = GameObject.Instantiate<RelationLink>(prefab_gift);
                GiftIndexRelation index = new GiftIndexRelation(link1);
                Transform gameobject = index.GetGameObject().transform;
                // The second argument is true only for the last child.
                grid.AddChild(gameobject, ii == count - 1);
                // Scale is reset after parenting under the grid.
                gameobject.localScale = Vector3.one;

                index.SetEventDelegate<InterEvent>(OnInterEvent);
                gifts[ii] = index;
            }
        }

        /// <summary>
        /// 初始化礼物商店
        /// </summary>
        internal void InitItems(ItemInfo[] infos)
        {
            for (int ii = 0; ii < gifts.Length; ii++)
            {
                // infos must have at least gifts.Length entries. The slot ii is stored so that a
                // click can report it back.
                gifts[ii].SetGift(ii, infos[ii].item_id, infos[ii].price);
            }
        }

        private void OnInterEvent(InterEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case InterEvent.Player:
                    {
                        // For Player events this value is a seat number, set through
                        // PlayerIndexRelation.SetIndex.
                        int index = (int)objs[0];
                        SetSelect(index);
                    }
                    break;
                case InterEvent.Gift:
                    {
                        int select_gift = (int)objs[0];
                        // The seat sent here is whatever was last selected, including the default
                        // chosen in InitPlayer.
                        CallEvent(Event.Gift, this.select_player, select_gift);
                        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                    }
                    break;
            }
        }

        private void SetSelect(int index)
        {
            select_player = index;
            for (int ii = 0; ii < player_index.Length; ii++)
            {
                // Highlights only the entries whose seat equals the argument. If no entry matches,
                // nothing is highlighted.
                player_index[ii].SetSelect(player_index[ii].GetSeat() == index);
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_close, 6);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_close, 6);
        }

        /// <summary>
        /// 初始化底部的角色
        /// </summary>
        /// <param name="seat_player">这里的索引是在配置表中的索引</param>
        public void InitPlayer(int player_count, int seat_player)
        {
            // Rows needed for the player_count - 1 other seats at six per row, which is the
            // ceiling of (player_count - 1) / 6. With 12 players: (12 - 2) / 6 + 1 = 2 rows. With
            // 14 players: 12 / 6 + 1 = 3 rows.
            int line_count = (player_count - 2) / 6 + 1;
            // The background sits at y = 0 for two rows, and moves by 120 per row above or below
            // that. One row gives -120 and three rows give 120.
            trans_bg.localPosition = new Vector3(0, (line_count - 2) * offset_y, 0);

            // Entries from an earlier call are destroyed, so this can be called again when the
            // table changes.
            if (player_index != null)
            {
                for (int ii = 0; ii < player_index.Length; ii++)
                {
                    GameObject.Destroy(player_index[ii].GetGameObject());
                }
            }

            player_index = new PlayerIndexRelation[player_count - 1];
            for (int ii = 0; ii < player_count; ii++)
            {
                if (ii != seat_player)
                {
                    int index = ii;
                    int data_index = ii;
                    // Seats after the local one shift down one slot to fill its gap. With 6
                    // players and local seat 2, seats 0, 1, 3, 4, 5 go to slots 0 to 4.
                    if (data_index > seat_player)
                    {
                        index--;
                    }

                    RelationLink link1 = GameObject.Instantiate<RelationLink>(prefab_index);
                    PlayerIndexRelation index1 = new PlayerIndexRelation(link1);
                    Transform gameobject = index1.GetGameObject().transform;
                    gameobject.parent = transform_player;

                    int x_index = index % index_per_line;
                    int y_index = index / index_per_line;

                    // x_index / 5 maps the six columns onto -300 to 300 in steps of 120: -300,
                    // -180, -60, 60, 180, 300.
                    float x = Mathf.Lerp(-300, offset_x, x_index / 5f);
                    // The first row is placed highest. With two rows, row 0 is at y = 120 and row
                    // 1 at y = 0.
                    float y = offset_y * (line_count - 1 - y_index);
                    gameobject.localPosition = new Vector3(x, y, 0);
                    gameobject.localScale = Vector3.one;

                    // The entry keeps the real seat number, not its packed slot.
                    index1.SetIndex(data_index);
                    index1.SetEventDelegate<InterEvent>(OnInterEvent);

                    player_index[index] = index1;
                }
            }

            // The default is seat 0, or seat 1 when the local player is seat 0.
            int index_0 = seat_player == 0 ? 1 : 0;//如果是第0号玩家，默认选中前面一位玩家
            SetSelect(index_0);
        }

        private void OnExit(GameObject go)
        {
        }

        private void OnClose(GameObject go)
        {
            // Clicks during either tween are ignored. After a close this stays blocked until
            // ShowGift completes its fade-in.
            if (is_anim)
            {
                return;
            }

            is_anim = true;

            tween.PlayReverse();

            // Hide runs only once the reverse tween has finished.
            tween.SetOnFinished(onFadeOut);
        }

        private void onFadeOut()
        {
            Hide();
        }

        internal void ShowGift()
        {
            // The view is shown before the tween, so the slide-in is visible.
            Show();

            is_anim = true;

            tween.PlayForward();

            tween.SetOnFinished(OnFadeIn);
        }

        private void OnFadeIn()
        {
            is_anim = false;
        }

        /// <summary>
        /// index is a gift slot, in the same order as the gifts array.
        /// </summary>
        internal void UpdateGift(int index, int number)
        {
            gifts[index].UpdateGift(number);
        }

        /// <summary>
        /// Only the seats in the list (the living players other than the local one) can be picked.
        /// </summary>
        internal void SetGiftAvailable(List<int> player_alive, int seat_player)
        {
            for (int ii = 0; ii < player_index.Length; ii++)
            {
                // Each seat button is enabled only if its seat is in player_alive. The seat_player
                // argument is not read.
                player_index[ii].SetEnable(player_alive.Contains(player_index[ii].GetSeat()));
            }
        }

        /// <summary>
        /// One seat button. Its index field holds the seat number that it reports when clicked.
        /// </summary>
        private class PlayerIndexRelation : RelationView
        {
            private UISprite sprite_index;

            private UISprite sprite_select;

            private GameObject btn;

            private int index;

            public PlayerIndexRelation(RelationLink link)
                : base(link)
            {
                sprite_index = link.GetLinkComponent<UISprite>(0);
                btn = link.GetLinkObject(1);

                sprite_select = link.GetLinkComponent<UISprite>(2);

                UITool.RegistClickFun(btn, OnSelect);
            }

            public override void OnDestroy()
            {
                base.OnDestroy();
                // Removes the button from the debug event when destroyed as well as when disabled.
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn, 3);
            }

            public override void OnEnable()
            {
                base.OnEnable();
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn, 3);
            }

            public override void OnDisable()
            {
                base.OnDisable();
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn, 3);
            }

            public void SetIndex(int index)
            {
                this.index = index;
                // The seat number also chooses the number sprite that is displayed.
                AtlasDictionary.SetSprite(sprite_index, WolfResTool.GetSpriteIndex(index));
            }

            private void OnSelect(GameObject go)
            {
                CallEvent(InterEvent.Player, index);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            public void SetSelect(bool b)
            {
                sprite_select.gameObject.SetActive(b);
            }

            internal int GetSeat()
            {
                return index;
            }

            internal void SetEnable(bool p)
            {
                UITool.SetButtonState(btn, p);
            }
        }

        /// <summary>
        /// One gift button. It shows the price until UpdateGift reports a positive remaining count.
        /// </summary>
        public class GiftIndexRelation : RelationView
        {

            private UISprite sprite_index;
            private UILabel label_amount;
            private GameObject btn;
            private UILabel label_number;

            private int index;
            private int ammount;

            public GiftIndexRelation(RelationLink link)
                : base(link)
            {
                sprite_index = link.GetLinkComponent<UISprite>(0);
                label_amount = link.GetLinkComponent<UILabel>(1);
                btn = link.GetLinkObject(2);
                label_number = link.GetLinkComponent<UILabel>(3);

                UITool.RegistClickFun(btn, OnSelect);
            }

            public override void OnEnable()
            {
                base.OnEnable();
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn, 8);
            }

            public override void OnDisable()
            {
                base.OnDisable();
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn, 8);
            }

            public override void OnDestroy()
            {
                base.OnDestroy();
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn, 8);
            }

            public void SetGift(int index, string id, int amount)
            {
                // The slot index is reported on click. The id is used only to build the icon
                // sprite name.
                this.index = index;
                UITool.SetText(label_amount, amount.ToString());

                AtlasDictionary.SetSprite(sprite_index, "Item_Icon_" + id);
            }

            private void OnSelect(GameObject go)
            {
                CallEvent(InterEvent.Gift, index);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            /// <summary>
            /// 更新礼物数量
            /// </summary>
            internal void UpdateGift(int number)
            {
                UITool.SetText(label_number, string.Format("剩余:{0}", number));
                // With number > 0 the remaining-count label replaces the price label. With 0 or
                // less, the price is shown again.
                label_number.gameObject.SetActive(number > 0);
                label_amount.gameObject.SetActive(number <= 0);
            }
        }
    }
}
