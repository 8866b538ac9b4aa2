/*
 * Unit tests for the com.brabenor.tool helpers, run without a Client. They pin Config text
 * parsing, CollectionTool defaults, DataManager typing, EventManager order, DelayTimer timing, and
 * FastCryptUtil key use. DataManager and FastCryptUtil keep static state, so tests use their own
 * key names and set a key before encrypting.
 */
using System.Collections;
using System.Collections.Generic;
using com.brabenor.tool;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>The rules of part 002's tools that every job rests on.</summary>
    public class ToolTests
    {
        [Fact]
        public void ConfigSplitsAtTheFirstEqualsAndStopsAtTheFirstEmptyLine()
        {
            // Spaces around the key and value are trimmed. "url=a=b" splits at the first '=' and
            // keeps "a=b". The blank line ends parsing, so "late" is never read and GetValue
            // returns "" rather than null.
            Config config = Config.CreateConfigWithText("ip = 127.0.0.1:80\nurl=a=b\n\nlate=1");
            Assert.Equal("127.0.0.1:80", config.GetValue("ip"));
            Assert.Equal("a=b", config.GetValue("url"));
            Assert.Equal("", config.GetValue("late"));
        }

        [Fact]
        public void ConfigRejectsALineWithoutEquals()
        {
            Assert.ThrowsAny<System.Exception>(() => Config.CreateConfigWithText("ip=1\nbroken"));
        }

        [Fact]
        public void CollectionLookupsGiveDefaultsForMissingKeysAndIndexes()
        {
            // A missing key, index -1 and index 1 of a one-item list all give default(T) instead
            // of throwing.
            IDictionary dic = new Dictionary<string, object> { { "n", 3 } };
            Assert.Equal(3, CollectionTool.GetValue<int>(dic, "n"));
            Assert.Null(CollectionTool.GetValue<string>(dic, "absent"));
            IList list = new List<object> { "a" };
            Assert.Equal("a", CollectionTool.GetValue<string>(list, 0));
            Assert.Null(CollectionTool.GetValue<string>(list, -1));
            Assert.Null(CollectionTool.GetValue<string>(list, 1));
        }

        [Fact]
        public void DataManagerReplacesAKeyAndThrowsOnTheWrongType()
        {
            DataManager.Set("tool_test", 1);
            DataManager.Set("tool_test", 2);
            Assert.Equal(2, DataManager.Get<int>("tool_test"));
            // The value is stored as an int, so reading it as a string throws InvalidCastException
            // instead of converting.
            Assert.Throws<System.InvalidCastException>(() => DataManager.Get<string>("tool_test"));
        }

        [Fact]
        public void EventHandlersRunNewestFirstOnceEach()
        {
            EventManager<string> events = new EventManager<string>();
            List<string> order = new List<string>();
            EventManager<string>.OnEvent first = objs => order.Add("first:" + objs[0]);
            EventManager<string>.OnEvent second = objs => order.Add("second:" + objs[0]);
            events.RegistEvent("e", first);
            events.RegistEvent("e", second);
            // Registering first again neither adds a copy nor moves it forward. The order stays
            // second then first, and each handler runs once.
            events.RegistEvent("e", first);
            events.CallEvent("e", 7);
            Assert.Equal(new[] { "second:7", "first:7" }, order);
            events.RemoveEvent("e", second);
            order.Clear();
            events.CallEvent("e", 8);
            Assert.Equal(new[] { "first:8" }, order);
        }

        [Fact]
        public void DelayTimerCallsOnceWhenItsClockRunsOut()
        {
            DelayTimer timer = new DelayTimer();
            List<object> calls = new List<object>();
            timer.Add(objs => calls.Add(objs[0]), 1f, "x");
            // Elapsed time adds up: 0.6 is under 1, and 0.6 + 0.6 = 1.2 passes it and fires once.
            // The later 5 does not fire again.
            timer.Update(0.6f);
            Assert.Empty(calls);
            timer.Update(0.6f);
            timer.Update(5f);
            Assert.Equal(new object[] { "x" }, calls);
        }

        [Fact]
        public void CryptRoundTripsAndDependsOnTheKey()
        {
            FastCryptUtil.SetKey("k1");
            string secret = FastCryptUtil.encrypt("狼人 werewolf");
            Assert.NotEqual("狼人 werewolf", secret);
            Assert.Equal("狼人 werewolf", FastCryptUtil.decrypt(secret));
            // Decrypting under the second key must not recover the text, so the ciphertext depends
            // on the key set at encryption.
            FastCryptUtil.SetKey("k2");
            Assert.NotEqual("狼人 werewolf", FastCryptUtil.decrypt(secret));
        }
    }
}
