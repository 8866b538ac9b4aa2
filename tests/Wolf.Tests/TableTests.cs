/*
 * Joins a game already running through the static Table helpers. Join takes the player's role
 * code, frames sent after the handshake, and per-command answer frames. The tests then check the
 * "game" socket's requests, the seats, the night and day HUD, and the voice rooms held by
 * GCloudVoice.Engine. Several Until calls pass 8 as their limit to cover delayed frames and
 * periodic sends.
 */
using System.Linq;
using System.Text.Json.Nodes;
using gcloud_voice;
using UnityEngine;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Jobs C4-C7: connecting to the table, its init, night and day, the werewolves.</summary>
    public class TableTests
    {
        [Fact]
        public void TheTableConnectsShakesHandsAndPings()
        {
            // Role "1" with no extra frames: only the handshake and the table init.
            using (Client client = Join("1", new JsonObject[0]))
            {
                Assert.Equal("LRS1", client.Sent("game", "handshake").Fields["head"]);
                // The room id 8888 comes from the room_info that Table writes into the login
                // reply.
                Assert.Equal("8888", client.Sent("game", "1").Fields["room_id"]);
                Assert.Equal("10001", client.Sent("game", "1").Fields["user_id"]);
                Assert.Equal("1.0.0.1", client.Sent("game", "1").Fields["version"]);
                // Waits for the client's own command 27, which is sent without any frame prompting
                // it.
                client.Until(() => client.Sent("game", "27") != null, 8);
            }
        }

        [Fact]
        public void TheTableSeatsThePlayersAndRevealsTheRole()
        {
            using (Client client = Join("11", new JsonObject[0]))
            {
                Assert.Equal("sprite_identify_witch", client.Value("WolfScene/objects[11]/objects[0]"));
                Assert.Contains("您的身份是[女巫]", client.Value("WolfScene/objects[11]/objects[1]"));
                // Counts the dumped lines naming a player_index_ node and skips the self and other
                // variants, so each of the six seats is counted once.
                Assert.Equal(6, client.Show("WolfScene/objects[0]").Split('\n').Count(l => l.Contains("player_index_") && !l.Contains("self") && !l.Contains("other")));
                // Seats show 1-based, so seat 0 appears as [1号].
                Assert.Contains("您的身份是女巫,座位是[1号]", client.Value(Hud + "objects[12]"));
                Assert.Equal("剩余:3", client.Value(Hud + "objects[14]"));
                Assert.Contains(GameObject.Find("Global/SoundManager").GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "Role_Intro_Witch");
                // The voice room is joined one frame after the table is laid. Its name is built on
                // room 8888.
                client.Frames(1);
                Assert.Equal(new[] { "LRS8888l" }, GCloudVoice.Engine.Rooms.ToArray());
            }
        }

        [Fact]
        public void NightFallsThenDayBreaks()
        {
            // The dawn state carries a delay of 6, so the night can be checked before the Until,
            // with limit 8, sees dawn.
            using (Client client = Join("2", new[] { State("300", "\"time\":\"20000\""), State("600", "", 6) }))
            {
                client.Until(() => client.Value("WolfScene/objects[2]/objects[3]") != null);
                Assert.Equal("首夜", client.Value(Hud + "objects[1]"));
                Assert.Equal("hud_dark", client.Value(Hud + "objects[0]"));
                Assert.Contains(GameObject.Find("Global/SoundManager").GetComponents<AudioSource>(), s => s.loop && s.isPlaying && s.clip.name == "BGM_Night");
                client.Until(() => client.Value(Hud + "objects[0]") == "hud_dawn", 8);
                Assert.Equal("第1天", client.Value(Hud + "objects[1]"));
                Assert.Equal("day_dawn_top", client.Value("WolfScene/objects[10]/objects[0]"));
            }
        }

        [Fact]
        public void WerewolvesPickAVictimOrWaive()
        {
            // Command "10" is answered with 1010 and a 2004 kill map. Seat 0's choice is the
            // "{kill_who}" placeholder, and seat 1's choice is "3".
            using (Client client = Join("1", new[] { State("300", "\"time\":\"20000\""), Frame("2012", "{\"time\":\"20000\",\"wolf_list\":\"0,1\"}") },
                ("10", new[] { Frame("1010"), Frame("2004", "{\"kill_map\":{\"0\":\"{kill_who}\",\"1\":\"3\"}}") })))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == "狼人请杀人", 8);
                // As a werewolf, the client joins a second voice room with a "w" suffix and opens
                // the microphone.
                Assert.Equal(new[] { "LRS8888l", "LRS8888lw" }, GCloudVoice.Engine.Rooms.ToArray());
                Assert.True(GCloudVoice.Engine.MicOpen);
                // Tapping seat 2 sends kill_who 2. The placeholder then shows as 3号 (2 + 1), and
                // seat 1's "3" shows as 4号.
                client.Do("click " + Seat(client, 2));
                client.Until(() => client.Sent("game", "10") != null);
                Assert.Equal("2", client.Sent("game", "10").Fields["kill_who"]);
                client.Until(() => client.Value("WolfScene/objects[3]/objects[1]") == "[1号]玩家想要杀3号\\n[2号]玩家想要杀4号\\n");
                // This button sends kill_who -2. The Until polls the latest "10" request until it
                // carries that value.
                client.Do("click WolfScene/objects[3]/objects[0]");
                client.Until(() => client.Sent("game", "10").Fields["kill_who"] == "-2");
            }
        }
    }
}
