/*
 * Checks the lobby after login. InLobby builds a Client with an optional scenario edit, clicks
 * quick login and waits for the nickname; the other test classes reuse it along with the shared
 * path constants. A scenario is a JSON object keyed by channel and request name, and each test
 * changes only the reply it needs before the client starts. Assertions read widget values by scene
 * path, requests recorded by the fake server, backpack data, and engine state such as audio
 * sources and active objects.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using com.brabenor.tool;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs B1-B10: the lobby start, create character, keep-alive, notices, badges,
    /// profiles, charm, edit profile, the avatar album.</summary>
    public class LobbyTests
    {
        /// <summary>
        /// These paths are shared with the other test classes: Box and BoxOk are the message box
        /// clone's text and its button, and Select is the prefix of the confirm dialog clone.
        /// </summary>
        public const string Hud = "LobbyScene/objects[0]/";
        public const string Hint = "CommonScene/objects[2]/objects[2]";
        public const string Box = "CommonScene/objects[2]/objects[0](Clone)/objects[1]";
        public const string BoxOk = "CommonScene/objects[2]/objects[0](Clone)/objects[2]";
        public const string Select = "CommonScene/objects[2]/objects[1](Clone)/";
        /// <summary>
        /// Self is the player's own profile panel, and Other is the panel for another user.
        /// </summary>
        const string Self = "ShareUI/objects[2]/";
        const string Other = "ShareUI/objects[3]/";

        /// <summary>A client logged in (quick login) and in the lobby with its profile loaded.</summary>
        public static Client InLobby(System.Action<JsonObject> scenario = null)
        {
            // scenario, when given, edits the server's scripted replies before the client starts,
            // so it can change anything the login path reads.
            Client client = new Client(scenario: scenario);
            client.Do("click AccountScene/objects[4]/objects[3]");
            // The lobby counts as ready once the HUD nickname shows the name from the scenario's
            // profile reply.
            client.Until(() => client.Value(Hud + "objects[0]/objects[1]") == "狼人玩家");
            return client;
        }

        [Fact]
        public void TheLobbyShowsTheProfileTheBagAndTheMenu()
        {
            using (Client client = InLobby())
            {
                // Every expected value here comes from the default scenario's replies, so editing
                // that scenario means editing these assertions.
                Assert.Equal("createrole_touxiang_2", client.Value(Hud + "objects[0]/objects[0]"));
                Assert.Equal("100", client.Value(Hud + "objects[0]/objects[2]"));
                Assert.Equal("10001", client.Value(Hud + "objects[0]/objects[3]"));
                Assert.Equal("57%", client.Value(Hud + "objects[7]"));
                Assert.Equal("3", client.Value(Hud + "objects[8]"));
                Assert.Equal("120/80", client.Value(Hud + "objects[16]"));
                // The bag is queried twice, with category 0 and then category 1, and the order is
                // asserted.
                Assert.Equal(new[] { "0", "1" }, client.Server.Requests.Where(r => r.Name == "/bag/numbers").Select(r => r.Fields["category"]));
                Assert.NotNull(Engine.FindAny("LobbyScene/objects[1]/objects[5]/nanzhujue_l(Clone)"));
                // The lobby music is the looping source that is playing a clip named BGM_Lobby.
                Assert.Contains(GameObject.Find("Global/SoundManager").GetComponents<AudioSource>(), s => s.loop && s.isPlaying && s.clip.name == "BGM_Lobby");
            }
        }

        [Fact]
        public void ANewAccountCreatesItsCharacterFirst()
        {
            // A login reply with status 1 marks a new account, so the character view opens before
            // the lobby does.
            using (Client client = new Client(scenario: s => s["http"]["/sso/login"]["status"] = "1"))
            {
                const string View = "LobbyScene/objects[6]/";
                client.Do("click AccountScene/objects[4]/objects[3]");
                client.Until(() => client.Value(View + "objects[7]") != null);
                // Confirming with an empty nickname only shows a prompt box, which must be
                // dismissed before the next click.
                client.Do("click " + View + "objects[8]");
                Assert.Equal("请输入昵称", client.Value(Box));
                client.Do("click " + BoxOk);
                // Clicking objects[4] before typing the name is what leads to sex 2 being sent in
                // /char/create.
                client.Do("click " + View + "objects[4]");
                client.Do("type " + View + "objects[7] 阿狼");
                client.Do("click " + View + "objects[8]");
                client.Until(() => client.Value(Hud + "objects[0]/objects[1]") == "狼人玩家");
                Assert.Equal("阿狼", client.Sent("http", "/char/create").Fields["nickname"]);
                Assert.Equal("2", client.Sent("http", "/char/create").Fields["sex"]);
                Assert.False(Engine.FindAny("LobbyScene/objects[6]").activeSelf);
            }
        }

        [Fact]
        public void TheKeepAlivePingsAndATimeOutReloadsTheProfile()
        {
            using (Client client = InLobby(s =>
            {
                // A ping interval of 1 and a timeout of 3 keep the keep-alive cycle short enough
                // for the waits below.
                s["http"]["/sso/login"]["config"]["web_liveping"] = 1;
                s["http"]["/sso/login"]["config"]["web_timeout"] = 3;
                // The ping answers twice with a message and then with null, and the null answer is
                // followed by a second getUserInfo, the profile reload.
                s["http"]["/live/ping"] = JsonNode.Parse("[{\"err_code\":\"0\",\"msg\":\"在线\"},{\"err_code\":\"0\",\"msg\":\"在线\"},null]");
            }))
            {
                client.Until(() => client.Value(Hint) == "在线");
                // Two getUserInfo requests are expected in total, the first from login and the
                // second from the reload, with up to 15 seconds allowed.
                client.Until(() => client.Server.Requests.Count(r => r.Name == "/user/getUserInfo/") == 2, 15);
                // At least three pings must have been sent, which covers the null reply.
                Assert.True(client.Server.Requests.Count(r => r.Name == "/live/ping") >= 3);
            }
        }

        [Fact]
        public void NoticesRollAcrossTheMarquee()
        {
            using (Client client = InLobby())
            {
                client.Until(() => client.Value("LobbyScene/objects[2]/label_text") == "欢迎来到狼人杀");
                // The marquee must move on to the second notice within 15 seconds.
                client.Until(() => client.Value("LobbyScene/objects[2]/label_text") == "今晚八点开黑", 15);
            }
        }

        [Fact]
        public void UnreadBadgesFollowTheGameInfoPoll()
        {
            // Two game-info replies are scripted: the first sets f_remark and the second sets
            // m_remark, so the two badges swap.
            using (Client client = InLobby(s => s["http"]["/sso/gameinfo"] = JsonNode.Parse(
                "[{\"err_code\":\"0\",\"msg\":\"\",\"f_remark\":true,\"f_notice_remark\":false,\"m_remark\":false},{\"err_code\":\"0\",\"msg\":\"\",\"f_remark\":false,\"f_notice_remark\":false,\"m_remark\":true}]")))
            {
                client.Until(() => client.Value(Hud + "objects[17]") != null);
                // While the first answer holds, objects[18] has no value; the later answer shows
                // it and clears objects[17].
                Assert.Null(client.Value(Hud + "objects[18]"));
                client.Until(() => client.Value(Hud + "objects[18]") != null, 8);
                Assert.Null(client.Value(Hud + "objects[17]"));
            }
        }

        [Fact]
        public void OwnProfileShowsRecordsByMatchTypeAndCloses()
        {
            using (Client client = InLobby())
            {
                client.Do("click " + Hud + "objects[1]");
                Assert.Equal("[ffff92]ID:[-]10001", client.Value(Self + "objects[2]/objects[0]/objects[3]"));
                Assert.Equal("[ffff92]称号:[-] 萌萌小新手", client.Value(Self + "objects[2]/objects[3]"));
                Assert.Equal("5", client.Value(Self + "objects[2]/objects[5]"));
                Assert.Equal("[ffff92]15胜[-]  11败", client.Value(Self + "objects[3]/objects[1]"));
                Assert.Equal("100", client.Value(Self + "objects[3]/objects[7]"));
                Assert.Equal("[ffff92]我想找  :[-] 小姐姐", client.Value(Self + "objects[4]/objects[0]"));
                // Show dumps the subtree one widget per line, and exactly six of those lines carry
                // a sprite_identify_ name.
                Assert.Equal(6, client.Show(Self + "objects[3]/objects[9]").Split('\n').Count(l => l.Contains("sprite_identify_")));
                // Typing a match type into the selector switches the win and loss line to that
                // type's counts.
                client.Do("type " + Self + "objects[3]/objects[0] 排位赛");
                Assert.Equal("[ffff92]4胜[-]  3败", client.Value(Self + "objects[3]/objects[1]"));
                client.Do("click " + Self + "objects[0]");
                Assert.False(Engine.FindAny("ShareUI/objects[2]").activeSelf);
            }
        }

        [Fact]
        public void AFriendsProfileOffersToAddThem()
        {
            using (Client client = InLobby())
            {
                client.Do("click " + Hud + "objects[2]");
                client.Until(() => client.Where("LobbyScene/objects[10]", "阿狸") != null);
                // Where finds the label by its text, and Up gives its parent path, so objects[0]
                // under that path is the row's button.
                string row = Client.Up(client.Where("LobbyScene/objects[10]", "阿狸"));
                client.Do("click " + row + "/objects[0]");
                client.Until(() => client.Value(Other + "objects[2]/objects[0]/objects[1]") == "玩家20001");
                // The other user's profile is requested with their ID as otherUserId.
                Assert.Equal("20001", client.Sent("http", "/user/getUserInfo/").Fields["otherUserId"]);
                client.Do("click " + Other + "objects[5]/objects[0]");
                client.Until(() => client.Value(Hint) == "好友申请已发送");
                Assert.Equal("20001", client.Sent("http", "/friend/apply").Fields["friend_id"]);
            }
        }

        [Fact]
        public void CharmShowsTheTotalsAndTheGifts()
        {
            using (Client client = InLobby())
            {
                client.Do("click " + Hud + "objects[1]");
                client.Do("click " + Self + "objects[2]/objects[7]");
                // The test waits for the charm total; objects[2] lists the gift items and
                // objects[5] the log of gifts received.
                client.Until(() => client.Value("ShareUI/objects[4]/objects[7]") == "5");
                Assert.Equal("x5", client.Value(Client.Up(client.Where("ShareUI/objects[4]/objects[2]", "item_icon_rose")) + "/objects[1]"));
                string gift = Client.Up(client.Where("ShareUI/objects[4]/objects[5]", "赠送者阿狸"));
                Assert.Equal("2026-12-13 20:00", client.Value(gift + "/objects[3]"));
                // Charm is requested for the player's own ID, 10001.
                Assert.Equal("10001", client.Sent("http", "/user/charm").Fields["otherUserId"]);
            }
        }

        [Fact]
        public void EditingTheProfileSendsFriendInfoTitleAndANewNickname()
        {
            // The player's own title is set to -1, and the title button is checked as disabled
            // until a title toggle is picked.
            using (Client client = InLobby(s => s["http"]["/user/getUserInfo/?otherUserId=10001"]["playertitle"] = "-1"))
            {
                const string Modify = "ShareUI/objects[5]/";
                client.Do("click " + Hud + "objects[1]");
                client.Do("click " + Self + "objects[2]/objects[6]");
                client.Do("click " + Modify + "objects[2]/objects[1]");
                // The row whose label reads 小哥哥 is found, and its objects[1] child is clicked to
                // pick it.
                client.Do("click " + Client.Up(client.Where(Modify + "objects[2]/objects[1]", "小哥哥")) + "/objects[1]");
                client.Do("type " + Modify + "objects[2]/objects[7] 来玩吧");
                client.Do("click " + Modify + "objects[2]/objects[0]");
                client.Until(() => client.Sent("http", "/user/updateMkInfo") != null);
                Assert.Equal("小哥哥", client.Sent("http", "/user/updateMkInfo").Fields["mftype"]);
                // The address is not entered by this test; it comes from the scenario's profile
                // and is sent back unchanged.
                Assert.Equal("北京,海淀", client.Sent("http", "/user/updateMkInfo").Fields["address"]);
                client.Until(() => client.Value(Self + "objects[4]/objects[0]") == "[ffff92]我想找  :[-] 小哥哥");

                Assert.Contains("UIButton\tdisabled", client.Show(Modify + "objects[1]/objects[0]"));
                client.Do("click " + Modify + "objects[1]/objects[2]/Toggle_0/objects[0]");
                client.Do("click " + Modify + "objects[1]/objects[0]");
                client.Until(() => client.Sent("http", "/user/updateTitle/") != null);
                // Picking Toggle_0 sends title 0, in a field spelled playertiltle.
                Assert.Equal("0", client.Sent("http", "/user/updateTitle/").Fields["playertiltle"]);

                client.Do("type " + Modify + "objects[0]/objects[0] 新名字");
                client.Do("click " + Modify + "objects[0]/objects[1]");
                // Renaming uses a rename card, so a confirm dialog appears before the request is
                // sent.
                Assert.Equal("确定使用改名卡吗?", client.Value(Select + "objects[1]"));
                client.Do("click " + Select + "objects[2]");
                client.Until(() => client.Value(Hud + "objects[0]/objects[1]") == "新名字");
                Assert.Equal("新名字", client.Sent("http", "/user/updateNickname").Fields["nickname"]);
                // After the rename, the backpack's prop count for gmk is 0.
                Assert.Equal(0, DataManager.Get<Backpack>("backpack").GetItemTotalNumber(Backpack.Category.Prop, "gmk"));
            }
            // Here the category 0 bag list is empty, so the rename stops at a box and no nickname
            // request is sent.
            using (Client client = InLobby(s => s["http"]["/bag/numbers?category=0"]["list"] = new JsonArray()))
            {
                client.Do("click " + Hud + "objects[1]");
                client.Do("click " + Self + "objects[2]/objects[6]");
                client.Do("type ShareUI/objects[5]/objects[0]/objects[0] 新名字");
                client.Do("click ShareUI/objects[5]/objects[0]/objects[1]");
                Assert.Equal("改名卡不足,请前往道具商城购买", client.Value(Box));
                Assert.Null(client.Sent("http", "/user/updateNickname"));
            }
        }

        [Fact]
        public void TheAlbumSetsANewHead()
        {
            using (Client client = InLobby())
            {
                const string Album = "ShareUI/objects[7]/";
                client.Do("click " + Hud + "objects[1]");
                client.Do("click " + Self + "objects[2]/objects[9]");
                string pick = Client.Up(client.Where(Album + "objects[2]", "createrole_touxiang_6"));
                client.Do("click " + pick + "/objects[0]");
                client.Do("click " + Album + "objects[5]");
                client.Until(() => client.Value(Hud + "objects[0]/objects[0]") == "createrole_touxiang_6");
                // Picking createrole_touxiang_6 sends headimg D:5.
                Assert.Equal("D:5", client.Sent("http", "/user/updateHeadImg").Fields["headimg"]);
                Assert.Equal("createrole_touxiang_6", client.Value(Self + "objects[2]/objects[0]/objects[0]"));
                client.Do("click " + Self + "objects[2]/objects[9]");
                // The album button at objects[4] only shows a hint.
                client.Do("click " + Album + "objects[4]");
                Assert.Equal("相册即将开放!", client.Value(Hint));
            }
        }
    }
}
