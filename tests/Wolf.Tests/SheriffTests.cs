/*
 * Walks through the sheriff phases with scripted tables: apply, speak, pass or quit, vote, tally,
 * talk order and badge handover. Join takes per-request reply lists, so a frame such as the 2011
 * speech can arrive only after the client's own request, and Day wraps frames into a day script.
 * Each step clicks a button on the Police panel or a seat, then waits for the game-channel request
 * it should send.
 */
using System.Text.Json.Nodes;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Job C12: the sheriff's election, speeches, vote, result, talk order and badge.</summary>
    public class SheriffTests
    {
        const string Police = "WolfScene/objects[4]/";

        [Fact]
        public void ACandidateAppliesSpeaksAndPassesOrQuits()
        {
            // The speech frame names seat 0 as the speaker, with 0 and 3 as applicants, and the
            // client then gets the objects[12] button.
            JsonObject speech = Frame("2011", "{\"talk_sit\":\"0\",\"next_police_talk\":\"3\",\"applypolice\":\"0,3\",\"giveapplyPolice\":\"\",\"time\":\"15000\"}");
            // In this case the speech comes only as a reply to request 15, that is, after
            // applying.
            using (Client client = Join("1", Day(State("601", "\"time\":\"15000\"")), ("15", new[] { Frame("1015"), speech })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "是否竞选警长", 10);
                client.Do("click " + Police + "objects[2]");
                client.Until(() => client.Sent("game", "15") != null);
                Assert.Equal("1", client.Sent("game", "15").Fields["apply"]);
                client.Until(() => client.Value(Police + "objects[12]") != null, 5);
                client.Do("click " + Police + "objects[12]");
                client.Until(() => client.Sent("game", "16") != null);
            }
            // In this case the speech is part of the day script itself, and objects[11] sends
            // request 24.
            using (Client client = Join("1", Day(State("601", "\"time\":\"15000\""), speech)))
            {
                client.Until(() => client.Value(Police + "objects[11]") != null, 10);
                client.Do("click " + Police + "objects[11]");
                client.Until(() => client.Sent("game", "24") != null);
            }
        }

        [Fact]
        public void AVoterPicksTheSheriffWhoOrdersTheTalkAndPassesTheBadge()
        {
            using (Client client = Join("1", Day(State("603", "\"time\":\"15000\",\"applypolice\":\"3,4\"")),
                ("12", new[] { Frame("1012"), Frame("2006", "{\"pick_map\":{\"0\":\"{pick_who}\",\"1\":\"3\",\"2\":\"4\"}}"), Frame("2007", "{\"new_police\":\"0\"}", 2), Frame("2016", "{\"time\":\"15000\"}") }),
                ("19", new[] { Frame("2013", "{\"time\":\"15000\"}") })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "投票选择警长", 10);
                client.Do("click " + Seat(client, 3));
                client.Until(() => client.Sent("game", "12") != null);
                Assert.Equal("3", client.Sent("game", "12").Fields["pick_who"]);
                client.Until(() => client.Show("WolfScene/objects[13]").Contains("Vote_Result_4"), 3);
                string tally = client.Show("WolfScene/objects[13]");
                // Vote_Result_3 has an entry #2 showing player_index_2, while Vote_Result_4 has no
                // entry #2.
                Assert.Contains("Vote_Result_3/objects[1](Clone)#2/objects[1]\tUISprite\tplayer_index_2", tally);
                Assert.DoesNotContain("Vote_Result_4/objects[1](Clone)#2", tally);
                client.Until(() => client.Value(Hud + "objects[3]") == "请警长决定发言顺序", 10);
                // new_police 0 is shown as [1号], the seat number one-based.
                Assert.Contains("[1号]玩家成为警长", client.Value(Hud + "objects[12]"));
                client.Do("click " + Police + "objects[7]");
                client.Until(() => client.Sent("game", "19") != null);
                // The objects[7] button sends order_way 1.
                Assert.Equal("1", client.Sent("game", "19").Fields["order_way"]);
                client.Until(() => client.Value(Hud + "objects[3]") == "请将警徽移交给一名玩家", 6);
                client.Do("click " + Seat(client, 2));
                client.Until(() => client.Sent("game", "17") != null);
                // The badge goes to the clicked seat, so give_to is its index, 2.
                Assert.Equal("2", client.Sent("game", "17").Fields["give_to"]);
            }
        }
    }
}
