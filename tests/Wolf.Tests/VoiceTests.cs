using GCloudVoice = gcloud_voice.GCloudVoice;
using com.brabenor.tool;
using Xunit;
using static Wolf.Tests.Table;

namespace Wolf.Tests
{
    /// <summary>Job C24: voice rooms and the mic by phase (avatar mode), the video channel (video mode).</summary>
    public class VoiceTests
    {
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
                Game("2", ItemTests.Talk())(s);
                s["http"]["/sso/login"]["room_info"]["mode"] = Mode + ":video";
            }))
            {
                client.Until(() => client.Value(Hud + "objects[3]") == Speaking, 10);
                Assert.Empty(GCloudVoice.Engine.Rooms);
                string log = DataManager.Get<KuPlay>("kuplay").GetLog();
                Assert.Contains("EnterChannel:8888", log);
                Assert.EndsWith("设置音频上传=True 音频下载= True", log.Trim());
            }
        }
    }
}
