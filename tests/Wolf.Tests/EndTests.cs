/*
 * Plays a finished game from the day table: frame 2014 fills the result screen with both sides and
 * their roles, and its buttons are then checked one after another (a player's profile, the replay
 * cards, sharing and the return to the lobby).
 */
using JavaStandIn;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Job C17: the game's end and the result screen.</summary>
    public class EndTests
    {
        const string Result = "ShareUI/objects[0]/";
        /// <summary>
        /// The good side holds seats 1-4 and the wolf side seats 0 and 5, with "win" 1 for the good
        /// side. The two replay steps give the replay its cards.
        /// </summary>
        const string End = "{\"good_side\":[{\"sit\":\"1\",\"role\":\"10\"},{\"sit\":\"2\",\"role\":\"11\"},{\"sit\":\"3\",\"role\":\"2\"},{\"sit\":\"4\",\"role\":\"2\"}],"
            + "\"wolf_side\":[{\"sit\":\"0\",\"role\":\"1\"},{\"sit\":\"5\",\"role\":\"1\"}],\"win\":\"1\","
            + "\"replays\":[{\"step\":\"Night\",\"actions\":[{\"type\":\"Wolf_Do\",\"params\":\"2\"}]},{\"step\":\"Day\",\"actions\":[{\"type\":\"Dead\",\"params\":\"2\"}]}]}";

        [Fact]
        public void TheResultShowsBothSidesAndLeadsToReplayShareAndLobby()
        {
            using (Client client = Join("1", Day(Frame("2014", End))))
            {
                client.Until(() => client.Value(Result + "objects[0]") == "game_result_win", 10);
                // Clone #1 is each side's second card. On the good side that is seat 2 with role
                // 11, drawn with the witch sprite, and on the wolf side it is seat 5, a werewolf.
                Assert.Equal("sprite_identify_witch", client.Value(Result + "objects[1]/objects[10](Clone)#1/objects[2]"));
                Assert.Equal("game_result_fail", client.Value(Result + "objects[3]"));
                Assert.Equal("sprite_identify_werewolf", client.Value(Result + "objects[4]/objects[10](Clone)#1/objects[2]"));
                Assert.Contains("好人胜利", client.Value(Hud + "objects[12]"));

                client.Do("click " + Result + "objects[4]/objects[10](Clone)#1/objects[5]");
                // Tapping seat 5's card asks for user 20005's profile.
                client.Until(() => client.Sent("http", "/user/getUserInfo/")?.Fields["otherUserId"] == "20005");
                client.Do("click " + Result + "objects[9]");
                Assert.Equal("首夜", client.Value("ShareUI/objects[1]/objects[2]/objects[3](Clone)#0/objects[0]"));
                int before = WeixinSharePlugin.Shares.Count;
                client.Do("click " + Result + "objects[8]");
                // The share button is checked by the share plugin's recorded count growing.
                client.Until(() => WeixinSharePlugin.Shares.Count > before);
                client.Do("click " + Result + "objects[7]");
                client.Until(() => client.Value(LobbyTests.Hud + "objects[0]/objects[1]") == "狼人玩家");
            }
        }
    }
}
