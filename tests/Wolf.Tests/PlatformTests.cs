/*
 * Xunit tests for PlatformFactory.CreatePlatform: the config's "Platform" string chooses the
 * adapter, and each adapter copies its own config keys into the init request under shared names. A
 * "Multiple" adapter routes Login and Pay to the channel the request names, or to the configured
 * default. The last test drives a whole Client against a temporary copy of the resources with a
 * rewritten config_platform.txt and a swapped PlatformChannel.ConfigPath. It restores both static
 * paths afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.brabenor.platform;
using JavaStandIn;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>config_platform's "Platform" picks the channel adapter, which adds its own keys.</summary>
    public class PlatformTests
    {
        /// <summary>
        /// Reads pairs as alternating key and value, so every value here is a string. An odd count
        /// fails on pairs[i + 1].
        /// </summary>
        static IPlatformInstance Create(params string[] pairs)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                config[pairs[i]] = pairs[i + 1];
            }
            return PlatformFactory.CreatePlatform(config);
        }

        [Fact]
        public void TheFactoryPicksTheAdapterNamedByPlatform()
        {
            Assert.Equal("com.brabenor.platform.YJPay", Create("Platform", "YJ").GetClassName());
            Assert.Equal("com.brabenor.platform.Mi", Create("Platform", "Mi").GetClassName());
            // "YJTest" yields no adapter at all, while an unknown name throws.
            Assert.Null(Create("Platform", "YJTest"));
            Assert.ThrowsAny<System.Exception>(() => Create("Platform", "NoSuchChannel"));
        }

        [Fact]
        public void AnAdapterPutsItsConfigIntoTheInitRequestUnderItsOwnKeys()
        {
            IPlatformInstance baidu = Create("Platform", "Baidu", "Baidu_APP_ID", "42", "Baidu_APP_Key", "key", "Baidu_Notify", "http://notify");
            IDictionary ji = new Dictionary<string, object>();
            baidu.InitPlatform(ji);
            // Baidu's ID goes in as the string "42" and comes back as the int 42, whereas Guopan's
            // "77" stays a string.
            Assert.Equal(42, ji["PlatformId"]);
            Assert.Equal("key", ji["AppKey"]);
            Assert.Equal("http://notify", ji["Params1"]);

            IDictionary guopan = new Dictionary<string, object>();
            Create("Platform", "Guopan", "Guopan_App_ID", "77", "Guopan_App_Key", "gk").InitPlatform(guopan);
            Assert.Equal("77", guopan["PlatformId"]);
        }

        [Fact]
        public void EnumKeysReachTheStringKeyedRequestAsTheirNames()
        {
            IPlatformInstance single = Create("Platform", "YJSingle", "ali_partner", "p", "ali_seller", "s", "ali_url_server", "u", "Weixin_App_ID", "w");
            IDictionary ji = new Dictionary<string, object>();
            single.InitPlatform(ji);
            // The value given as ali_url_server is what appears under Params1.
            Assert.Equal("u", ji["Params1"]);

            IPlatformInstance anqu = Create("Platform", "Anqu", "Anqu_App_Ex", "ex");
            IDictionary request = new Dictionary<string, object>();
            anqu.InitPlatform(request);
            // Applestore holds a JSON text, so it is parsed with MiniJSON before Appid is compared
            // with the int value of Platform.YJ.
            IDictionary applestore = (IDictionary)Json.Deserialize((string)request["Applestore"]);
            Assert.Equal((int)Platform.YJ, applestore["Appid"]);
            Assert.Equal("ex", request["AppEx"]);
        }

        [Fact]
        public void MultipleRoutesEachCallToTheChosenOrTheDefaultChannel()
        {
            // Built by hand because Create can only pass strings, and Multiple needs an int list
            // and int defaults.
            Dictionary<string, object> config = new Dictionary<string, object>
            {
                { "Platform", "Multiple" },
                { "MultiplePlatforms", new List<object> { 3, 4 } },
                { "Default_Login", 3 },
                { "Default_Pay", 4 }
            };
            IPlatformInstance multiple = PlatformFactory.CreatePlatform(config);
            IDictionary init = new Dictionary<string, object>();
            multiple.InitPlatform(init);
            Assert.Equal(new List<object> { 3, 4 }, init["MultiplePlatforms"]);

            // Platform -1 gets Default_Login (3), a pay request with no Platform gets Default_Pay
            // (4), and an explicit 7 is kept.
            IDictionary login = new Dictionary<string, object> { { "Platform", -1 } };
            multiple.Login(login);
            Assert.Equal(3, login["Platform"]);
            IDictionary pay = new Dictionary<string, object>();
            multiple.Pay(pay, null);
            Assert.Equal(4, pay["Platform"]);
            IDictionary chosen = new Dictionary<string, object> { { "Platform", 7 } };
            multiple.Login(chosen);
            Assert.Equal(7, chosen["Platform"]);
        }

        [Fact]
        public void TheMultipleChannelShowsTheViewOfItsLoginTypeAndLogsInThroughItsSubPlatform()
        {
            string resources = Engine.ResourcesPath;
            string plugin = PlatformChannel.ConfigPath;
            // A GUID-named folder keeps runs from sharing or overwriting a copy.
            string copy = Path.Combine(Path.GetTempPath(), "wolf-resources-" + System.Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                // Replacing the resources prefix with the copy path keeps each file's relative
                // location.
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(resources, copy)));
                File.Copy(file, file.Replace(resources, copy));
            }
            File.WriteAllText(Path.Combine(copy, "Data", "config_platform.txt"),
                "{\"Platform\":\"Multiple\",\"MultiplePlatforms\":[4,5],\"Default_Login\":4,\"Default_Pay\":5,\"Features\":{\"LoginType\":\"WeiXin\"}}");
            PlatformChannel.ConfigPath = plugin.Replace("platform.json", "platform_multiple.json");
            try
            {
                // The lambda handed to Client points Engine.ResourcesPath at the copy, so the
                // rewritten config_platform.txt is read.
                using (Client client = new Client(() => Engine.ResourcesPath = copy))
                {
                    Assert.Null(client.Value("AccountScene/objects[4]/objects[8]"));
                    client.Do("click AccountScene/objects[5]/objects[2]");
                    // Waits until the client has sent an http request to /sso/login.
                    client.Until(() => client.Sent("http", "/sso/login") != null);
                    // Login carries Default_Login (4), and InitApp carries the configured [4,5]
                    // list.
                    Assert.Contains("\"Platform\":4", PlatformChannel.Current.Requests.Last(r => r.Key == "Login").Value);
                    Assert.Contains("\"MultiplePlatforms\":[4,5]", PlatformChannel.Current.Requests.Last(r => r.Key == "InitApp").Value);
                }
            }
            finally
            {
                // Restores both statics before deleting the copy, so later tests read the real
                // paths.
                Engine.ResourcesPath = resources;
                PlatformChannel.ConfigPath = plugin;
                Directory.Delete(copy, true);
            }
        }
    }
}
