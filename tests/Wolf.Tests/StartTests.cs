/*
 * Boots a bare Client, without logging in, and checks the account screen, the Escape quit box,
 * sound volumes, and local notifications. The optional action passed to Client runs before boot.
 * These tests use it to write the "account" and "options" files into Engine.PersistentDataPath,
 * which the client reads on start.
 */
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

        [Fact]
        public void BootShowsTheVersionAndTheSavedAccount()
        {
            // The saved account file holds username and password as JSON. Both are shown in the
            // login fields, and the remember toggle reads "on".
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
                // The quit question appears in a box cloned under CommonScene. Its objects[2] is
                // the button that sets Engine.IsQuitting.
                string box = "CommonScene/objects[2]/objects[1](Clone)/";
                Assert.Equal("您确定要退出游戏吗?", client.Value(box + "objects[1]"));
                client.Do("click " + box + "objects[2]");
                Assert.True(Engine.IsQuitting);
            }
        }

        [Fact]
        public void MusicAndClicksPlayAtTheOptionsVolumes()
        {
            // Options give volumes as 0-100 values: BGM=30 plays at 0.3 and SFX=60 at 0.6.
            using (Client client = new Client(() => File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "options"), "Version=1\nBGM=30\nSFX=60\n")))
            {
                // Show dumps the node as text, one "AudioSource\tclip mode volume" line per
                // source. The loading music loops from boot, and no click sound exists before the
                // first click.
                Assert.Contains("AudioSource\tBGM_Loading loop 0.3\n", client.Show("Global/SoundManager"));
                Assert.DoesNotContain("SFX_Btn_Click", client.Show("Global/SoundManager"));
                client.Do("click " + Login + "objects[2]");
                Assert.Contains("AudioSource\tSFX_Btn_Click once 0.6\n", client.Show("Global/SoundManager"));
            }
        }

        [Fact]
        public void LocalNotificationsFollowStartPauseAndResume()
        {
            using (Client client = new Client())
            {
                // Boot schedules only notification 1001.
                Assert.Equal(new long[] { 1001 }, JPushPlugin.Scheduled.Keys.ToArray());
                Assert.StartsWith("狼人杀|今晚八点", JPushPlugin.Scheduled[1001]);
                // Pausing adds 1002 and resuming clears all scheduled notifications. Keys are
                // sorted before comparing because dictionary order is not promised.
                client.Do("pause on");
                Assert.Equal(new long[] { 1001, 1002 }, JPushPlugin.Scheduled.Keys.OrderBy(k => k).ToArray());
                client.Do("pause off");
                Assert.Empty(JPushPlugin.Scheduled);
            }
        }
    }
}
