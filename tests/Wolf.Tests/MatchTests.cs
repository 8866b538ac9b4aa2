/*
 * Tests the match flow from the lobby. Enter opens the mode panel, starts the queue and waits for
 * the 8000 request. Queue rewrites the scenario's scripted 8000 reply so that a test keeps only
 * its first frames and appends its own, steering the queue toward a ban, a re-queue, a cancel or
 * another login. Assertions check the requests sent on the match and game channels and what the
 * menu, room and table show.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs C1-C3: the match queue, the ready check and the match's outcome.</summary>
    public class MatchTests
    {
        const string Menu = "LobbyScene/objects[1]/";
        const string Modes = "LobbyScene/objects[16]/";
        const string Room = "LobbyScene/objects[3]/";
        const string Loaded = "WolfScene/objects[11]/objects[0]";

        /// <summary>The queue's answer to 8000: the scenario's first frames, or the given ones.</summary>
        static System.Action<JsonObject> Queue(int take, params JsonObject[] more)
        {
            // Take keeps the first `take` frames, and each is deep-cloned because a JsonNode can
            // have only one parent while the old array still owns them.
            return s => s["match"]["8000"] = new JsonArray(s["match"]["8000"].AsArray().Take(take).Select(f => f.DeepClone()).Concat(more).ToArray());
        }

        internal static void Enter(Client client)
        {
            client.Do("click " + Menu + "objects[2]");
            client.Do("click " + Modes + "objects[3]");
            client.Until(() => client.Sent("match", "8000") != null);
        }

        [Fact]
        public void TheQueueTakesTheModeShowsTheTimerAndIsLeftOrRefused()
        {
            using (Client client = LobbyTests.InLobby(Queue(2)))
            {
                client.Do("click " + Menu + "objects[2]");
                client.Do("click " + Modes + "objects[8]/Toggle_1/objects[0]");
                // Run returns false here, so the click on Toggle_1 in the second option group is
                // not carried out.
                Assert.False(UICamera.Run("click " + Modes + "objects[9]/Toggle_1/objects[0]"));
                client.Do("click " + Modes + "objects[3]");
                client.Until(() => client.Value(Menu + "objects[4]") == "00:00");
                // The chosen mode is sent as a single field joined by bars, together with the
                // user's token.
                Assert.Equal("normal|12|avatar", client.Sent("match", "8000").Fields["mode"]);
                Assert.Equal("token-10001", client.Sent("match", "8000").Fields["token"]);
                // While queued, the match button is hidden and the timer shows; leaving the queue
                // swaps them back.
                Assert.Null(client.Value(Menu + "objects[2]"));
                client.Wait(0.5f);
                client.Do("click " + Menu + "objects[3]");
                Assert.NotNull(client.Value(Menu + "objects[2]"));
                Assert.Null(client.Value(Menu + "objects[4]"));
            }
            // Frame 8100 with is_ban 1 and estimate 90000 gives a box reading 01:30, since 90000
            // ms is one minute thirty seconds.
            using (Client client = LobbyTests.InLobby(Queue(0, Table.Frame("8100", "{\"is_ban\":\"1\",\"estimate\":\"90000\"}"))))
            {
                Enter(client);
                client.Until(() => client.Value(LobbyTests.Box) == "由于您在过去比赛中未准备，在01:30秒内不能匹配");
                Assert.NotNull(client.Value(Menu + "objects[2]"));
            }
        }

        [Fact]
        public void TheReadyCheckMarksTheReadyAndTheMatchOpensTheTable()
        {
            using (Client client = LobbyTests.InLobby())
            {
                Enter(client);
                // Seats are clones suffixed #index, and the wait ends when the sixth seat, #5,
                // shows 玩家6.
                client.Until(() => client.Value(Room + "objects[2]/objects[3](Clone)#5/objects[1]") == "玩家6");
                Assert.Equal("sprite_identify_guard", client.Value(Room + "objects[0]/objects[1](Clone)#2/objects[0]"));
                // Seat 0 has no ready mark until the ready click has been answered.
                Assert.Null(client.Value(Room + "objects[2]/objects[3](Clone)#0/objects[3]"));
                client.Do("click " + Room + "objects[9]");
                client.Until(() => client.Sent("match", "8001") != null);
                Assert.Equal("p1", client.Sent("match", "8001").Fields["prepare_id"]);
                Assert.Equal("1", client.Sent("match", "8001").Fields["ready"]);
                client.Until(() => client.Value(Room + "objects[2]/objects[3](Clone)#0/objects[3]") != null, 5);
                // The table counts as loaded once this label has text, and the game channel's
                // request 1 carries the room id.
                client.Until(() => !string.IsNullOrEmpty(client.Value(Loaded)), 15);
                Assert.Equal("8888", client.Sent("game", "1").Fields["room_id"]);
            }
        }

        [Fact]
        public void ACancelledOrLostMatchQueuesAgainAPunishmentHintsAnotherLoginEndsIt()
        {
            // match_code 1 and 4 both put the client back in the queue, so a second 8000 request
            // goes out.
            foreach (string code in new[] { "1", "4" })
            {
                using (Client client = LobbyTests.InLobby(Queue(1, Table.Frame("8804", "{\"match_code\":\"" + code + "\"}"))))
                {
                    Enter(client);
                    client.Until(() => client.Server.Requests.Count(r => r.Name == "8000") == 2, 5);
                    Assert.EndsWith("重新回到匹配队列", client.Value(LobbyTests.Hint));
                }
            }
            using (Client client = LobbyTests.InLobby(Queue(1, Table.Frame("8804", "{\"match_code\":\"3\"}"))))
            {
                Enter(client);
                // match_code 3 cancels the match: one second later there is still only one 8000
                // request and the match button is back.
                client.Until(() => client.Value(LobbyTests.Hint) == "由于您没有准备，取消匹配", 5);
                client.Wait(1);
                Assert.Equal(1, client.Server.Requests.Count(r => r.Name == "8000"));
                Assert.NotNull(client.Value(Menu + "objects[2]"));
            }
            // Frame 8801 brings up the other-login box, and OK returns the client to the account
            // scene's login button.
            using (Client client = LobbyTests.InLobby(Queue(1, Table.Frame("8801"))))
            {
                Enter(client);
                client.Until(() => client.Value(LobbyTests.Box) == "您的帐号已在别处登录(100)", 5);
                client.Do("click " + LobbyTests.BoxOk);
                client.Until(() => client.Value("AccountScene/objects[4]/objects[3]") != null, 10);
            }
        }
    }
}
