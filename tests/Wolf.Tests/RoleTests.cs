/*
 * Plays each night role against a scripted table. Join starts a client from a code that differs
 * per role case and a frame script, and an optional pair adds replies to one request name. Night
 * builds the common script: a state 300 frame, then a 2005 frame carrying the role's data. Each
 * case clicks seats or buttons, then reads the request sent as game 11 or 18 and its oprt or
 * kill_who field, where -1 means no target.
 */
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs C8-C11: the seer, the witch, the guard and the hunter at night.</summary>
    public class RoleTests
    {
        static JsonObject[] Night(string god_do)
        {
            // The state frame carries a 20000 time, and god_do becomes the 2005 frame's body.
            return new[] { State("300", "\"time\":\"20000\""), Frame("2005", god_do) };
        }

        [Fact]
        public void TheSeerLearnsGoodOrWolf()
        {
            // The extra pair answers request 11 with a 1011 frame whose data is 1, and the result
            // is shown with the werewolf icon.
            using (Client client = Join("10", Night("{\"time\":\"15000\"}"), ("11", new[] { Frame("1011", "{\"data\":\"1\"}") })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "预言家请验人", 8);
                client.Do("click " + Seat(client, 4));
                client.Until(() => client.Value("WolfScene/objects[8]/objects[0]") == "sprite_identify_werewolf", 5);
                Assert.Equal("4", client.Sent("game", "11").Fields["oprt"]);
            }
            using (Client client = Join("10", Night("{\"time\":\"15000\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "预言家请验人", 8);
                // After the objects[1] button has been clicked, the later seat click does not
                // change the sent oprt, which stays -1.
                client.Do("click WolfScene/objects[8]/objects[1]");
                client.Do("click " + Seat(client, 4));
                client.Wait(0.5f);
                Assert.Equal("-1", client.Sent("game", "11").Fields["oprt"]);
            }
        }

        [Fact]
        public void TheWitchSavesKeepsOrPoisons()
        {
            // With data DY|JY|2 the witch's hint names 3号, that is, seat index 2 shown one-based.
            using (Client client = Join("11", Night("{\"time\":\"15000\",\"data\":\"DY|JY|2\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择是否使用药水", 8);
                Assert.StartsWith("被狼杀的是[3号]玩家", client.Value("WolfScene/objects[6]/objects[3]"));
                client.Do("click WolfScene/objects[6]/objects[1]");
                client.Until(() => client.Sent("game", "11") != null);
                // objects[1] sends JY, objects[2] sends BYY, and objects[0] followed by a seat
                // sends DY with that seat, as the cases below show.
                Assert.Equal("JY", client.Sent("game", "11").Fields["oprt"]);
            }
            using (Client client = Join("11", Night("{\"time\":\"15000\",\"data\":\"DY|JY|2\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择是否使用药水", 8);
                client.Do("click WolfScene/objects[6]/objects[2]");
                client.Until(() => client.Sent("game", "11") != null);
                Assert.Equal("BYY", client.Sent("game", "11").Fields["oprt"]);
            }
            using (Client client = Join("11", Night("{\"time\":\"15000\",\"data\":\"DY|JY|2\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择是否使用药水", 8);
                client.Do("click WolfScene/objects[6]/objects[0]");
                client.Do("click " + Seat(client, 0));
                // Seat 0 is the client's own seat, so picking it only shows a hint and the next
                // pick, seat 5, is the one sent.
                Assert.Equal("不能毒杀自己", client.Value(LobbyTests.Hint));
                client.Do("click " + Seat(client, 5));
                client.Until(() => client.Sent("game", "11") != null);
                Assert.Equal("DY|5", client.Sent("game", "11").Fields["oprt"]);
            }
            // Seat 0 dies by day through a 2008 frame, then the night still sends the witch a 2005
            // frame whose data ends in -1.
            JsonObject[] dead_witch = Day(Frame("2008", "{\"death\":\"0\"}"), State("300", "\"time\":\"20000\"", 4), Frame("2005", "{\"time\":\"15000\",\"data\":\"DY|JY|-1\"}", 2), State("600", "", 2));
            using (Client client = Join("11", dead_witch))
            {
                // The test waits for night with seat 0 marked dead, then for dawn, and checks that
                // the mark is still there.
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dark" && Dead(client, 0) == "state_dead_dead", 15);
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 8);
                Assert.Equal("state_dead_dead", Dead(client, 0));
            }
        }

        [Fact]
        public void TheGuardMayNotGuardLastNightsSeatAndMayGuardNone()
        {
            // data 3 names the seat guarded the night before, so clicking seat 3 is refused with a
            // hint and nothing is sent.
            using (Client client = Join("13", Night("{\"time\":\"15000\",\"data\":\"3\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择守护的玩家", 8);
                client.Do("click " + Seat(client, 3));
                Assert.Equal("不能连续两个晚上守护同一个玩家", client.Value(LobbyTests.Hint));
                Assert.Null(client.Sent("game", "11"));
                client.Do("click " + Seat(client, 4));
                client.Until(() => client.Sent("game", "11") != null);
                Assert.Equal("4", client.Sent("game", "11").Fields["oprt"]);
            }
            using (Client client = Join("13", Night("{\"time\":\"15000\",\"data\":\"3\"}")))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择守护的玩家", 8);
                // The button at objects[7]/objects[0] guards no one and sends -1.
                client.Do("click WolfScene/objects[7]/objects[0]");
                client.Until(() => client.Sent("game", "11") != null);
                Assert.Equal("-1", client.Sent("game", "11").Fields["oprt"]);
            }
        }

        [Fact]
        public void TheHunterShootsOrWaives()
        {
            // A 2015 frame after the 600 state opens the hunter's shot.
            JsonObject[] shot = { State("300", "\"time\":\"20000\""), State("600"), Frame("2015", "{\"time\":\"15000\"}") };
            using (Client client = Join("12", shot))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择要枪杀的玩家", 8);
                client.Do("click " + Seat(client, 0));
                Assert.Equal("不能选择自己", client.Value(LobbyTests.Hint));
                client.Do("click " + Seat(client, 1));
                client.Until(() => client.Sent("game", "18") != null);
                Assert.Equal("1", client.Sent("game", "18").Fields["kill_who"]);
            }
            using (Client client = Join("12", shot))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请选择要枪杀的玩家", 8);
                client.Do("click WolfScene/objects[15]/objects[0]");
                client.Until(() => client.Sent("game", "18") != null);
                Assert.Equal("-1", client.Sent("game", "18").Fields["kill_who"]);
                // After waiving, a seat click sends no new shot, so kill_who stays -1.
                client.Do("click " + Seat(client, 1));
                client.Wait(0.5f);
                Assert.Equal("-1", client.Sent("game", "18").Fields["kill_who"]);
            }
        }
    }
}
