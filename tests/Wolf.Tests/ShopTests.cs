/*
 * Drives a logged-in lobby client through bag and store clicks, then checks what the UI shows and
 * which HTTP requests the fake server recorded. Each test starts from LobbyTests.InLobby. An
 * optional scenario callback edits the server's JSON answers before the client boots. Count reads
 * the bag data the client keeps under the "backpack" key in DataManager. Until polls that count to
 * wait for asynchronous bag refreshes.
 */
using System.Linq;
using com.brabenor.tool;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs B16 and B17: using the bag's items and buying in the store.</summary>
    public class ShopTests
    {
        /// <summary>
        /// Path prefixes end in "/" so that child paths can be appended with plain concatenation.
        /// </summary>
        const string Hud = LobbyTests.Hud;
        const string Bag = "LobbyScene/objects[12]/";
        const string Store = "ShareUI/objects[6]/";

        /// <summary>
        /// Reads the live Backpack object rather than the UI, so a test can wait until the client
        /// has stored a refreshed bag.
        /// </summary>
        static int Count(string item)
        {
            return DataManager.Get<Backpack>("backpack").GetItemTotalNumber(Backpack.Category.Prop, item);
        }

        [Fact]
        public void BagItemsAreUsedAfterConfirming()
        {
            // The callback runs on the scenario JSON before boot, so the added entries are in the
            // very first login and bag replies.
            using (Client client = LobbyTests.InLobby(s =>
            {
                // Appends a caret-separated entry to the login reply's bag list, and the next line
                // appends a matching entry to the category-0 count reply, so both replies know the
                // item.
                s["http"]["/sso/login"]["bagList"].AsArray().Add("sbjyk7^赞助会员卡^0^七天双倍经验^4^100^ ^0^3");
                s["http"]["/bag/numbers?category=0"]["list"].AsArray().Add("sbjyk7^0^3^0^^^107");
            }))
            {
                client.Do("click " + Hud + "objects[11]");
                // Where finds the node holding the text, Up steps to its row, and the row's first
                // child is the tap target.
                client.Do("click " + Client.Up(client.Where(Bag, "赞助会员卡")) + "/objects[0]");
                // Tapping this bag item leads into the store, where the named entry must be
                // listed.
                Assert.NotNull(client.Where(Store, "双倍经验卡"));
                Assert.Null(client.Value(Bag + "objects[4]"));

                client.Do("click " + Hud + "objects[11]");
                client.Do("click " + Client.Up(client.Where(Bag, "双倍经验卡")) + "/objects[0]");
                Assert.Equal("确定使用双倍经验卡", client.Value(LobbyTests.Select + "objects[1]"));
                client.Do("click " + LobbyTests.Select + "objects[2]");
                // Waits on the stored bag rather than the label, because the use request and the
                // bag refresh finish after the click returns.
                client.Until(() => Count("sbjyk2") == 0);
                // Sent returns the recorded /bag/use request; its id field must be 104.
                Assert.Equal("104", client.Sent("http", "/bag/use").Fields["id"]);
                Assert.Equal("buff_state_exp", client.Value(Hud + "objects[19]"));

                // This card also asks through the shared Select dialog before anything opens.
                client.Do("click " + Client.Up(client.Where(Bag, "改名卡")) + "/objects[0]");
                client.Do("click " + LobbyTests.Select + "objects[2]");
                Assert.NotNull(client.Value("ShareUI/objects[5]/objects[0]/objects[0]"));

                client.Do("click " + Hud + "objects[11]");
                // This bag button only raises the LobbyTests.Hint text checked below.
                client.Do("click " + Bag + "objects[7]");
                Assert.Equal("衣橱即将开放!", client.Value(LobbyTests.Hint));
            }
        }

        [Fact]
        public void ADiamondPurchaseEndsUnpaidAndAPropPurchaseFillsTheBag()
        {
            using (Client client = LobbyTests.InLobby())
            {
                // Opens the store and starts a purchase. The client then sends /order/pay, calls
                // the platform channel's Pay, and reports the result through /pay/result.
                client.Do("click " + Hud + "objects[15]");
                client.Do("click " + Client.Up(client.Where(Store, "60钻石")) + "/objects[0]");
                client.Until(() => client.Sent("http", "/pay/result") != null);
                Assert.Equal("d6", client.Sent("http", "/order/pay").Fields["item_id"]);
                Assert.Equal("0", client.Sent("http", "/order/pay").Fields["pay_type"]);
                Assert.Equal("Pay", PlatformChannel.Current.Requests.Last().Key);
                // The last platform request must carry the order id from the server's order reply.
                Assert.Contains("\"Order_ID\":\"order-d6\"", PlatformChannel.Current.Requests.Last().Value);
                Assert.Equal("False", client.Sent("http", "/pay/result").Fields["order_result"]);
                // Running ten more frames shows that a False pay result is not followed by an
                // /order/query request.
                client.Frames(10);
                Assert.Null(client.Sent("http", "/order/query"));
                // The store's balance label stays at 100 because the order ended unpaid.
                Assert.Equal("100", client.Value(Store + "objects[10]"));

                client.Do("click " + Store + "objects[8]");
                client.Do("click " + Client.Up(client.Where(Store, "延时卡")) + "/objects[0]");
                client.Do("click " + Store + "objects[11]/objects[4]");
                client.Do("click " + Store + "objects[11]/objects[3]");
                client.Do("click " + Store + "objects[11]/objects[1]");
                // The count field of 2 is checked only after the bag holds 5 of the bought item,
                // so the request has surely been sent.
                client.Until(() => Count("fyysk") == 5);
                Assert.Equal("2", client.Sent("http", "/bag/buy").Fields["count"]);
                // The balance drops from 100 to 60, and both the store label and the HUD label
                // show the new value.
                Assert.Equal("60", client.Value(Store + "objects[10]"));
                Assert.Equal("60", client.Value(Hud + "objects[0]/objects[2]"));
            }
        }
    }
}
