using System;
using System.Collections;
using System.IO;
using System.Reflection;
using com.brabenor.analytics;
using com.brabenor.tool;
using JavaStandIn;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>
    /// The client as the start lays it, in this process: a fresh engine and persistent folder, the
    /// start's own scene, driven by the typed commands of the device.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "wolf-test-" + Guid.NewGuid().ToString("N"));

        public Client(Action before_boot = null)
        {
            Engine.Reset();
            Engine.PersistentDataPath = Data;
            Directory.CreateDirectory(Data);
            ((IDictionary)typeof(DataManager).GetField("dic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            GVoiceRealtime.evt = new EventManager<GVoiceRealtime.GVoiceEvent>();
            AnalyticsReciver.event_analytics = new EventManager<AnalyticsEvent>();
            JPushPlugin.Scheduled.Clear();
            before_boot?.Invoke();
            Start.Program.Boot();
            Frames(2);
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(Data, true);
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

        /// <summary>A typed command, as the start's device takes it, then two frames.</summary>
        public void Do(string command)
        {
            Assert.True(UICamera.Run(command), command);
            Frames(2);
        }

        public string Show(string path = "")
        {
            return UICamera.Show(path);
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
