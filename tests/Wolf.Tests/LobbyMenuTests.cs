/*
 * Drives the lobby's menu panels through a scripted Client: each test logs in with
 * LobbyTests.InLobby, clicks or drags widgets by scene path, and checks displayed values, the
 * saved options file, recorded requests or recorded share calls. Paths are built from the Hud,
 * Tutorial and Options prefixes, so they follow the scene's object order. The last test reads
 * private fields by reflection to count the links the URL handler still holds.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs B18-B23: the tutorial, options, invite, what is not open yet, token errors,
    /// links.</summary>
    public class LobbyMenuTests
    {
        const string Hud = LobbyTests.Hud;
        /// <summary>
        /// Each panel prefix ends in a slash, so a child path such as objects[3] can be appended
        /// directly.
        /// </summary>
        const string Tutorial = "LobbyScene/objects[8]/";
        const string Options = "LobbyScene/objects[13]/";

        [Fact]
        public void TheTutorialTurnsItsRoleWheelAndShowsItsTextPages()
        {
            using (Client client = LobbyTests.InLobby())
            {
                client.Do("click " + Hud + "objects[3]");
                client.Do("click " + Tutorial + "objects[1]");
                Assert.StartsWith("[ffff92]▲阵营：狼人阵营", client.Value(Tutorial + "objects[3]/objects[4]"));
                client.Do("click " + Tutorial + "objects[3]/objects[2]");
                // The wheel is given 15 frames to turn before its text is read.
                client.Frames(15);
                Assert.Contains("查验一名玩家的真实身份", client.Value(Tutorial + "objects[3]/objects[4]"));
                // A 300-pixel horizontal drag on objects[8] moves the wheel to another role, and
                // its text is checked after another 15 frames.
                client.Do("drag " + Tutorial + "objects[3]/objects[8] 300 0");
                client.Frames(15);
                Assert.Contains("当猎人被狼人杀害", client.Value(Tutorial + "objects[3]/objects[4]"));
                client.Do("click " + Tutorial + "objects[3]/objects[0]");
                // After the close click the role text has no value, which the test takes as the
                // page being shut.
                Assert.Null(client.Value(Tutorial + "objects[3]/objects[4]"));

                client.Do("click " + Tutorial + "objects[5]");
                // The title widget holds a sprite name, so the win and loss page is identified by
                // that name and by one line of its text.
                Assert.Equal("toturial_title_winfail", client.Value(Tutorial + "objects[4]/objects[5]"));
                Assert.NotNull(client.Where(Tutorial + "objects[4]", "屠边局中所有神民或所有平民出局,屠城局中所有好人出局"));
                client.Do("click " + Tutorial + "objects[2]");
                Assert.NotNull(client.Where(Tutorial + "objects[4]", "游戏流程"));
                client.Do("click " + Tutorial + "objects[0]");
                // The closed panel is inactive, so it is looked up with FindAny and its own
                // activeSelf is checked.
                Assert.False(Engine.FindAny("LobbyScene/objects[8]").activeSelf);
            }
        }

        [Fact]
        public void OptionsApplyAtOnceAndAreSavedOnClose()
        {
            using (Client client = LobbyTests.InLobby())
            {
                // The one looping AudioSource on the sound manager is taken as the music, so its
                // volume shows the switch taking effect at once.
                AudioSource music = GameObject.Find("Global/SoundManager").GetComponents<AudioSource>().First(s => s.loop);
                client.Do("click " + Hud + "objects[4]");
                Assert.Equal("sprite_option_on", client.Value(Options + "objects[3]/objects[0]"));
                client.Do("click " + Options + "objects[3]/objects[0]");
                Assert.Equal(0f, music.volume);
                Assert.Equal("sprite_option_off", client.Value(Options + "objects[3]/objects[0]"));
                client.Do("click " + Options + "objects[1]/objects[0]");
                client.Wait(1);
                client.Do("click " + Options + "objects[4]");
                // The options file is read only after the panel has gone inactive, because saving
                // is expected on close.
                client.Until(() => !Engine.FindAny("LobbyScene/objects[13]").activeSelf);
                string saved = File.ReadAllText(Path.Combine(client.Data, "options"));
                // Entries are key=value lines ending in a newline: BGM=0 follows the music switch
                // turned off, and Hide_Identify=1 follows the toggle at objects[1]/objects[0].
                Assert.Contains("BGM=0\n", saved);
                Assert.Contains("Hide_Identify=1\n", saved);
            }
        }

        [Fact]
        public void InviteSharesTheImageAndTheUsersLink()
        {
            using (Client client = LobbyTests.InLobby())
            {
                // Taking the count before the click makes the wait below end only on a new share,
                // not on one left by an earlier test.
                int before = WeixinSharePlugin.Shares.Count;
                client.Do("click " + Hud + "objects[21]");
                client.Until(() => WeixinSharePlugin.Shares.Count > before);
                // Each recorded share is a JSON string, and the newest one belongs to the invite.
                JsonObject share = JsonNode.Parse(WeixinSharePlugin.Shares.Last()).AsObject();
                Assert.Equal("http://127.0.0.1:18201/start?from=10001", (string)share["Share_url"]);
                Assert.Equal("来玩狼人杀", (string)share["Share_Title"]);
                // The image path must name a file whose text is the body served for
                // /img/share.jpg, and that image must have been requested over http.
                Assert.Equal("share-image", File.ReadAllText((string)share["Share_Img_Path"]));
                Assert.NotNull(client.Sent("http", "/img/share.jpg"));
            }
        }

        [Fact]
        public void WhatIsNotOpenSaysSo()
        {
            using (Client client = LobbyTests.InLobby())
            {
                // Three HUD buttons and two lobby menu buttons must each show the same notice; the
                // box is dismissed every time so the next click reaches its button.
                foreach (string button in new[] { Hud + "objects[12]", Hud + "objects[13]", Hud + "objects[14]", "LobbyScene/objects[1]/objects[0]", "LobbyScene/objects[1]/objects[1]" })
                {
                    client.Do("click " + button);
                    Assert.Contains("敬请期待", client.Value(LobbyTests.Box));
                    client.Do("click " + LobbyTests.BoxOk);
                }
            }
        }

        [Fact]
        public void ATokenErrorSendsThePlayerBackToTheAccountView()
        {
            // The game-info poll answers first with success, then with err_code 2 and a message,
            // and it is that second answer that sends the player back.
            using (Client client = LobbyTests.InLobby(s => s["http"]["/sso/gameinfo"] = JsonNode.Parse("[{\"err_code\":\"0\",\"msg\":\"\"},{\"err_code\":\"2\",\"msg\":\"帐号在别处登录\"}]")))
            {
                // Up to 8 seconds are allowed so that the second poll has time to arrive.
                client.Until(() => client.Value(LobbyTests.Box) == "帐号在别处登录", 8);
                client.Do("click " + LobbyTests.BoxOk);
                client.Until(() => Engine.FindAny("AccountScene").activeInHierarchy);
                Assert.False(Engine.FindAny("LobbyScene").activeSelf);
            }
        }

        /// <summary>The links the URL plug-in handed on and no scene has taken yet.</summary>
        static int Waiting()
        {
            // handler is a private instance field of the UrlRecieve component on
            // Global/UrlRecieve, read by reflection.
            object handler = typeof(UrlRecieve).GetField("handler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("Global/UrlRecieve").GetComponent<UrlRecieve>());
            // list_urls is the handler's private list of pending links, so its count is the number
            // of links no scene has taken yet.
            return ((IList)typeof(UrlHandler).GetField("list_urls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler)).Count;
        }

        [Fact]
        public void ALinkIsTakenByTheLobbyWhenItNamesTheStartOrARoom()
        {
            using (Client client = LobbyTests.InLobby())
            {
                // A link with UrlType 8 and path /Start is taken at once, which leaves the list
                // empty.
                client.Do("url {\"UrlType\":8,\"path\":\"/Start\",\"mw_slk\":\"start\"}");
                Assert.Equal(0, Waiting());
                // The same type with another path stays pending, so the count rises to 1.
                client.Do("url {\"UrlType\":8,\"path\":\"/news\",\"mw_slk\":\"none\"}");
                Assert.Equal(1, Waiting());
                // A UrlType 4 link to /Start leaves the count at 1, so that link is not added to
                // the pending list.
                client.Do("url {\"UrlType\":4,\"path\":\"/Start\",\"mw_slk\":\"start\"}");
                Assert.Equal(1, Waiting());
            }
        }
    }
}
