/*
 * Handles bag requests for the lobby: refreshing one backpack category, using an item and renaming
 * with the "gmk" item. Each request raises ShareEvent.Connecting with true and posts the base
 * dictionary plus its own fields through Connect. The matching result handler clears Connecting,
 * checks the payload with CheckProtocol, then updates the "backpack" data and the lobby UI. Item
 * use and renaming pass through a confirmation box whose callback, OnItemCallback, gets the server
 * id, the item id and, for renames, the nickname.
 */
using System.Collections;
using System.Collections.Generic;
using com.brabenor.tool;
using com.brabenor.ui;

namespace com.telsaren.wolf.lobby
{
    public class BagServer : BaseServer
    {
        public const string URL_Bag = "/bag/numbers";

        //使用道具
        const string URL_DoubleExperience = "/bag/use";
        const string URL_ChangNameCard = "/user/updateNickname";
        /// <summary>
        /// Category of the latest RequestUpdateBag, read by OnUpdateBag to know which category the
        /// reply fills. A second request before the first reply overwrites it.
        /// </summary>
        Backpack.Category category_update;
        public BagServer(WWWServer www_server, LobbyProcesser processer) : base(www_server, processer)
        {

            // Select events from the bag UI arrive in OnBag.
            GetProcesser().GetUI().GetBag().SetEventDelegate<com.telsaren.wolf.lobbyui.BagRelation.Event>(OnBag);
        }

        void OnBag(com.telsaren.wolf.lobbyui.BagRelation.Event evt, params object[] objs)
        {
            switch (evt)
            {
                case com.telsaren.wolf.lobbyui.BagRelation.Event.Select:
                    {
                        // Select carries the chosen BagItem as its first argument.
                        BagItem info = (BagItem)objs[0];
                        OnStartUseItem(info);

                    }
                    break;
            }
        }

        /// <summary>
        /// A useable item with stock opens a confirmation box carrying its server id and item id.
        /// With none left, the prop store opens and the bag hides; a null info does nothing.
        /// </summary>
        void OnStartUseItem(BagItem info)
        {
            if (info != null)
            {
                BackpackInfo backpackinfo = DataManager.Get<BackpackInfo>("backpack_info");

                ItemInfo item_info = backpackinfo.GetItem(info.item_id);
                if (item_info.IsUseable())
                {
                    string item_name = item_info != null ? item_info.name : "该道具";
                    if (info.number > 0)
                    {
                        MessageTool.SelectBox(string.Format("确定使用{0}", item_name), new SelectMessageBoxRelation.Callback(OnItemCallback, info.server_id, info.item_id), true);
                    }
                    else
                    {
                        GetProcesser().GetUI().GetStore().ShowStore(StoreInfo.StoreType.Prop, false);
                        GetProcesser().GetUI().GetBag().Hide();

                    }
                }

            }


        }


        /// <summary>
        /// The box is destroyed first whatever the choice. objs holds what the Callback was built
        /// with: [0] server id, [1] item id, and [2] a nickname only when built by
        /// RequestChangeNickname.
        /// </summary>
        void OnItemCallback(com.brabenor.ui.SelectMessageBoxRelation box, bool b, object[] objs)
        {
            box.Destroy();
            if (b)
            {
                string server_id = objs[0] as string;
                string item_id = objs[1] as string;
                // For "gmk", an empty server id means the box came from RequestChangeNickname,
                // which already has the nickname, so the request goes out at once. A non-empty id
                // means it came from the bag, so the modify screen opens and remembers that id for
                // a later RequestChangeNickname.
                if (item_id.Equals("gmk"))
                {
                    if (string.IsNullOrEmpty(server_id))
                    {
                        string name = objs[2] as string;
                        RequestNickname(server_id, name);
                    }
                    else
                    {

                        WolfPlayerDetail player_detail = DataManager.Get<WolfPlayerDetail>("detail_player");
                        GetProcesser().GetUI().GetUserDetialSelf().ShowUserInfo(player_detail, com.telsaren.wolf.lobbyui.UserDetailRelation.State.Self);
                        GetProcesser().GetUI().GetModifyInfo().ShowModify(player_detail);
                        GetProcesser().GetUI().GetModifyInfo().SetItemServerID(server_id);
                        GetProcesser().GetUI().GetBag().Hide();

                    }
                }
                else
                {
                    // Any other item is used directly by its server id.
                    RequestUseItem(server_id);
                }

            }

        }



        void OpenStore(com.brabenor.ui.MessageBoxRelation box, object[] objs)
        {
            box.Destroy();

            GetProcesser().GetUI().Clear();

            // objs[0] is the store type given to the Callback; RequestChangeNickname passes Prop.
            StoreInfo.StoreType type = (StoreInfo.StoreType)objs[0];

            GetProcesser().GetUI().GetStore().ShowStore(type, false);

        }
        void OnUseDouldExp(com.brabenor.ui.SelectMessageBoxRelation box, bool b, object[] objs)
        {
            box.Destroy();
            if (b)
            {
                string id = objs[0] as string;

            }

        }


        public void RequestUpdateBag(Backpack.Category category)
        {
            category_update = category;
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> dic = GetBaseDic();
            dic.Add("category", (int)category);
            Connect(URL_Bag, dic, OnUpdateBag);
        }
        /// <summary>
        /// The result argument is not inspected; CheckProtocol on the decoded payload decides
        /// whether the backpack parses the items for category_update.
        /// </summary>
        void OnUpdateBag(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

            IDictionary dic = GetPayload(data);
            if (CheckProtocol(dic, LobbyProcesser.ErrorLevel.Show))
            {
                Backpack backpack = DataManager.Get<Backpack>("backpack");
                backpack.ParseItems(dic, category_update);

            }
        }

