/*
 * Drives the day phase through scripted replies. A speech and last words end through the live
 * button, an exile vote is sent and its result tallied, deaths at dawn and by the hunter mark
 * seats, a poisoned hunter cannot act, and a self-destruct waits until a frame enables its button.
 */
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs C13-C16: speeches and last words, the exile vote, deaths, the wolf's self-destruct.</summary>
    public class DayTests
    {
        /// <summary>
        /// The button clicked to end one's speech and also one's last words.
        /// </summary>
        const string Live = "WolfScene/objects[12]/objects[0]";

        [Fact]
        public void TheSpeakerPassesTheTurnAndTheLastWords()
        {
            JsonObject talk = Frame("2009", "{\"talk_sit\":\"0\",\"next_talk_sit\":\"1\",\"time\":\"15000\"}");
            JsonObject last_words = Frame("2018", "{\"cur_last_word\":\"0\",\"time\":\"15000\"}");
            // Frame 2009 hands the speech from seat 0, shown as 1号, to seat 1. The end-speech
            // request "13" is answered with last words for seat 0, and ending those sends "21".
            using (Client client = Join("1", Day(State("700", "\"state_data\":\"0|1\""), talk), ("13", new[] { last_words })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "现在是[1号]玩家发言", 10);
                client.Do("click " + Live);
                client.Until(() => client.Sent("game", "13") != null);
                client.Until(() => client.Value(Hud + "objects[3]") == "[1号]玩家发表遗言", 5);
                client.Do("click " + Live);
                client.Until(() => client.Sent("game", "21") != null);
            }
        }

        [Fact]
        public void TheExileVoteTalliesAndTheVotedOutSeatDies()
        {
            // In vote_map, seats 0 and 1 vote for seat 2 and seat 3 sends -2. The result seat 2 is
            // shown 1-based as [3号].
            JsonObject result = Frame("2010", "{\"vote_map\":{\"0\":\"2\",\"1\":\"2\",\"3\":\"-2\"},\"vote_result\":\"2\"}");
            using (Client client = Join("1", Day(State("800", "\"time\":\"15000\"")), ("14", new[] { Frame("1014"), result })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "请投票出狼人", 10);
                client.Do("click " + Seat(client, 2));
                client.Until(() => client.Sent("game", "14") != null);
                // The clicked seat index is sent as vote_who unchanged.
                Assert.Equal("2", client.Sent("game", "14").Fields["vote_who"]);
                // The tally panel must show the result before the exiled seat is marked dead.
                client.Until(() => client.Show("WolfScene/objects[13]").Contains("Vote_Result_99"), 3);
                client.Until(() => Dead(client, 2) == "state_dead_dead", 6);
                Assert.Contains("[3号]被投票出局", client.Value(Hud + "objects[12]"));
            }
        }

        [Fact]
        public void DeathsAtDawnByTheHuntersShotAndThePoisonedHunter()
        {
            // Dawn kills seats 1 and 2, shown as [2号] and [3号], then frame 2017 kills seat 4,
            // shown as [5号].
            using (Client client = Join("1", Day(Frame("2008", "{\"death\":\"1,2\"}"), Frame("2017", "{\"kill_who\":\"4\"}"))))
            {
                client.Until(() => Dead(client, 4) == "state_dead_dead", 12);
                Assert.Contains("[5号]死亡", client.Value(Hud + "objects[12]"));
                Assert.Equal("state_dead_dead", Dead(client, 1));
                Assert.Equal("state_dead_dead", Dead(client, 2));
                Assert.Contains("[2号],[3号]死亡", client.Value(Hud + "objects[12]"));
            }
            // A separate table "12": state 300 followed by frame 2021 must show the
            // can't-use-skill prompt.
            using (Client client = Join("12", new[] { State("300", "\"time\":\"20000\""), Frame("2021") }))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "无法使用技能", 10);
            }
        }

        [Fact]
        public void AWolfSelfDestructs()
        {
            // Frame 2023, with a third argument of 2, enables the self-destruct button. Request
            // "23" is answered with a 2024 naming seat 0 and then a 2026.
            using (Client client = Join("1", Day(Frame("2023", "{}", 2)), ("23", new[] { Frame("2024", "{\"sit\":\"0\"}"), Frame("2026") })))
            {
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 10);
                // UICamera.Run returns false while the button is still disabled, so an early click
                // does nothing.
                Assert.False(UICamera.Run("click " + Hud + "objects[9]"));
                client.Until(() => !client.Show(Hud + "objects[9]").Contains("disabled"), 5);
                client.Do("click " + Hud + "objects[9]");
                client.Until(() => Dead(client, 0) == "state_dead_dead", 10);
                Assert.NotNull(client.Sent("game", "23"));
                Assert.Contains("[1号]狼人自爆", client.Value(Hud + "objects[12]"));
            }
        }
    }
}
