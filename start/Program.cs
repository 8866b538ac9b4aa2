using System;
using System.Text;
using com.brabenor.ui;
using StandIn;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Does Unity's part and no more: starts the stand-in servers (the default scenario, or the
    /// one named as the first argument; a second names the platform plug-in's setting file), lays the components a scene would hold on blank objects
    /// (GlobalObject on "Global", which wires everything else), hands stdin to UICamera, and runs
    /// the frame loop until Application.Quit or `quit`.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            if (args.Length > 1)
            {
                JavaStandIn.PlatformChannel.ConfigPath = args[1];
            }
            using (StandInServer.Start(args.Length > 0 ? args[0] : null))
            {
                Boot();
                UICamera.Listen(Console.In);
                Engine.Run();
            }
            return 0;
        }

        /// <summary>The scene: what a Unity scene holds and nothing in the code adds.</summary>
        public static void Boot()
        {
            GameObject.Find("AtlasDictionary").AddComponent<AtlasDictionary>();
            GameObject.Find("GVoiceRealtime").AddComponent<GVoiceRealtime>();
            GameObject.Find("RobotManager").AddComponent<RobotManager>();
            GameObject.Find("Global").AddComponent<GlobalObject>();
            // The lobby's notice marquee moves at the speed its scene gives it.
            Engine.FindAny("LobbyScene/objects[2]").GetComponent<UIRollScreen>().SetMoveSpeed(200);
        }
    }
}
