/*
 * Tracks the local player's item counts, diamond balance and which item buttons are enabled, and
 * keeps the HUD and gift dialog in step with them. The constructor registers server response
 * handlers, starts every item disabled and fills the dialog and HUD from backpack data. InitBag
 * loads the first snapshot, and later server pushes update counts, diamonds and states through the
 * handlers. UseYSK, UseSPK and the gift dialog event check affordability with CheckUse before
 * sending requests. The items_state flags hold the server's last enabled state, so buttons that
 * were turned off while a request is pending can be restored from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static com.telsaren.wolf.WolfServer;
using com.brabenor.tool;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using UnityEngine;
namespace com.telsaren.wolf
{
    public class WolfGameBag
    {

        private WolfGame game;
        /// <summary>
        /// Item id to owned count, filled by InitBag and by the use and gift responses; an id that
        /// is absent counts as zero.
        /// </summary>
        private Dictionary<string, int> dic_backpack;
        /// <summary>
        /// Seats that can receive a gift: living players other than the local seat. Rebuilt by
        /// UpdateBagState and reapplied whenever the dialog opens.
        /// </summary>
        private List<int> player_send_available;

        /// <summary>
        /// The member order matches the indices of items_state: YSK is 0, SPK is 1 and GFT is 2.
        /// </summary>
        public enum Type
        {
            YSK, SPK, GFT
        }
        /// <summary>
        /// The server-reported enabled flag for each Type, indexed by enum order. It stays separate
        /// from the HUD buttons, which are sometimes turned off locally.
        /// </summary>
        private bool[] items_state = new bool[3];


        public WolfGameBag(WolfGame game)
        {
            this.game = game;
            player_send_available = new List<int>();
            dic_backpack = new Dictionary<string, int>();
            RespRemote<Resp, IDictionary> remote = game.GetServer().GetRemote();
            remote.RegistDelegate(Resp.Use_Item, OnItemUse);
            remote.RegistDelegate(Resp.Use_Item_Result, OnItemUseResult);
            remote.RegistDelegate(Resp.Send_Gift, OnSendGift);
            remote.RegistDelegate(Resp.Send_Gift_Result, OnSendGiftResult);
            remote.RegistDelegate(Resp.Item_Use_State, OnItemState);
            remote.RegistDelegate(Resp.SyncDiamond, OnSyncDiamond);

            // All three items stay disabled until InitBag or OnItemState reports their real state.
            SetItemState(Type.YSK, false);
            SetItemState(Type.SPK, false);
            SetItemState(Type.GFT, false);
            game.GetUI().GetGiftSend().SetEventDelegate<SendGiftRelation.Event>(OnGiftEvent);
            BackpackInfo info = DataManager.Get<BackpackInfo>("backpack_info");
            // Dialog slots follow the order of BackpackInfo.gifts_id, so a slot index and
            // GetGiftIndex/GetGiftID refer to the same gift.
            ItemInfo[] gifts = new ItemInfo[BackpackInfo.gifts_id.Length];
            for (int i = 0; i < BackpackInfo.gifts_id.Length; i++)
            {
                gifts[i] = info.GetItem(BackpackInfo.gifts_id[i]);
            }
            game.GetUI().GetGiftSend().InitItems(gifts);
            game.GetUI().GetHUD().InitItems(info.GetItem("fyysk").price, info.GetItem("spk").price);
        }

        /// <summary>
        /// Overwrites the diamond balance without touching the diamond_use tally that the other
        /// diamond updates adjust.
        /// </summary>
        private void OnSyncDiamond(IDictionary obj)
        {
            int gold = int.Parse(CollectionTool.GetValue<string>(obj, "rmb"));
            WolfPlayerDetail p=DataManager.Get<WolfPlayerDetail>("detail_player");
            p.diamond = gold;
        }

        /// <summary>
        /// Plays the gift animation and hint for a gift exchanged between two seats.
        /// </summary>
        private void OnSendGiftResult(IDictionary dic)
        {
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("Gift_Send");
            string item_id = CollectionTool.GetValue<string>(dic, "djType");
            string item_data = CollectionTool.GetValue<string>(dic, "lw_data");
            char[] cs = new char[] { '|' };
            // lw_data holds "from|to" as zero-based seats. The hint shows them one-based, so "2|5"
            // reads as players 3 and 6.
            string[] datas = item_data.Split(cs);
            int player_index_form = int.Parse(datas[0]);
            int player_index_to = int.Parse(datas[1]);
            BackpackInfo info = DataManager.Get<BackpackInfo>("backpack_info");
            ItemInfo item = info.GetItem(item_id);
            PlayerManagerRelation player_manager = game.GetUI().GetPlayerManager();
            SendGiftEffectRelation effect = game.GetUI().GetGiftEffect();
            effect.PlayGiftAnim("Item_Icon_" + item_id, player_manager.GetPostion(player_index_form), player_manager.GetPostion(player_index_to));
            // Falls back to the raw item id when backpack data has no entry for it.
            MessageTool.Hint(string.Format("[{0}号]玩家赠送给[{1}号]玩家{2}", (player_index_form + 1), (player_index_to + 1), (item != null ? item.name : item_id)));
        }

        /// <summary>
        /// Applies the server's post-gift diamond balance and remaining count for the gift.
        /// </summary>
        private void OnSendGift(IDictionary dic)
        {
            string gift_id = CollectionTool.GetValue<string>(dic, "djType");
            int gift_num = int.Parse(CollectionTool.GetValue<string>(dic, "lwNumber"));
            int gold = int.Parse(CollectionTool.GetValue<string>(dic, "lwDiamondNum"));
            WolfPlayerDetail p = DataManager.Get<WolfPlayerDetail>("detail_player");
            // The drop in diamonds is added to diamond_use. With 100 held locally and 80 reported,
            // 20 is added and the balance becomes 80.
            int diff = p.diamond - gold;
            int gold_use = DataManager.Get<int>("diamond_use");
            DataManager.Set("diamond_use", gold_use + diff);
            p.diamond = gold;
            int item_index = BackpackInfo.GetGiftIndex(gift_id);
            SetItemNum(gift_id,gift_num);
            // Only ids found in the gift list have a dialog slot; the count is stored either way.
            if (item_index >= 0)
            {
                game.GetUI().GetGiftSend().UpdateGift(item_index, gift_num);
            }
        }


        /// <summary>
        /// Only "fyysk" results have an effect here; every other item type is ignored.
        /// </summary>
        private void OnItemUseResult(IDictionary dic)
        {
             string itemType = CollectionTool.GetValue<string>(dic, "djType");
            switch (itemType)
            {
                case "fyysk":
                    string data = CollectionTool.GetValue<string>(dic, "dj_data");
                    char[] cs = new char[] { '|' };
                    // dj_data is "from|to|milliseconds". The third field is scaled to seconds, so
                    // 15000 becomes 15.0 for the time ticker.
                    string[] datas = data.Split(cs);
                    int player_index_form = int.Parse(datas[0]);
                    int player_index_to = int.Parse(datas[1]);
                    // If either seat is invalid, the hint, animation and timer change are all
                    // skipped.
                    if (game.IsPlayerIndexValid(player_index_form) && game.IsPlayerIndexValid(player_index_to))
                    {
                        float duration = int.Parse(datas[2]) * 0.001f;
                        // The same seat on both sides means players used the card on themselves,
                        // which gets its own hint text.
                        if (player_index_form == player_index_to)
                        {
                        MessageTool.Hint(string.Format("[{0}号]玩家使用了延时卡", (player_index_form + 1)));
                    }
                    else
                    {
                        MessageTool.Hint(string.Format("[{0}号]玩家为[{1}号]玩家使用了延时卡", (player_index_form + 1), (player_index_to + 1)));
                    }
                    PlayerManagerRelation player_manager = game.GetUI().GetPlayerManager();
                    SendGiftEffectRelation effect = game.GetUI().GetGiftEffect();
                    effect.PlayGiftAnim("Item_Icon_YSK", player_manager.GetPostion(player_index_form), player_manager.GetPostion(player_index_to));
                    DataManager.Get<TimeTicker>("time_ticker").SetTime(duration);

                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Item_Use_YSK");
                }
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Handles the gift dialog's submit event. objs carries the chosen seat followed by the
        /// gift slot index.
        /// </summary>
        private void OnGiftEvent(SendGiftRelation.Event evt, params object[] objs)
        {
            switch(evt)
            {
                case SendGiftRelation.Event.Gift://提交礼物
                {
                    int player_index_from = (int)objs[0];
                    int gift_index = (int)objs[1];
                    // Choosing the local player's own seat only shows a hint; no request is sent.
                    if (player_index_from == game.GetPlayerSeat())
                    {
                        MessageTool.Hint("不能给自己送礼");
                    }
                    else
                    {
                        string gift_id = BackpackInfo.GetGiftID(gift_index);
                        if (CheckUse(gift_id))
                        {
                            game.GetServer().RequestSendGift(gift_id, player_index_from);
                        }
                    }
                    
                }
                break;
            }
        }

        /// <summary>
        /// Returns true when the player owns at least one of the item or has diamonds to cover its
        /// price. With 0 owned, 5 diamonds and price 10, it hints and returns false. Ids missing
        /// from backpack data always pass.
        /// </summary>
        public bool CheckUse(string item_id)
        {
            int item_num = GetItemNum(item_id);
            BackpackInfo item_info = DataManager.Get<BackpackInfo>("backpack_info");
            ItemInfo info = item_info.GetItem(item_id);
            if (info != null)
            {
                WolfPlayerDetail p = DataManager.Get<WolfPlayerDetail>("detail_player");
                if (item_num <= 0 && p.diamond < info.price)
                {
                    MessageTool.Hint("钻石不足");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pushes stored counts to the first eight gift slots and to the SPK and YSK HUD counters.
        /// </summary>
        private void UpdateNumber()
        {
            for(int i =0;i<8;i++)
            {
                int item_num = GetItemNum(BackpackInfo.gifts_id[i]);
                game.GetUI().GetGiftSend().UpdateGift(i,item_num);
            }
            game.GetUI().GetHUD().UpdateSPK(GetItemNum("spk"));
            game.GetUI().GetHUD().UpdateYSK(GetItemNum("fyysk"));
        }


        /// <summary>
        /// State changes are dropped while there is no local player or the player is dead, so the
        /// items OnDead disabled stay off.
        /// </summary>
        private void OnItemState(IDictionary dic)
        {
            if (game.GetPlayer() == null || !game.GetPlayer().IsAlive())
            {
                return;
            }
            string itemType = CollectionTool.GetValue<string>(dic, "djType");
            // Only the exact string "1" enables; any other value, including a missing one,
            // disables.
            string is_use = CollectionTool.GetValue<string>(dic, "is_use");  //注意is_use不是bool，是string  1为使用
            switch (itemType)
            {
                case "spk":
                    items_state[1] = (is_use == "1");
                    SetItemState(Type.SPK, is_use == "1");
                    break;
                case "fyysk":
                    items_state[0] = (is_use == "1");
                    SetItemState(Type.YSK, is_use == "1");
                    break;
                case "liwu":
                    items_state[2] = (is_use == "1");
                    SetItemState(Type.GFT, is_use == "1");
                    break;
            }
        }

        /// <summary>
        /// Applies the server's new diamond balance and count after an item is used, with the same
        /// diamond_use bookkeeping as OnSendGift.
        /// </summary>
        private void OnItemUse(IDictionary dic)
        {
            string item_id = CollectionTool.GetValue<string>(dic, "djType");
            int item_num = int.Parse(CollectionTool.GetValue<string>(dic, "djNumber"));
            int gold = int.Parse(CollectionTool.GetValue<string>(dic, "djDiamondNum"));

            WolfPlayerDetail p = DataManager.Get<WolfPlayerDetail>("detail_player");
            int diff = p.diamond - gold;
            int gold_use = DataManager.Get<int>("diamond_use");
            DataManager.Set("diamond_use", gold_use + diff);
            p.diamond = gold;
            SetItemNum(item_id, item_num);
            switch (item_id)
            {
                case "spk":
                    // The vote result and the HUD counter are refreshed only when daoju_data is
                    // present. The button is restored from items_state either way, undoing the
                    // local disable done in UseSPK.
                    IList vote_result = CollectionTool.GetValue<IList>(dic, "daoju_data");
                    if (vote_result != null)
                    {
                        VoteResultSPK result = new VoteResultSPK(vote_result);
                        game.GetUI().GetVoteResult().ShowResultSPK(result, game.GetPlayers());
                        game.GetUI().GetHUD().UpdateSPK(item_num);
                    }
                    SetItemState(Type.SPK, items_state[1]);
                    break;
                case "fyysk":
                    game.GetUI().GetHUD().UpdateYSK(item_num);
                    break;
            }
        }

        /// <summary>
        /// Disables all items if the local player is dead, then rebuilds the list of gift targets.
        /// </summary>
        internal void UpdateBagState()
        {
            UnityEngine.Debug.Log("------------------------------UpdateBagState:");
            WolfPlayer[] players = game.GetPlayers();
            int seat = game.GetPlayerSeat(); 
            // The local seat is used as an index into the players array.
            bool player_alive = players[seat].IsAlive();

            if (!player_alive)
            {
                SetItemState(Type.SPK, false);
                SetItemState(Type.YSK, false);
                SetItemState(Type.GFT, false);
            }
            player_send_available.Clear();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].IsAlive() && i!=seat)
                {
                    player_send_available.Add(i);
                }
            }
            game.GetUI().GetGiftSend().SetGiftAvailable(player_send_available,seat);
        }

        public void OnDead()
        {
            SetItemState(Type.SPK, false);
            SetItemState(Type.YSK, false);
            SetItemState(Type.GFT, false);
        }



        private int GetItemNum(string item_id)
        {
            if (dic_backpack.ContainsKey(item_id))
            {
                return dic_backpack[item_id];
            }
            return 0;
        }

        private void SetItemNum(string item_id, int item_num)
        {
            if (dic_backpack.ContainsKey(item_id))
            {
                dic_backpack[item_id] = item_num;
            }
            else
            {
                dic_backpack.Add(item_id, item_num);
            }
        }

        /// <summary>
        /// Maps a Type to its HUD button. Disabling GFT also hides the gift dialog.
        /// </summary>
        private void SetItemState(Type type, bool useful)
        {
            TestTool.Log("Wolf","------------------------SetItemState :"+type+"   Bool:"+useful);
            switch (type)
            {
                case Type.SPK:
                    game.GetUI().GetHUD().SetSPK(useful);
                    break;
                case Type.YSK:
                    game.GetUI().GetHUD().SetYSK(useful);
                    break;
                case Type.GFT:
                    game.GetUI().GetHUD().SetGFT(useful);
                    if (!useful)
                    {
                        game.GetUI().GetGiftSend().Hide();
                    }
                    break;
            }
        }

        /// <summary>
        /// After the request, the button stays disabled for one second and then returns to the
        /// server-reported state through OnUseDelay.
        /// </summary>
        internal void UseYSK()
        {
            if (CheckUse("fyysk"))
            {
                game.GetServer().RequestItem("fyysk");
                SetItemState(Type.YSK, false);
                DataManager.Get<DelayTimer>("delay_timer").Add(OnUseDelay, 1f);
            }
        }
        private void OnUseDelay(params object[] objs)
        {
            SetItemState(Type.YSK, items_state[0]);
        }

        /// <summary>
        /// The SPK button is re-enabled when OnItemUse receives the server's answer, not after a
        /// timer.
        /// </summary>
        internal void UseSPK()
        {
            if (CheckUse("spk"))
            {
                game.GetServer().RequestItem("spk");
                SetItemState(Type.SPK, false);
            }
        }

        /// <summary>
        /// Loads the full bag snapshot: enable flags, item counts and diamond balance, then
        /// refreshes the UI counters. itemNumber values are cast to string before parsing.
        /// </summary>
        public void InitBag(IDictionary dic)
        {
            items_state[0] = CollectionTool.GetValue<string>(dic, "is_ysk_use") == "1";
            items_state[1] = CollectionTool.GetValue<string>(dic, "is_spk_use") == "1";
            items_state[2] = CollectionTool.GetValue<string>(dic, "is_liwu_use") == "1";
            SetItemState(Type.GFT, items_state[2]);
            SetItemState(Type.SPK, items_state[1]);
            SetItemState(Type.YSK, items_state[0]);
			
            Dictionary<string, object> items = CollectionTool.GetValue<Dictionary<string, object>>(dic, "itemNumber");
            foreach (KeyValuePair<string, object> entry in items)
            {
                string item = entry.Key;
                int num = int.Parse((string)entry.Value);
                SetItemNum(item, num);
            }
            int gold = int.Parse(CollectionTool.GetValue<string>(dic, "rmb"));
            WolfPlayerDetail p = DataManager.Get<WolfPlayerDetail>("detail_player");
            int diff = p.diamond - gold;
            int gold_use = DataManager.Get<int>("diamond_use");
            DataManager.Set("diamond_use", gold_use + diff);
            p.diamond = gold;

            UpdateNumber();
        }

        /// <summary>
        /// The available seats come from the most recent UpdateBagState; until that runs, the list
        /// is empty.
        /// </summary>
        internal void ShowGiftSend()
        {
            SendGiftRelation dialog = game.GetUI().GetGiftSend();
            dialog.ShowGift();
            dialog.SetGiftAvailable(player_send_available, game.GetPlayerSeat());
        }
    }
}
