/*
 * Covers the debug entry on the account panel. Tap clicks numbered panel buttons, and only the
 * sequence 1,2,2,2,1 shows the debug controls. From there the tests check server switching, a
 * chosen role that travels in the handshake's debug field, the M key, robot accounts that log in
 * and play a scripted game twice, and the robot touch overlay in the lobby.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs D1-D3: debug mode, the robots, the robot touch.</summary>
    public class DebugTests
    {
        const string Panel = "AccountScene/objects[3]/";
        const string Lobby = "LobbyScene/objects[7]/";

        /// <summary>
        /// Button numbers are 1-based and become 0-based child indexes, so button 1 clicks
        /// objects[0].
        /// </summary>
        static void Tap(Client client, params int[] buttons)
        {
            foreach (int button in buttons)
            {
                client.Do("click " + Panel + "objects[" + (button - 1) + "]");
            }
        }

        [Fact]
        public void TheTapSequenceOpensDebugModeAndTheChosenRoleGoesToTheTable()
        {
            using (Client client = new Client())
            {
                // The wrong sequence must not open debug mode, and it must not stop the right
                // sequence that follows from opening it.
                Tap(client, 1, 2, 2, 1);
                Assert.Null(client.Value(Panel + "objects[2]"));
                Tap(client, 1, 2, 2, 2, 1);
                Assert.NotNull(client.Value(Panel + "objects[2]"));
                client.Do("click " + Panel + "objects[4]");
                Assert.Equal("切换到服务器:", client.Value(LobbyTests.Hint));
            }
            using (Client client = new Client())
            {
                Tap(client, 1, 2, 2, 2, 1);
                client.Do("click AccountScene/objects[4]/objects[3]");
                client.Until(() => client.Value(LobbyTests.Hud + "objects[0]/objects[1]") == "狼人玩家");
                client.Do("click " + Lobby + "objects[9]");
                client.Do("click " + Lobby + "objects[2]");
                // The two lobby buttons pick the werewolf role, which the handshake below carries
                // as {"role":"1"}.
                Assert.Equal("选择角色:狼人", client.Value(LobbyTests.Hint));
                MatchTests.Enter(client);
                client.Until(() => client.Value("LobbyScene/objects[3]/objects[9]") != null);
                client.Do("click LobbyScene/objects[3]/objects[9]");
                client.Until(() => client.Sent("game", "1") != null, 15);
                Assert.Equal("{\"role\":\"1\"}", client.Sent("game", "1").Fields["debug"]);

                client.Until(() => client.Value(Hud + "objects[12]")?.Contains("游戏开始") == true, 10);
                client.Do("key M");
                // After the M key "游戏开始" appears twice, so splitting on it gives three pieces.
                client.Until(() => client.Value(Hud + "objects[12]").Split("游戏开始").Length == 3, 5);
            }
        }

        [Fact]
        public void RobotsLogInQueuePlayAndQueueAgain()
        {
            // Extends the table with states 602 and 300 and a wolf-list frame. Each kill request
            // "10" is answered with 1010 and an end frame with empty sides, so each robot game
            // finishes after one night.
            System.Action<JsonObject> scenario = s =>
            {
                JsonArray table = s["game"]["1"].AsArray();
                table.Add(State("602", "\"state_data\":\"0,3\""));
                table.Add(State("300", "\"time\":\"20000\""));
                table.Add(Frame("2012", "{\"time\":\"20000\",\"wolf_list\":\"0,5\"}"));
                s["game"]["10"] = new JsonArray(Frame("1010"), Frame("2014", "{\"good_side\":[],\"wolf_side\":[],\"win\":\"0\",\"replays\":[]}"));
            };
            using (Client client = new Client(scenario: scenario))
            {
                Tap(client, 1, 2, 2, 2, 1);
                client.Do("click " + Panel + "objects[5]");
                client.Until(() => client.Value(LobbyTests.Hud + "objects[0]/objects[1]") == "狼人玩家");
                // The first login uses the tester account, and the robot logins follow.
                Assert.Equal("tester", client.Server.Requests.First(r => r.Name == "/sso/login").Fields["username"]);
                client.Until(() => client.Server.Requests.Count(r => r.Name == "/sso/login") == 3, 5);
                // Robot logins can arrive in either order, so the names are sorted before
                // comparing.
                Assert.Equal(new[] { "robot1", "robot2" }, client.Server.Requests.Where(r => r.Name == "/sso/login").Skip(1).Select(r => r.Fields["username"]).OrderBy(n => n));
                // Two kill requests, two "24" requests and later four "8000" requests show the
                // robots played and queued again.
                client.Until(() => client.Server.Requests.Count(r => r.Name == "10") == 2, 20);
                Assert.Equal(2, client.Server.Requests.Count(r => r.Name == "24"));
                // Every robot kill targets a seat from 1 to 4.
                Assert.All(client.Server.Requests.Where(r => r.Name == "10"), r => Assert.Contains(r.Fields["kill_who"], new[] { "1", "2", "3", "4" }));
                client.Until(() => client.Server.Requests.Count(r => r.Name == "8000") == 4, 10);
            }
        }

        [Fact]
        public void TheRobotTouchTapsTheRegisteredButtons()
        {
            using (Client client = new Client())
            {
                Tap(client, 1, 2, 2, 2, 1);
                client.Do("click AccountScene/objects[4]/objects[3]");
                client.Until(() => client.Value(LobbyTests.Hud + "objects[0]/objects[1]") == "狼人玩家");
                // The overlay child is absent until the robot touch is switched on from the lobby.
                Assert.Null(client.Value("LobbyScene/objects[16]/objects[3]"));
                client.Do("click " + Lobby + "objects[0]");
                client.Until(() => client.Value("LobbyScene/objects[16]/objects[3]") != null, 10);
            }
        }
    }
}
