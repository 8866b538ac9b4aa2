/*
 * Unit tests that call the game's data classes directly, with no Client or server. They cover
 * frame encoding, the WolfParse helpers, weighted vote tallies, round titles, replay text,
 * caret-separated store, bag and friend records, match-mode strings, string helpers and the merge
 * of a saved options file with a newer default file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.brabenor.tool;
using com.telsaren.wolf;
using com.telsaren.wolf.data;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>The parsing rules the lobby and the table read server data with.</summary>
    public class DataTests
    {
        /// <summary>
        /// Builds a dictionary from alternating key and value arguments. An odd count throws on
        /// pairs[i + 1], and a repeated key keeps its last value.
        /// </summary>
        static IDictionary Dic(params object[] pairs)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                dic[(string)pairs[i]] = pairs[i + 1];
            }
            return dic;
        }

        [Fact]
        public void AFrameIsABigEndianLengthAndTheJsonBody()
        {
            byte[] frame = ProtocolEx.GetData(Dic("cmd", "10", "payload", Dic("kill_who", "3")));
            // The first two bytes are the body length, high byte first. A 30-byte body gives
            // frame[0] = 0 and frame[1] = 30, so the length equals the frame length minus the
            // 2-byte header.
            int length = (frame[0] << 8) | frame[1];
            Assert.Equal(frame.Length - 2, length);
            // Parsing starts at offset 2 to skip the length header.
            IDictionary body = ProtocolEx.ParsePayload2<IDictionary>(frame, 2);
            Assert.Equal("10", body["cmd"]);
            Assert.Equal("3", ((IDictionary)body["payload"])["kill_who"]);
            // A null dictionary encodes to a bare header of length zero.
            Assert.Equal(new byte[] { 0, 0 }, ProtocolEx.GetData((IDictionary)null));
        }

        [Fact]
        public void WolfParseReadsTimesListsAndRoleCodes()
        {
            // Times are in milliseconds: "2500" becomes 2.5 seconds. A negative value and a
            // missing key both give -1.
            Assert.Equal(2.5f, WolfParse.GetTime(Dic("time", "2500")));
            Assert.Equal(-1f, WolfParse.GetTime(Dic("time", "-300")));
            Assert.Equal(-1f, WolfParse.GetTime(Dic(), "time"));
            Assert.Equal(new[] { 3, 5 }, WolfParse.GetList("3,5"));
            // "-1" means an empty list and yields null rather than an array.
            Assert.Null(WolfParse.GetList("-1"));
            // Seat indexes are 0-based and shown 1-based: 0 and 4 become [1号] and [5号]. A null
            // list gives "无人".
            Assert.Equal("[1号],[5号]", WolfParse.ParseIndex(new[] { 0, 4 }));
            Assert.Equal("无人", WolfParse.ParseIndex(null));
            foreach (string code in new[] { "1", "2", "10", "11", "12", "13" })
            {
                // Converting each server role code to a Role and back must give the same number;
                // "7" has no role and maps to Unkown.
                Assert.Equal(int.Parse(code), WolfParse.TranformRole(WolfParse.TranformRole(code)));
            }
            Assert.Equal(WolfPlayer.Role.Unkown, WolfParse.TranformRole("7"));
            Assert.Equal("技能:夜间杀人\n\n目标:杀光所有村民", WolfParse.GetRoleDescription(WolfPlayer.Role.Werewolf));
            Assert.Equal("猎人", WolfParse.GetRoleTitle(WolfPlayer.Role.Hunter));
        }

        [Fact]
        public void TheSheriffsVoteWeighsThreeAndWaiversSortLast()
        {
            // Keys are voters and values are targets, with "-1" as a waiver; seat 6 is passed in
            // as sheriff. Ordinary votes weigh 2 and the sheriff's weighs 3. Target 4 gets 2 (seat
            // 0) + 3 (seat 6) = 5 and target 5 gets 2 + 2 = 4. The lists are sorted by weight,
            // with the waiver last.
            IDictionary votes = Dic("0", "4", "1", "-1", "2", "5", "3", "5", "6", "4");
            VoteResult result = new VoteResult(votes, 6);
            Assert.Equal(new[] { 4, 5, VoteResult.Waiver_Index }, result.list_votes.ConvertAll(v => v.target));
            Assert.Equal(5, result.list_votes[0].vote_weight);
            Assert.Equal(new List<int> { 0, 6 }, result.list_votes[0].votes);
            Assert.Equal(4, result.list_votes[1].vote_weight);

            // Each history record's key picks its type. The vote_kill record names seat 1 as
            // sheriff, so its single vote weighs 3, and its day is read as 2.
            VoteResultSPK history = new VoteResultSPK(new List<object>
            {
                Dic("pick_police", Dic("0", "1")),
                Dic("vote_kill", Dic("1", "2"), "police_index", "1", "day", "2")
            });
            Assert.Equal(new[] { VoteResultSPK.Type.Police, VoteResultSPK.Type.Wolf }, history.types);
            Assert.Equal(3, history.vote_result[1].list_votes[0].vote_weight);
            Assert.Equal(2, history.days[1]);
        }

        [Fact]
        public void ARoundTitleFollowsTheDayCountAndNightsKeepTheirNumber()
        {
            // Night 0 is titled as the first night and day count 0 at dawn as day 1, so dawn shows
            // the count plus one while nights keep theirs; WolfRound(2) gives 3 at dawn.
            Assert.Equal("首夜", WolfRound.GetDayText(0, WolfRound.Day.Dark));
            Assert.Equal("第1天", WolfRound.GetDayText(0, WolfRound.Day.Dawn));
            Assert.Equal("第2夜", WolfRound.GetDayText(2, WolfRound.Day.Dark));
            Assert.Equal(3, new WolfRound(2).GetDay(WolfRound.Day.Dawn));
        }

        [Fact]
        public void AReplayBecomesRoundCardsWithOneLineAnAction()
        {
            // Four steps give four cards, titled in order as the first night, the sheriff
            // election, day 1 and night 1. Each known action adds one line, while the "Unknown"
            // action adds none. Seats are shown plus one, and "DY|4" is a poison on seat 5.
            object json = Json.Deserialize(@"{""replays"":[
                {""step"":""Night"",""actions"":[{""type"":""Wolf_Do"",""params"":""2""},{""type"":""Witch_Do"",""params"":""DY|4""},{""type"":""Unknown"",""params"":""1""}]},
                {""step"":""Police"",""actions"":[{""type"":""Police_Applys"",""params"":""0,3""},{""type"":""New_Police"",""params"":""3""}]},
                {""step"":""Day"",""actions"":[{""type"":""Dead"",""params"":""-1""},{""type"":""New_Police"",""params"":""1""},{""type"":""Vote_Result"",""params"":""-1""}]},
                {""step"":""Night"",""actions"":[{""type"":""Guard_Do"",""params"":""-1""},{""type"":""Hunter_Do"",""params"":""5""}]}]}");
            ReplayNew replay = new ReplayNew((IDictionary)json);
            Assert.Equal(new[] { "首夜", "竞选警长", "第1天", "第1夜" }, System.Array.ConvertAll(replay.rounds, r => r.GetTitle()));
            Assert.Equal("狼人:杀死[3号]\n女巫:毒杀[5号]", replay.rounds[0].GetText());
            Assert.Equal("参与竞选:[1号],[4号]\n竞选结果:[4号]当选警长", replay.rounds[1].GetText());
            // A Dead action with "-1" gives the peaceful-night text, and a Vote_Result of "-1"
            // gives the no-exile line instead of a seat.
            Assert.Equal("死亡讯息:平安夜\n警长:移交警徽给[2号]\n公投讯息:无人被公投出局", replay.rounds[2].GetText());
            Assert.Equal("守卫:没有操作\n发动技能:猎人带走[6号]", replay.rounds[3].GetText());
        }

        [Fact]
        public void StoreAndBagRecordsAreReadByTheirOwnColumnOrder()
        {
            // Diamond and prop records keep their fields in different columns. In the diamond
            // record, column 4 holds the remark, 5 the price and 6 the rmb value. In the prop
            // record the price is in column 6 and a single-space remark reads as "". The empty
            // second prop record is dropped.
            StoreInfo store = new StoreInfo(new List<object> { "d1^钻石^desc^hot^6^60^1^3^0" }, new List<object> { "fyysk^延时卡^0^desc^2^20^ ^0^1", "" }, null);
            StoreItem diamond = store.GetStoreItems(StoreInfo.StoreType.Diamond)[0];
            Assert.Equal(6f, diamond.price);
            Assert.Equal(60, diamond.rmb);
            Assert.Equal("hot", diamond.remark);
            StoreItem prop = store.GetStoreItems(StoreInfo.StoreType.Prop)[0];
            Assert.Equal(20f, prop.price);
            Assert.Equal("", prop.remark);
            Assert.Single(store.GetStoreItems(StoreInfo.StoreType.Prop));

            // In a bag record "null" as the remark reads as "" and the last column is the type. An
            // id not in the bag still returns an item, named "未知".
            BackpackInfo bag = new BackpackInfo(new List<object> { "gmk^改名卡^0^desc^5^10^null^0^2" });
            ItemInfo card = bag.GetItem("gmk");
            Assert.Equal(Backpack.Category.Prop, card.category);
            Assert.Equal("", card.remark);
            Assert.Equal(2, card.type);
            Assert.True(card.IsUseable());
            Assert.Equal("未知", bag.GetItem("absent").name);
            Assert.Equal(3, BackpackInfo.GetGiftIndex("ring"));

            // Friend records read id, status, head image, nickname and experience in that order,
            // and status "1" is true.
            FriendInfo friend = new FriendInfo("u7^1^http://head^Ann^120");
            Assert.Equal("u7", friend.user_id);
            Assert.True(friend.status);
            Assert.Equal("Ann", friend.nickname);
            Assert.Equal(120, friend.experence);
        }

        [Fact]
        public void AMatchModeCountsRolesByLetterAndReadsItsView()
        {
            // The format is type:letters:view. Each letter counts one role, so AAA gives 3
            // villagers and BBB 3 werewolves out of 10 letters. Without a view part the view
            // defaults to Avatar.
            MatchMode mode = new MatchMode("CAMP:AAABBBCDEF:video");
            Assert.Equal(MatchMode.Type.CAMP, mode.type);
            Assert.Equal(MatchMode.View.Video, mode.view);
            Assert.Equal(3, mode.roles[(int)WolfPlayer.Role.Villiage]);
            Assert.Equal(3, mode.roles[(int)WolfPlayer.Role.Werewolf]);
            Assert.Equal(10, mode.GetRoleCount());
            Assert.Equal(MatchMode.View.Avatar, new MatchMode("ALL:AB").view);
            Assert.Equal("屠边局", WolfParse.GetModeCamp(mode.type));
        }

        [Fact]
        public void StringToolEscapesNullTextAndNicknames()
        {
            // Format turns the escaped \n and \t into real control characters, "NULL" counts as
            // empty, FormatName drops the surrogate-pair emoji, and 65 seconds reads "01:05".
            Assert.Equal("a\nb\tc", "a\\nb\\tc".Format());
            Assert.True("NULL".IsNullOrEmpty());
            Assert.False("0".IsNullOrEmpty());
            Assert.Equal("狼王", StringTool.FormatName("狼\U0001F43A王"));
            Assert.Equal("01:05", StringTool.GetTimeString(65));
        }

        [Fact]
        public void ANewOptionsVersionAddsNewKeysAndKeepsThePlayersValues()
        {
            // A fresh temp folder keeps runs apart. The static Engine paths are swapped in and
            // restored in finally because other tests read them.
            string root = Path.Combine(Path.GetTempPath(), "wolf-options-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            string resources = Engine.ResourcesPath, persistent = Engine.PersistentDataPath;
            try
            {
                Engine.ResourcesPath = root;
                Engine.PersistentDataPath = Path.Combine(root, "persistent");
                // The default file is version 2 and adds Video=1, while the saved file is version
                // 1 with BGM 30 and SFX 0.
                File.WriteAllText(Path.Combine(root, "Data", "config_option.txt"), "Version=2\nBGM=100\nSFX=100\nVideo=1\n");
                Directory.CreateDirectory(Engine.PersistentDataPath);
                File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "options"), "Version=1\nBGM=30\nSFX=0\n");
                // After the read, the saved values win, the new key takes its default, and the
                // saved file is rewritten at version 2.
                GameOption.ReadOption();
                Assert.Equal(30, GameOption.GetValue(GameOption.Type.BGM));
                Assert.Equal(0, GameOption.GetValue(GameOption.Type.SFX));
                Assert.Equal(1, GameOption.GetValue("Video"));
                Assert.Contains("Version=2", File.ReadAllText(Path.Combine(Engine.PersistentDataPath, "options")));
            }
            finally
            {
                Engine.ResourcesPath = resources;
                Engine.PersistentDataPath = persistent;
                Directory.Delete(root, true);
            }
        }
    }
}
