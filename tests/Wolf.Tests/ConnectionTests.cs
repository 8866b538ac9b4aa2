/*
 * Tests drive a Client against a scripted server whose replies come from a JsonObject scenario,
 * keyed by channel and request name. Resumed builds a scenario in which the first "game"/"1"
 * handshake returns the usual day table and the second returns day 2's exile vote. Four tests each
 * break the connection in their own way: an unpaid purchase, an unanswered ping, a network drop
 * and a server close. Each then calls AssertResumed, which proves the second handshake was made
 * and drawn. The remaining tests cover error codes, another login, leaving the game and the
 * offline badge.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs C20-C23 and C25: the in-game store, reconnect, error codes, leaving, the online badge.</summary>
    public class ConnectionTests
    {
        /// <summary>
        /// Path of the player-name label in the lobby HUD; a test knows the client has returned to
        /// the lobby when this reads the player's name.
        /// </summary>
        const string Lobby = LobbyTests.Hud + "objects[0]/objects[1]";

        /// <summary>The table as the handshake leaves it, and on the next handshake the table
        /// resumed at day 2's exile vote (seat 2 dead, seat 3 sheriff and offline).</summary>
        static System.Action<JsonObject> Resumed(System.Action<JsonObject> more = null)
        {
            // The scenario first lays down the normal table and then rewrites the reply lists for
            // "game"/"1", so Game must run before any edits.
            return s =>
            {
                Game("1", Day())(s);
                // Clones the payload of the first handshake's second frame as the base for the
                // resumed global state. DeepClone is needed because a System.Text.Json node that
                // already has a parent cannot be attached under a new one.
                JsonObject global = s["game"]["1"][1]["payload"].DeepClone().AsObject();
                global["state"] = "800";
                global["police_index"] = "3";
                global["day"] = "2";
                global["dead_list_all"] = "2";
                // Seat 3 is missing from the online list, so AssertResumed expects the offline
                // badge on seat 3.
                global["on_line_users"] = "0,1,2,4,5";
                JsonObject resume = Frame("2027", "{\"state_data_800\":{\"time\":\"15000\"}}");
                resume["payload"]["global"] = global;
                // Wraps the original replies and the resume frames into one array of two lists:
                // the first answers the first handshake and the second answers the reconnect. The
                // old list is cloned because it is still a child of s["game"].
                s["game"]["1"] = new JsonArray(s["game"]["1"].DeepClone(), new JsonArray(Frame("1001", "{\"state\":\"800\"}"), resume));
                // Runs after the handshakes are built, so a test can add config or append to the
                // lists made above.
                more?.Invoke(s);
            };
        }

        /// <summary>
        /// Waits up to 15 for the vote prompt, then checks that exactly two handshakes were sent,
        /// that the day label shows day 2, that seat 2 is drawn dead and that seat 3 carries the
        /// offline badge.
        /// </summary>
        static void AssertResumed(Client client)
        {
            client.Until(() => client.Value(Hud + "objects[3]") == "请投票出狼人", 15);
            Assert.Equal(2, client.Server.Requests.Count(r => r.Channel == "game" && r.Name == "1"));
            Assert.Equal("第2天", client.Value(Hud + "objects[1]"));
            Assert.Equal("state_dead_dead", Dead(client, 2));
            Assert.NotNull(client.Value(Client.Up(Seat(client, 3)) + "/objects[3]"));
        }

        [Fact]
        public void AnUnpaidPurchaseInGameReconnectsTheTable()
        {
            using (Client client = Join(Resumed()))
            {
                // Waits for the dawn HUD so the store is opened while the table is live.
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 10);
                client.Do("click " + Hud + "objects[4]");
                // Finds the "60钻石" entry in the store list and clicks the first child of that
                // entry's parent.
                client.Do("click " + Client.Up(client.Where("ShareUI/objects[6]/", "60钻石")) + "/objects[0]");
                client.Until(() => client.Sent("http", "/pay/result") != null);
                // The client reports order_result "False" for the unpaid order, and the table must
                // still resume.
                Assert.Equal("False", client.Sent("http", "/pay/result").Fields["order_result"]);
                AssertResumed(client);
                // The reconnect after a purchase must not leave a message box open.
                Assert.Null(client.Value(LobbyTests.Box));
            }
        }

        [Fact]
        public void APingTimeOutReconnectsAndTheTableResumes()
        {
            using (Client client = Join(Resumed(s =>
            {
                // A ping interval of 1 and a timeout of 2 make a missed ping reconnect within a
                // few seconds.
                s["http"]["/sso/login"]["config"]["game_liveping"] = 1;
                s["http"]["/sso/login"]["config"]["game_timeout"] = 2;
                // The first ping ("27") gets an empty reply list, so it goes unanswered and times
                // out; the next one is answered with 1027.
                s["game"]["27"] = new JsonArray(new JsonArray(), new JsonArray(Frame("1027")));
            })))
            {
                AssertResumed(client);
            }
        }

        [Fact]
        public void ANetworkChangeReconnectsAndTheTableResumes()
        {
            using (Client client = Join(Resumed()))
            {
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 10);
                client.Do("net none");
                // The network stays off for half a second before wifi returns; the client must
                // reconnect on its own without a dialog.
                client.Wait(0.5f);
                client.Do("net wifi");
                AssertResumed(client);
            }
        }

        [Fact]
        public void AServerThatGoesAwayBringsTheReconnectDialog()
        {
            // Appends a close instruction with a 1.0 delay to the first handshake's replies, so
            // the server drops the socket one second after the table is sent.
            using (Client client = Join(Resumed(s => s["game"]["1"][0].AsArray().Add(new JsonObject { ["close"] = true, ["delay"] = 1.0 }))))
            {
                client.Until(() => client.Value(LobbyTests.Box)?.StartsWith("与服务器断开连接，请重新连接") == true, 10);
                // Confirming the disconnect dialog is what starts the second handshake here.
                client.Do("click " + LobbyTests.BoxOk);
                AssertResumed(client);
            }
        }

        [Fact]
        public void APingIsAnsweredWhileADelayedFrameWaits()
        {
            using (Client client = Join(s =>
            {
                // The offline frame 2020 is given a third argument of 6, beyond the 4-second wait
                // below. Pings at 1-second intervals with a 2-second timeout must keep being
                // answered in the meantime.
                Game("1", Day(Frame("2020", "{\"user_id\":\"20002\",\"is_online\":\"0\"}", 6)))(s);
                s["http"]["/sso/login"]["config"]["game_liveping"] = 1;
                s["http"]["/sso/login"]["config"]["game_timeout"] = 2;
            }))
            {
                client.Wait(4);
                // At least two pings in 4 seconds, with only one handshake, shows the waiting
                // frame did not stall the ping loop into a reconnect.
                Assert.True(client.Server.Requests.Count(r => r.Name == "27") >= 2);
                Assert.Equal(1, client.Server.Requests.Count(r => r.Channel == "game" && r.Name == "1"));
            }
        }

        [Fact]
        public void ErrorCodesHintOrLeaveAndAnotherLoginEndsTheSession()
        {
            // Code "1" must only show a hint, while code "3" below must show a message box that
            // appends "(Error Code=3)" and sends the player back to the lobby.
            JsonObject refused = Frame("1014");
            refused["code"] = "1";
            refused["msg"] = "现在不能投票";
            JsonObject closed = Frame("1014");
            closed["code"] = "3";
            closed["msg"] = "房间已解散";
            using (Client client = Join(s =>
            {
                Game("1", Day(State("800", "\"time\":\"15000\"")))(s);
                // The first vote request gets the refusal and the second gets the closing error,
                // in that order.
                s["game"]["14"] = new JsonArray(new JsonArray(refused), new JsonArray(closed));
            }))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请投票出狼人", 10);
                client.Do("click " + Seat(client, 2));
                client.Until(() => client.Value(LobbyTests.Hint) == "现在不能投票", 5);
                client.Do("click " + Seat(client, 3));
                client.Until(() => client.Value(LobbyTests.Box) == "房间已解散(Error Code=3)", 5);
                client.Do("click " + LobbyTests.BoxOk);
                // Confirming the code 3 box leads back to the lobby.
                client.Until(() => client.Value(Lobby) == "狼人玩家", 10);
            }
            // Frame 2001 during the day produces the error box with code 200; confirming it goes
            // back to the account scene rather than the lobby.
            using (Client client = Join("1", Day(Frame("2001"))))
            {
                client.Until(() => client.Value(LobbyTests.Box) == "您的帐号已在别处登录(Error Code=200)", 10);
                client.Do("click " + LobbyTests.BoxOk);
                client.Until(() => client.Value("AccountScene/objects[4]/objects[3]") != null, 10);
            }
        }

        [Fact]
        public void LeavingTheGameAsksFirstThenReturnsToTheLobby()
        {
            // The leave request "28" is answered with 1028.
            using (Client client = Join("1", Day(), ("28", new[] { Frame("1028") })))
            {
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 10);
                // Opens the in-game menu, picks leave, checks the warning text in the select
                // dialog and confirms it with its objects[2] button.
                client.Do("click " + Hud + "objects[5]");
                client.Do("click WolfScene/objects[17]/objects[5]");
                Assert.Equal("逃跑会扣除一定信誉积分,你确定要退出游戏吗?", client.Value(LobbyTests.Select + "objects[1]"));
                client.Do("click " + LobbyTests.Select + "objects[2]");
                client.Until(() => client.Value(Lobby) == "狼人玩家", 10);
                Assert.NotNull(client.Sent("game", "28"));
                // Waits one second so that any disconnect dialog caused by the deliberate close
                // would have time to show.
                client.Wait(1);
                Assert.Null(client.Value(LobbyTests.Box));
            }
        }

        [Fact]
        public void AnOfflinePlayerGetsTheBadge()
        {
            // User 20002 is seat 2, matching the userNNNN-to-seat numbering in the other tests;
            // seat 1 stays online as a control.
            using (Client client = Join("1", Day(Frame("2020", "{\"user_id\":\"20002\",\"is_online\":\"0\"}", 3))))
            {
                client.Until(() => client.Value(Client.Up(Seat(client, 2)) + "/objects[3]") != null, 10);
                Assert.Null(client.Value(Client.Up(Seat(client, 1)) + "/objects[3]"));
            }
        }
    }
}