        //使用道具
        public void RequestUseItem(string server_id)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> dic = GetBaseDic();
            dic.Add("id", server_id);

            Connect(URL_DoubleExperience, dic, OnUseItemResult);
        }
        //接受道具结果
        void OnUseItemResult(WWWServer.Result result, byte[] data)
        {

            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

            IDictionary dic = GetPayload(data);
            if (CheckProtocol(dic, LobbyProcesser.ErrorLevel.Show))
            {
                // The reply echoes the used item's server id; an empty id is only logged.
                string id = dic["id"] as string;
                if (!string.IsNullOrEmpty(id))
                {

                    Backpack backpack = DataManager.Get<Backpack>("backpack");
                    BagItem item = backpack.GetItem(id.ToString());
                    if (item != null)
                    {
                        // Items "sbjyk2" and "sbjyk7" also set login_data.de_status and refresh
                        // the HUD buff, whose second flag is true when credit is below 100. Every
                        // consumed item then redraws its bag category.
                        backpack.Consume(item);

                        switch (item.item_id)
                        {
                            case "sbjyk2":
                            case "sbjyk7":
                                LoginInfo login_data = DataManager.Get<LoginInfo>("login_data");
                                login_data.de_status = true;
                                WolfPlayerDetail player_detail = DataManager.Get<WolfPlayerDetail>("detail_player");
                                GetProcesser().GetUI().GetHud().SetUserBuff(login_data.de_status, (player_detail.credit < 100));

                                break;
                        }
                       GetProcesser().GetUI().GetBag().UpdateBag(item.category);

                    }
                }
                else
                {
                    TestTool.Log("OnUseItemResult()  服务发server_id=" + id + "错误,不能为空");
                }

            }
        }
        //改名
        public void RequestChangeNickname(string server_id, string nickname)
        {

            // With no server id, it looks up the "gmk" item and counts it across the backpack.
            // With stock, it asks to confirm using it with the given nickname; otherwise it offers
            // the prop store. With a server id, it needs a non-empty nickname and an existing bag
            // entry with stock before sending; a missing entry shows an error box.
            Backpack backpack = DataManager.Get<Backpack>("backpack");

            BackpackInfo info= DataManager.Get<BackpackInfo>("backpack_info");
            if (string.IsNullOrEmpty(server_id))
            {

                ItemInfo item= info.GetItem("gmk");
                int number=backpack.GetItemTotalNumber(item.category, item.item_id);
                if (number>0)
                {

                    string item_name = item != null ? item.name : "该道具";
                    MessageTool.SelectBox(string.Format("确定使用{0}吗?", item_name), new SelectMessageBoxRelation.Callback(OnItemCallback, string.Empty, item.item_id, nickname), true);

                }
                else
                {
                    
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.MessageBox, string.Format("{0}不足,请前往道具商城购买", item.name), new MessageBoxRelation.Callback(OpenStore, StoreInfo.StoreType.Prop), true);

                }

            }
            else
            {


                BagItem item = backpack.GetItem(server_id);
                if (string.IsNullOrEmpty(nickname))
                {
                    MessageTool.Hint("昵称不能为空");
                }
                else
                {
                    if (item != null)
                    {
                        if (item.number > 0)
                        {
                            RequestNickname(server_id, nickname);
                        }

                    }
                    else
                    {
                        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.MessageBox, "改名卡数据有异常,请联系客服帮忙处理", new MessageBoxRelation.Callback(null), true);
                    }
                }



            }
        }
        void RequestNickname(string server_id, string nickname)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> dic = GetBaseDic();
            dic.Add("id", server_id);
            dic.Add("nickname", nickname);
            Connect(URL_ChangNameCard, dic, OnNicknameResult);
        }
        void OnNicknameResult(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary dic = GetPayload(data);
            if (CheckProtocol(dic, LobbyProcesser.ErrorLevel.Show))
            {
                // The numeric id from the reply is turned back into the string key the backpack
                // uses.
                int id = (int)dic["id"];
                Backpack backpack = DataManager.Get<Backpack>("backpack");
                BagItem item = backpack.GetItem(id.ToString());
                if (item != null)
                {
                    // The count is lowered locally instead of being fetched again, and the bag
                    // category is redrawn only when it reaches zero.
                    item.number -= 1;
                    if (item.number == 0)
                    {
                        backpack.UpdateBag(item.category);
                    }
                }
                else
                {
                    TestTool.Log("OnNicknameResult()   server_id=" + id + "没有在配置文件里");
                }
                MessageTool.Hint("修改成功");

                com.telsaren.wolf.lobbyui.LobbyRelationManager ui = GetProcesser().GetUI();
                com.telsaren.wolf.lobbyui.ModifyInfoRelation relation = ui.GetModifyInfo();
                // The new name comes from the modify screen's input, not from the reply, and is
                // written into detail_player, the HUD and the self detail view.
                string name = relation.GetNickModify();



                WolfPlayerDetail player_detail = DataManager.Get<WolfPlayerDetail>("detail_player");
                player_detail.player_info.nickname = name;
                ui.GetHud().SetUser(player_detail);
                ui.GetUserDetialSelf().OnModifyNick(name);
                // Clearing the stored server id sends the next rename through the no-server-id
                // path.
                GetProcesser().GetUI().GetModifyInfo().SetItemServerID(string.Empty);

            }
        }

    }
}
