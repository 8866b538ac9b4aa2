using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs A2-A9: account login, the account file, the agreement, quick and third-party
    /// login, register, the forgotten password, log out.</summary>
    public class AccountTests
    {
        /// <summary>
        /// A path prefix ending in '/', so child widgets are addressed by appending "objects[n]";
        /// LogIn types into objects[8] and objects[9] and clicks objects[0].
        /// </summary>
        const string Login = "AccountScene/objects[4]/";
        const string Hint = "CommonScene/objects[2]/objects[2]";
        const string Box = "CommonScene/objects[2]/objects[0](Clone)/objects[1]";
        /// <summary>
        /// A ready-made command for Client.Do that reuses the lobby tests' path to the box's
        /// button.
        /// </summary>
        const string BoxOk = "click " + LobbyTests.BoxOk;

        static bool InLobby()
        {
            // The HUD may be missing before the lobby loads, so it is null-checked before its
            // active state and its UILabel text are read.
            GameObject hud = Engine.FindAny("LobbyScene/objects[0]/objects[0]/objects[1]");
            return hud != null && hud.activeInHierarchy && hud.GetComponent<UILabel>().text == "狼人玩家";
        }

        static void LogIn(Client client, string account, string password)
        {
            // A `type` command takes the widget path, a space, then the text. Each Do waits a
            // frame, runs the command, waits until UICamera is idle and then two more frames, so
            // the three steps run in this order in separate frames.
            client.Do("type " + Login + "objects[8] " + account);
            client.Do("type " + Login + "objects[9] " + password);
            client.Do("click " + Login + "objects[0]");
        }

        [Fact]
        public void AnAccountLogsInToTheLobby()
        {
            using (Client client = new Client())
            {
                LogIn(client, "ann", "pw1");
                client.Until(InLobby);
                // Sent gives the last request on that channel and path, or null, and it is looked
                // up again for each field.
                Assert.Equal("ann", client.Sent("http", "/sso/login").Fields["username"]);
                Assert.Equal("pw1", client.Sent("http", "/sso/login").Fields["password"]);
                Assert.Equal("normal", client.Sent("http", "/sso/login").Fields["type"]);
                Assert.False(Engine.FindAny("AccountScene").activeSelf);
            }
        }

        [Fact]
        public void AnEmptyFieldOrAnErrorReplyShowsABoxAndAMissingServerSaysSo()
        {
            // The scenario edits the default scenario before the server starts, so a login with
            // the password "bad" gets an error reply with code 101 and the message the box is
            // expected to show.
            using (Client client = new Client(scenario: s => s["http"]["/sso/login?password=bad"] = JsonNode.Parse("{\"err_code\":\"101\",\"msg\":\"密码错误\"}")))
            {
                // With an empty password the box shows a prompt and no /sso/login request goes
                // out, so the check is made locally.
                LogIn(client, "ann", "");
                Assert.Equal("请输入密码", client.Value(Box));
                Assert.Null(client.Sent("http", "/sso/login"));
                client.Do(BoxOk);
                client.Frames(2);
                LogIn(client, "ann", "bad");
                client.Until(() => client.Value(Box) == "密码错误");
                // With the server disposed, the next login cannot connect. Raising timeScale to 20
                // runs the game clock faster so the failure arrives within the 15-second limit.
                // timeScale is static and would carry into later tests, hence the finally.
                client.Server.Dispose();
                client.Do(BoxOk);
                Time.timeScale = 20;
                try
                {
                    LogIn(client, "ann", "pw1");
                    client.Until(() => client.Value(Box) == "无法连接到服务器,请稍后再试", 15);
                }
                finally
                {
                    Time.timeScale = 1;
                }
            }
        }

        [Fact]
        public void TheSaveToggleDecidesWhetherThePasswordIsKept()
        {
            using (Client client = new Client())
            {
                // The save toggle starts off, so only the username is written. The second Client
                // has its own data folder and turns the toggle on first, so the password is
                // written too.
                Assert.Equal("off", client.Value(Login + "objects[10]"));
                LogIn(client, "ann", "pw1");
                client.Until(InLobby);
                // The whole file is compared as a string, so both key order and the missing
                // password key count.
                Assert.Equal("{\"username\":\"ann\"}", File.ReadAllText(Path.Combine(client.Data, "account")));
            }
            using (Client client = new Client())
            {
                client.Do("click " + Login + "objects[10]");
                LogIn(client, "bob", "pw2");
                client.Until(InLobby);
                Assert.Equal("{\"username\":\"bob\",\"password\":\"pw2\"}", File.ReadAllText(Path.Combine(client.Data, "account")));
            }
        }

        [Fact]
        public void WithoutTheAgreementLoginAndRegisterDoNothing()
        {
            using (Client client = new Client())
            {
                // Clicking objects[6] turns the agreement toggle off, as the next assertion
                // confirms.
                client.Do("click " + Login + "objects[6]");
                Assert.Equal("off", client.Value(Login + "objects[6]"));
                client.Do("type " + Login + "objects[8] ann");
                client.Do("type " + Login + "objects[9] pw1");
                Assert.Contains("UIButton\tdisabled", client.Show(Login + "objects[0]"));
                // UICamera.Run is called directly because Client.Do asserts that a command
                // succeeds, and here both clicks must be refused.
                Assert.False(UICamera.Run("click " + Login + "objects[0]"));
                Assert.False(UICamera.Run("click " + Login + "objects[1]"));
                // Ten frames give any request a chance to go out before the test checks that none
                // was sent.
                client.Frames(10);
                Assert.Null(client.Sent("http", "/sso/login"));
                // Passes only if every AudioSource on the sound manager loops, meaning the refused
                // clicks left no one-shot sound.
                Assert.DoesNotContain(GameObject.Find("Global/SoundManager").GetComponents<AudioSource>(), s => !s.loop);
            }
        }

        [Fact]
        public void QuickLoginSendsTheDevice()
        {
            using (Client client = new Client())
            {
                // objects[3] is quick login. Its request carries sso_type "quick" and the engine's
                // device identifier.
                client.Do("click " + Login + "objects[3]");
                client.Until(InLobby);
                Assert.Equal("quick", client.Sent("http", "/sso/login").Fields["sso_type"]);
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, client.Sent("http", "/sso/login").Fields["device_id"]);
            }
        }

        [Fact]
        public void ThirdPartyLoginGoesThroughThePlugin()
        {
            using (Client client = new Client())
            {
                client.Do("click " + Login + "objects[4]");
                client.Until(InLobby);
                // Last throws if the plugin took no "Login" request, so this line chiefly checks
                // that one was made.
                Assert.Equal("Login", PlatformChannel.Current.Requests.Last(r => r.Key == "Login").Key);
                Assert.Equal("0", client.Sent("http", "/sso/login").Fields["type"]);
                Assert.False(string.IsNullOrEmpty(client.Sent("http", "/sso/login").Fields["access_token"]));
            }
            // The second half points the static ConfigPath at the third-party config in the same
            // folder and restores it in a finally block. Under that config the account field and
            // AccountScene/objects[5]/objects[0] show no value, and the login sends type "1"
            // instead of "0".
            string third = PlatformChannel.ConfigPath.Replace("platform.json", "platform_third.json");
            string normal = PlatformChannel.ConfigPath;
            PlatformChannel.ConfigPath = third;
            try
            {
                using (Client client = new Client())
                {
                    Assert.Null(client.Value(Login + "objects[8]"));
                    Assert.Null(client.Value("AccountScene/objects[5]/objects[0]"));
                    client.Do("click AccountScene/objects[5]/objects[1]");
                    client.Until(InLobby);
                    Assert.Equal("1", client.Sent("http", "/sso/login").Fields["type"]);
                }
            }
            finally
            {
                PlatformChannel.ConfigPath = normal;
            }
        }

        [Fact]
        public void RegisterChecksLocallyThenSendsTheCode()
        {
            using (Client client = new Client())
            {
                // In the register view, objects[2] is the phone number, objects[1] sends the code,
                // objects[3] is the code, objects[4] and objects[5] are the two passwords and
                // objects[0] submits.
                const string View = "AccountScene/objects[1]/";
                client.Do("click " + Login + "objects[1]");
                client.Do("type " + View + "objects[2] 13800000000");
                client.Do("click " + View + "objects[1]");
                client.Until(() => client.Value(Hint) == "验证码已发送到13800000000");
                client.Do("type " + View + "objects[3] 1234");
                client.Do("type " + View + "objects[4] pw1");
                client.Do("type " + View + "objects[5] pw2");
                client.Do("click " + View + "objects[0]");
                // Assert.Equal without Until, so the mismatch hint must already be showing after
                // the click, which means it is checked locally.
                Assert.Equal("两次输入密码不一致", client.Value(Hint));
                client.Do("type " + View + "objects[5] pw1");
                client.Do("click " + View + "objects[0]");
                client.Until(() => client.Value(Hint) == "注册成功");
                Assert.Equal("1234", client.Sent("http", "/sso/reg_user").Fields["verify"]);
                Assert.Equal("13800000000", client.Sent("http", "/sso/reg_user").Fields["username"]);
                // A successful registration also hides the register view.
                Assert.False(Engine.FindAny("AccountScene/objects[1]").activeSelf);
            }
        }

        [Fact]
        public void AForgottenPasswordIsReset()
        {
            using (Client client = new Client())
            {
                const string View = "AccountScene/objects[2]/";
                client.Do("click " + Login + "objects[2]");
                client.Do("type " + View + "objects[2] 13800000000");
                client.Do("click " + View + "objects[1]");
                // Here the test waits for the /sso/verify request to be recorded instead of
                // waiting for a hint.
                client.Until(() => client.Sent("http", "/sso/verify") != null);
                client.Do("type " + View + "objects[3] 4321");
                client.Do("type " + View + "objects[4] new1");
                client.Do("type " + View + "objects[5] new1");
                client.Do("click " + View + "objects[0]");
                client.Until(() => client.Value(Hint) == "密码重置成功");
                Assert.Equal("new1", client.Sent("http", "/sso/recover_pass").Fields["password"]);
            }
        }

        [Fact]
        public void LogOutFromTheLobbyOptions()
        {
            using (Client client = new Client())
            {
                LogIn(client, "ann", "pw1");
                client.Until(InLobby);
                // objects[4] opens the lobby options panel (LobbyScene/objects[13]), and its
                // objects[7] logs out. The test waits for both the scene switch and the logout
                // request, because either can come first.
                client.Do("click LobbyScene/objects[0]/objects[4]");
                client.Do("click LobbyScene/objects[13]/objects[7]");
                client.Until(() => Engine.FindAny("AccountScene").activeInHierarchy);
                client.Until(() => client.Sent("http", "/sso/logout") != null);
                Assert.Equal("token-10001", client.Sent("http", "/sso/logout").Fields["user_token"]);
                Assert.False(Engine.FindAny("LobbyScene").activeSelf);
            }
        }
    }
}
