/*
 * Checks the voice setup in three games served by a scripted server. In a normal game, the
 * speaking phase joins two voice rooms with mic and speaker open. In a second game the server
 * closes the connection partway through; after the client confirms the disconnect box and
 * reconnects into a resumed phase-700 state, it must rejoin both rooms and reopen them. In video
 * mode no rooms are joined, and the channel log must show the channel being entered and audio
 * being set.
 */
using System.Linq;
using System.Text.Json.Nodes;
using GCloudVoice = gcloud_voice.GCloudVoice;
using com.brabenor.tool;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Job C24: voice rooms and the mic by phase (avatar mode), the video channel (video mode).</summary>
    public class VoiceTests
    {
        /// <summary>
        /// HUD text at objects[3] once player 1's speaking turn begins; the first and third games
        /// wait for it.
        /// </summary>
        const string Speaking = "现在是[1号]玩家发言";

        [Fact]
        public void TheSpeakerTalksInTheVoiceRoomOrOnTheVideoChannel()
        {
            using (Client client = Join("1", ItemTests.Talk()))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == Speaking, 10);
                Assert.Equal(new[] { "LRS8888l", "LRS8888lw" }, GCloudVoice.Engine.Rooms);
                Assert.True(GCloudVoice.Engine.MicOpen && GCloudVoice.Engine.SpeakerOpen);
            }
            using (Client client = Join(s =>
            {
                Game("1", ItemTests.Talk())(s);
                // Appends a step that closes the connection after a 4 second delay, which forces
                // the disconnect path.
                s["game"]["1"].AsArray().Add(new JsonObject { ["close"] = true, ["delay"] = 4.0 });
                JsonObject resume = Frame("2027", "{\"state_data_700\":{\"state_data\":\"0|1\",\"talk_sit\":\"0\",\"next_talk_sit\":\"1\",\"time\":\"15000\"}}");
                // Clones the global payload of the game's second frame so the resume frame keeps
                // the same setup, then overrides the phase fields below.
                resume["payload"]["global"] = s["game"]["1"][1]["payload"].DeepClone();
                foreach ((string key, string value) in new[] { ("state", "700"), ("police_index", "-1"), ("day", "1"), ("dead_list_all", ""), ("on_line_users", "0,1,2,3,4,5") })
                {
                    resume["payload"]["global"][key] = value;
                }
                // Replaces the script with two scripts: the original one, and a reconnect script
                // that sends a state frame and then the resume frame.
                s["game"]["1"] = new JsonArray(s["game"]["1"].DeepClone(), new JsonArray(Frame("1001", "{\"state\":\"700\"}"), resume));
            }))
            {
                client.Until(() => client.Value(LobbyTests.Box)?.StartsWith("与服务器断开连接") == true, 12);
                client.Do("click " + LobbyTests.BoxOk);
                // A second request named "1" means the client reconnected, and the room count
                // confirms that both rooms were joined again.
                client.Until(() => client.Server.Requests.Count(r => r.Name == "1") == 2 && GCloudVoice.Engine.Rooms.Count == 2, 10);
                client.Frames(2);
                Assert.True(GCloudVoice.Engine.MicOpen && GCloudVoice.Engine.SpeakerOpen);
            }
            using (Client client = Join(s =>
            {
                Game("2", ItemTests.Talk())(s);
                // Appending ":video" to the mode switches the room to the video channel path.
                s["http"]["/sso/login"]["room_info"]["mode"] = Mode + ":video";
            }))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == Speaking, 10);
                Assert.Empty(GCloudVoice.Engine.Rooms);
                string log = DataManager.Get<KuPlay>("kuplay").GetLog();
                Assert.Contains("EnterChannel:8888", log);
                // The log's final entry sets both audio flags to True.
                Assert.EndsWith("设置音频上传=True 音频下载= True", log.Trim());
            }
        }
    }
}
