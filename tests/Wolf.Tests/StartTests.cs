using System.IO;
using System.Linq;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs A1, A10, A11 and D5: the boot, Escape, the sounds, the local notifications.</summary>
    public class StartTests
    {
        const string Login = "AccountScene/objects[4]/";

        static AudioSource Channel(bool loop)
        {
            return GameObject.Find("Global/SoundManager").GetComponents<AudioSource>().Last(s => s.loop == loop);
        }

        [Fact]
        public void BootShowsTheVersionAndTheSavedAccount()
        {
            using (Client client = new Client(() => File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "account"), "{\"username\":\"ann\",\"password\":\"pw1\"}")))
            {
                Assert.Equal("版本号:1.0.0.1", client.Value("AccountScene/objects[0]/objects[0]"));
                Assert.Equal("ann", client.Value(Login + "objects[8]"));
                Assert.Equal("pw1", client.Value(Login + "objects[9]"));
                Assert.Equal("on", client.Value(Login + "objects[10]"));
            }
        }

        [Fact]
        public void EscapeAsksAndYesQuits()
        {
            using (Client client = new Client())
            {
                client.Do("key Escape");
                string box = "CommonScene/objects[2]/objects[1](Clone)/";
                Assert.Equal("您确定要退出游戏吗?", client.Value(box + "objects[1]"));
                client.Do("click " + box + "objects[2]");
                Assert.True(Engine.IsQuitting);
            }
        }

        [Fact]
        public void MusicAndClicksPlayAtTheOptionsVolumes()
        {
            using (Client client = new Client(() => File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "options"), "Version=1\nBGM=30\nSFX=60\n")))
            {
                Assert.Equal("BGM_Loading", Channel(true).clip.name);
                Assert.True(Channel(true).isPlaying);
                Assert.Equal(0.3f, Channel(true).volume, 3);
                client.Do("click " + Login + "objects[2]");
                Assert.Equal("SFX_Btn_Click", Channel(false).clip.name);
                Assert.Equal(0.6f, Channel(false).volume, 3);
            }
        }

        [Fact]
        public void LocalNotificationsFollowStartPauseAndResume()
        {
            using (Client client = new Client())
            {
                Assert.Equal(new long[] { 1001 }, JPushPlugin.Scheduled.Keys.ToArray());
                Assert.StartsWith("狼人杀|今晚八点", JPushPlugin.Scheduled[1001]);
                Engine.Broadcast("OnApplicationPause", true);
                Assert.Equal(new long[] { 1001, 1002 }, JPushPlugin.Scheduled.Keys.OrderBy(k => k).ToArray());
                Engine.Broadcast("OnApplicationPause", false);
                Assert.Empty(JPushPlugin.Scheduled);
            }
        }
    }
}
