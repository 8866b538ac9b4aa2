/*
 * Tests the paid cards and gifts during a speech. Talk reuses a day at the speaking state.
 * Scripted replies are keyed by request name plus an oprt query, so the time card and the vote
 * card each get their own replies; the HUD counts, timer, hint and the vote tally are checked. The
 * gift test sends a rose to a chosen seat and checks the count and hint.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs C18-C19: the time and vote cards, and gifts.</summary>
    public class ItemTests
    {
        const string Gifts = "WolfScene/objects[18]/";

        /// <summary>
        /// Seat 0, shown as [1号], is speaking, with seat 1 next.
        /// </summary>
        internal static JsonObject[] Talk()
        {
            return Day(State("700", "\"state_data\":\"0|1\""), Frame("2009", "{\"talk_sit\":\"0\",\"next_talk_sit\":\"1\",\"time\":\"15000\"}"));
        }

        [Fact]
        public void TheTimeCardExtendsTheSpeechAndTheVoteCardShowsTheVotes()
        {
            // The vote card's reply carries the same police and vote_kill records that
            // VoteResultSPK reads, so the tally can show the election and day 1.
            JsonObject votes = Frame("1025", "{\"djType\":\"spk\",\"djNumber\":\"1\",\"djDiamondNum\":\"100\",\"daoju_data\":["
                + "{\"pick_police\":{\"0\":\"3\",\"1\":\"3\"}},{\"vote_kill\":{\"0\":\"2\",\"3\":\"2\"},\"police_index\":\"3\",\"day\":\"1\"}]}");
            // The time card reply sets the count to 2, then frame 2029's dj_data ending in 40000
            // ms sets the timer to 40 seconds.
            using (Client client = Join(Game("1", Talk(),
                ("25?oprt=fyysk", new[] { Frame("1025", "{\"djType\":\"fyysk\",\"djNumber\":\"2\",\"djDiamondNum\":\"100\"}"), Frame("2029", "{\"djType\":\"fyysk\",\"dj_data\":\"0|0|40000\"}") }),
                ("25?oprt=spk", new[] { votes }))))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "现在是[1号]玩家发言", 10);
                client.Do("click " + Hud + "objects[10]");
                client.Until(() => client.Value(Hud + "objects[14]") == "剩余:2", 5);
                client.Until(() => client.Value(Hud + "objects[2]") == "40秒", 5);
                Assert.Equal("[1号]玩家使用了延时卡", client.Value(LobbyTests.Hint));

                client.Do("click " + Hud + "objects[11]");
                client.Until(() => client.Value(Hud + "objects[13]") == "剩余:1", 5);
                // Several "25" requests go out, and the last sent one carries oprt "spk".
                Assert.Equal("spk", client.Sent("game", "25").Fields["oprt"]);
                string tally = client.Show("WolfScene/objects[13]");
                Assert.Contains("竞选警长", tally);
                Assert.Contains("第1天", tally);
            }
        }

        [Fact]
        public void AGiftGoesToTheChosenSeat()
        {
            // A dawn death of seat 1 is placed before the speech. The gift request "26" is
            // answered with a count of 4 and then frame 2030 with lw_data "0|2".
            using (Client client = Join("1", Talk().Prepend(Frame("2008", "{\"death\":\"1\"}")).ToArray(), ("26", new[] { Frame("1026", "{\"djType\":\"rose\",\"lwNumber\":\"4\",\"lwDiamondNum\":\"100\"}"), Frame("2030", "{\"djType\":\"rose\",\"lw_data\":\"0|2\"}") })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "现在是[1号]玩家发言", 10);
                client.Do("click " + Hud + "objects[6]");
                // The first entry in the seat list refuses the click, so the second entry is the
                // one picked.
                Assert.False(UICamera.Run("click " + Gifts + "objects[3]/objects[4](Clone)#0/objects[1]"));
                client.Do("click " + Gifts + "objects[3]/objects[4](Clone)#1/objects[1]");
                client.Do("click " + Gifts + "objects[2]/objects[5](Clone)#6/objects[2]");
                client.Until(() => client.Sent("game", "26") != null);
                // The gift type and the chosen seat are joined by "|"; the hint shows seat 2 as
                // [3号].
                Assert.Equal("rose|2", client.Sent("game", "26").Fields["oprt"]);
                client.Until(() => client.Value(Gifts + "objects[2]/objects[5](Clone)#6/objects[3]") == "剩余:4", 5);
                client.Until(() => client.Value(LobbyTests.Hint)?.StartsWith("[1号]玩家赠送给[3号]玩家") == true, 5);
            }
        }
    }
}
