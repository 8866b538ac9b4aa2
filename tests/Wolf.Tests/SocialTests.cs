/*
 * Covers lobby features that talk to the fake HTTP server: game records and their replay, the
 * friends panel, friend permissions, and mail. Some scenario callbacks replace an answer with a
 * JsonArray of replies. A record opened twice and a mail list paged twice then get different data.
 * Lookups use "(Clone)#n" paths to pick the n-th cloned row, and Where to find a row by its text.
 * Sent returns the latest request to a route; the polls on /friend/audit and /mail/list rely on
 * this.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>Jobs B11-B15: records and a record's result, the replay, friends, friend
    /// permissions, mail.</summary>
    public class SocialTests
    {
        /// <summary>
        /// Shared prefixes for the HUD, friends panel and mail panel. Each ends in "/" so child
        /// paths can be appended directly.
        /// </summary>
        const string Hud = LobbyTests.Hud;
        const string Friends = "LobbyScene/objects[10]/";
        const string Mail = "LobbyScene/objects[15]/";

        [Fact]
        public void ARecordOpensItsResultAndItsReplay()
        {
            using (Client client = LobbyTests.InLobby(s =>
            {
                // Keeps the stock record reply as the first answer and builds a second one from a
                // deep copy. Editing the copy leaves the first answer unchanged.
                JsonObject six = s["http"]["/user/findHistoryGameByGameId"].AsObject();
                JsonObject seven = six.DeepClone().AsObject();
                // matchUsers and replays are JSON text inside string fields, so they are edited by
                // string replacement. Replacing "}]" inserts a seventh player before the closing
                // bracket. This works only while "}]" appears once, at the end.
                seven["matchUsers"] = ((string)six["matchUsers"]).Replace("}]", "}, {\"nickname\": \"玩家7\", \"head\": \"D:6\", \"avater\": \"a\", \"sex\": \"1\", \"user_id\": \"20006\", \"sit\": \"6\"}]");
                // Puts a seat 6 entry at the front of good_side in the copy's replay text.
                seven["replays"] = ((string)six["replays"]).Replace("\"good_side\": [", "\"good_side\": [{\"sit\": \"6\", \"role\": \"12\"}, ");
                s["http"]["/user/findHistoryGameByGameId"] = new JsonArray(six.DeepClone(), seven);
            }))
            {
                client.Do("click " + Hud + "objects[6]");
                // Waits for the first record row to fill in, because the list loads over HTTP
                // after the click.
                client.Until(() => client.Value("LobbyScene/objects[9]/objects[3]/objects[1](Clone)#0/objects[4]") == "6人屠边局");
                Assert.Equal("sprite_record_win", client.Value("LobbyScene/objects[9]/objects[3]/objects[1](Clone)#0/objects[0]"));
                client.Do("click LobbyScene/objects[9]/objects[3]/objects[1](Clone)#0/objects[5]");
                client.Until(() => client.Value("ShareUI/objects[0]/objects[0]") == "game_result_win");
                // The result view asks for the record by game_id, which must be 501.
                Assert.Equal("501", client.Sent("http", "/user/findHistoryGameByGameId").Fields["game_id"]);
                Assert.Equal("sprite_identify_prophet", client.Value("ShareUI/objects[0]/objects[1]/objects[10](Clone)#1/objects[2]"));
                Assert.Equal("game_result_fail", client.Value("ShareUI/objects[0]/objects[3]"));

                client.Do("click ShareUI/objects[0]/objects[9]");
                Assert.Equal("首夜", client.Value("ShareUI/objects[1]/objects[2]/objects[3](Clone)#0/objects[0]"));
                // The expected text holds a literal backslash-n, not a newline, so the label shows
                // the escape sequence as received.
                Assert.Equal("参与竞选:[1号],[4号]\\n竞选结果:[4号]当选警长", client.Value("ShareUI/objects[1]/objects[2]/objects[3](Clone)#1/objects[1]"));
                Assert.Equal("死亡讯息:[2号],[6号]死亡\\n公投讯息:无人被公投出局", client.Value("ShareUI/objects[1]/objects[2]/objects[3](Clone)#4/objects[1]"));
                Assert.Equal("sprite_identify_werewolf", client.Value("ShareUI/objects[1]/objects[6]/objects[8](Clone)#2/objects[2]"));

                // Closes the replay and the result view, then opens the same record again, which
                // gets the second reply with the added seventh player.
                client.Do("click ShareUI/objects[1]/objects[0]");
                client.Do("click ShareUI/objects[0]/objects[13]");
                client.Do("click LobbyScene/objects[9]/objects[3]/objects[1](Clone)#0/objects[5]");
                client.Until(() => client.Value("ShareUI/objects[0]/objects[0]") == "game_result_win");
                client.Do("click ShareUI/objects[0]/objects[9]");
                Assert.Equal("sprite_identify_hunter", client.Value("ShareUI/objects[1]/objects[6]/objects[8](Clone)#2/objects[2]"));
            }
        }

        [Fact]
        public void FriendsListsAuditsDeletesNoticesAndLoadsMore()
        {
            // Sets the panel reply's total to 12, which the online header shows as the
            // denominator.
            using (Client client = LobbyTests.InLobby(s => s["http"]["/friend/panel"]["total"] = 12))
            {
                client.Do("click " + Hud + "objects[2]");
                client.Until(() => client.Value(Friends + "objects[6]") == "[FDFF91FF]在线好友:[-]1/12");
                // Dragging the list by 300 triggers a further page load, so a second /friend/panel
                // request is awaited. Its pageSize must differ from 10.
                client.Do("drag " + Friends + "objects[7] 0 300");
                client.Until(() => client.Server.Requests.Count(r => r.Name == "/friend/panel") == 2);
                Assert.NotEqual("10", client.Sent("http", "/friend/panel").Fields["pageSize"]);

                string xiaoming = Client.Up(client.Where(Friends, "小明"));
                // Picks the friend's row, deletes it, and confirms in the shared Select dialog.
                // The friend_id 20002 then appears in /friend/delete.
                client.Do("click " + xiaoming + "/objects[6]");
                client.Do("click " + Friends + "objects[10]");
                client.Do("click " + LobbyTests.Select + "objects[2]");
                client.Until(() => client.Sent("http", "/friend/delete") != null);
                Assert.Equal("20002", client.Sent("http", "/friend/delete").Fields["friend_id"]);

                client.Do("click " + Friends + "objects[2]");
                client.Until(() => client.Where(Friends, "路人甲") != null);
                client.Do("click " + Friends + "objects[3]");
                client.Until(() => client.Sent("http", "/friend/audit") != null);
                Assert.Equal("1", client.Sent("http", "/friend/audit").Fields["status"]);
                Assert.Equal("20003", client.Sent("http", "/friend/audit").Fields["friend_id"]);
                client.Do("click " + Friends + "objects[4]");
                client.Until(() => client.Sent("http", "/friend/audit").Fields["status"] == "-1");

                // Opening the notice list both shows the notice and marks notice 1 read. The
                // delete button then sends that same id in ids.
                client.Do("click " + Friends + "objects[13]");
                client.Until(() => client.Where(Friends, "阿狸同意了你的好友申请") != null);
                client.Until(() => client.Sent("http", "/friend/noticeRead") != null);
                Assert.Equal("1", client.Sent("http", "/friend/noticeRead").Fields["notice_id"]);
                client.Do("click " + Friends + "objects[15]");
                client.Until(() => client.Sent("http", "/friend/delNotice") != null);
                Assert.Equal("1", client.Sent("http", "/friend/delNotice").Fields["ids"]);
            }
        }

        [Fact]
        public void FriendPermissionsAreReadAndSaved()
        {
            using (Client client = LobbyTests.InLobby())
            {
                client.Do("click " + Hud + "objects[2]");
                client.Do("click " + Friends + "objects[11]");
                // Waits until the permission dialog has loaded its values, so the toggle below
                // acts on read state, not on defaults.
                client.Until(() => client.Value("LobbyScene/objects[11]/objects[2]") != null);
                client.Do("click LobbyScene/objects[11]/objects[3]/objects[2]");
                // After one toggle, saving sends permission 2 and lPermission 1.
                client.Do("click LobbyScene/objects[11]/objects[2]");
                client.Until(() => client.Sent("http", "/friend/permission") != null);
                Assert.Equal("2", client.Sent("http", "/friend/permission").Fields["permission"]);
                Assert.Equal("1", client.Sent("http", "/friend/permission").Fields["lPermission"]);
            }
        }

        [Fact]
        public void MailIsReadClaimedDeletedAndPaged()
        {
            using (Client client = LobbyTests.InLobby(s =>
            {
                // Adds mails 3 through 10 to the stock first page, so the list is long enough to
                // page. The second reply is an empty list, which ends paging.
                JsonObject page = s["http"]["/mail/list"].AsObject();
                for (int id = 3; id <= 10; id++)
                {
                    page["list"].AsArray().Add(JsonNode.Parse("{\"id\":" + id + ",\"title\":\"通知" + id + "\",\"type\":0,\"state\":1}"));
                }
                s["http"]["/mail/list"] = new JsonArray(page.DeepClone(), JsonNode.Parse("{\"err_code\":\"0\",\"msg\":\"\",\"list\":[]}"));
            }))
            {
                client.Do("click " + Hud + "objects[5]");
                string welcome = Client.Up(client.Where(Mail, "欢迎"));
                // An unread mail shows the unreaded sprite. Opening it sends /mail/read with its
                // id and switches the sprite to readed.
                Assert.Equal("sprite_mail_unreaded", client.Value(welcome + "/objects[3]"));
                client.Do("click " + welcome + "/objects[4]");
                client.Until(() => client.Sent("http", "/mail/read") != null);
                Assert.Equal("1", client.Sent("http", "/mail/read").Fields["mail_id"]);
                Assert.Equal("sprite_mail_readed", client.Value(welcome + "/objects[3]"));
                Assert.StartsWith("欢迎来到狼人杀", client.Value(Mail + "objects[5]/objects[6]"));
                // Deleting from the open mail removes the row and sends its id to /mail/delMail.
                client.Do("click " + Mail + "objects[5]/objects[2]");
                client.Until(() => client.Where(Mail, "欢迎") == null);
                Assert.Equal("1", client.Sent("http", "/mail/delMail").Fields["ids"]);

                client.Do("click " + Client.Up(client.Where(Mail, "礼物")) + "/objects[4]");
                // The gift mail's attachment row shows the item icon, and its sibling label shows
                // the count "x2".
                Assert.Equal("x2", client.Value(Client.Up(client.Where(Mail + "objects[6]", "item_icon_fyysk")) + "/objects[1]"));
                // Closing a mail with an unclaimed attachment raises the LobbyTests.Box warning.
                // BoxOk dismisses it before the claim button is pressed.
                client.Do("click " + Mail + "objects[6]/objects[2]");
                Assert.Equal("您还有未领取的附件", client.Value(LobbyTests.Box));
                client.Do("click " + LobbyTests.BoxOk);
                client.Do("click " + Mail + "objects[6]/objects[10]/objects[3]");
                client.Until(() => client.Value(LobbyTests.Hint) == "领取成功");
                // The claim is sent as /mail/read for mail 2.
                Assert.Equal("2", client.Sent("http", "/mail/read").Fields["mail_id"]);

                // Dragging the mail list asks for the next page; the Until waits for a request
                // whose offset is 9.
                client.Do("drag " + Mail + "objects[0] 0 200");
                client.Until(() => client.Sent("http", "/mail/list").Fields["offset"] == "9");
            }
        }
    }
}
