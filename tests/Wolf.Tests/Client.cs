using System;
using System.Collections;
using System.IO;
using System.Reflection;
using com.brabenor.analytics;
using com.brabenor.tool;
using System.Linq;
using System.Text.Json.Nodes;
using JavaStandIn;
using StandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>
    /// The client as the start lays it, in this process: the stand-in servers with the default
    /// scenario (edited by the test), a fresh engine and persistent folder, the start's own
    /// scene, driven by the typed commands of the device.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "wolf-test-" + Guid.NewGuid().ToString("N"));
        public readonly StandInServer Server;

        public Client(Action before_boot = null, Action<JsonObject> scenario = null)
        {
            JsonObject json = JsonNode.Parse(File.ReadAllText(StandInServer.DefaultScenario)).AsObject();
            scenario?.Invoke(json);
            Server = new StandInServer(json);
            Engine.Reset();
            Engine.PersistentDataPath = Data;
            Directory.CreateDirectory(Data);
            ((IDictionary)typeof(DataManager).GetField("dic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            GVoiceRealtime.evt = new EventManager<GVoiceRealtime.GVoiceEvent>();
            AnalyticsReciver.event_analytics = new EventManager<AnalyticsEvent>();
            JPushPlugin.Scheduled.Clear();
            typeof(gcloud_voice.GCloudVoice).GetField("engine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(DebugMode).GetField("enable_debug", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(DebugMode).GetField("debug_role", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, WolfPlayer.Role.Unkown);
            before_boot?.Invoke();
            Start.Program.Boot();
            Frames(2);
        }

        public void Dispose()
        {
            Engine.Reset();
            Server.Dispose();
            Directory.Delete(Data, true);
        }

        /// <summary>The last request the stand-in servers took on that channel and path or cmd.</summary>
        public Request Sent(string channel, string name)
        {
            return Server.Requests.LastOrDefault(r => r.Channel == channel && r.Name == name);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>Runs frames until the condition holds; fails after the time limit.</summary>
        public void Until(Func<bool> condition, float seconds = 10f)
        {
            Assert.True(Engine.Run(condition, seconds), "timed out");
        }

        /// <summary>A typed command, as the start's device takes it, a frame after the last.</summary>
        public void Do(string command)
        {
            Frames(1);
            Assert.True(UICamera.Run(command), command);
            Until(() => UICamera.Idle);
            Frames(2);
        }

        /// <summary>Lets the frames of that many seconds pass.</summary>
        public void Wait(float seconds)
        {
            Engine.Run(() => false, seconds);
        }

        public string Show(string path = "")
        {
            return UICamera.Show(path);
        }

        /// <summary>The path of the first widget under the path whose text, sprite or value is this.</summary>
        public string Where(string path, string value)
        {
            foreach (string line in Show(path).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[2] == value)
                {
                    return parts[0];
                }
            }
            return null;
        }

        /// <summary>The path one level up.</summary>
        public static string Up(string path)
        {
            return path.Substring(0, path.LastIndexOf('/'));
        }

        /// <summary>The text, sprite or value `show` prints for the widget at the path.</summary>
        public string Value(string path)
        {
            foreach (string line in Show(path).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0] == path)
                {
                    return parts[2];
                }
            }
            return null;
        }
    }
}
