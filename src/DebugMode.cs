/*
 * Keeps static debug state and relays debug actions through one shared event manager. Init must
 * run first, because SetHost, CallEvent, OnRobotTouch, OnReconnect and EnableDebug all use
 * event_debug. SetHost stores a host that OnReconnect later reuses to build a fake six-player
 * match result. SetDebugRole stores a role that GetDebug turns into a match-request parameter.
 * EnableDebug sets the flag that IsEnable reports and configures the log tags.
 */
using UnityEngine;
using System.Collections.Generic;
using com.brabenor.tool;
using com.brabenor.ui;
using com.telsaren.wolf.data;
/// <summary>
/// 调试信息
/// </summary>
public static class DebugMode {
    public static EventManager<DebugEvent> event_debug;
    private static bool enable_debug;
    private static string test_host;
    private static WolfPlayer.Role debug_role = WolfPlayer.Role.Unkown;
    public static void Init() {
        event_debug = new EventManager<DebugEvent>();
    }
    /// <summary>
    /// 链接匹配请求参数
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, object> GetDebug() {
        // A dictionary is returned only when a concrete role was chosen; Unkown and Justice give
        // null, so callers must handle null. Example: Werewolf is mapped by TranformRole to 1, so
        // the result is {"role": "1"}.
        if (debug_role != WolfPlayer.Role.Unkown && debug_role!= WolfPlayer.Role.Justice) {
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("role", WolfParse.TranformRole(debug_role).ToString());
            return keys;
        }
        return null;
    }
    public static void SetHost(string host, int port = 8080) {
        Debug.Log("Set Host:" + host);
        MessageTool.Hint(string.Format("切换到服务器:{0}", host));
        test_host = host;
        // Subscribers receive "host:port", e.g. SetHost("h") sends "h:8080".
        event_debug.CallEvent(DebugEvent.SetSSO, host + ":" + port);
    }

    internal static void SetDebugRole(WolfPlayer.Role role) {
        MessageTool.Hint(string.Format("选择角色:{0}", WolfParse.GetRoleTitle(role)));
        debug_role = role;
    }

    internal static void CallEvent(DebugEvent debugEvent, params object[] objs) {
        event_debug.CallEvent(debugEvent, objs);
    }

    internal static void OnRobotTouch() {
        event_debug.CallEvent(DebugEvent.RobotTouchEnable);
    }
    /// <summary>
    /// Builds a fixed match result as if the server had sent it, then raises Match with it. The
    /// port is always 20689, whatever port SetHost used. If SetHost was never called, the null host
    /// concatenates as empty and gives ":20689".
    /// </summary>
    internal static void OnReconnect() {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("match_code", "0");
        dic.Add("mode", "CAMP:AABBCD");
        List<object> list = new List<object>();
        // Creates six placeholder players, with user ids "000000" to "000005" and nicknames
        // "aaaaa0" to "aaaaa5".
        for (int i = 0; i < 6; i++) {
            Dictionary<string, object> dic_player = new Dictionary<string, object>();
            dic_player.Add("nickname", "aaaaa" + i);
            dic_player.Add("avater", string.Empty);
            dic_player.Add("head", string.Empty);
            dic_player.Add("sex", "1");
            dic_player.Add("user_id", "00000"+i);
            list.Add(dic_player);
        }
        dic.Add("players", list);
        dic.Add("room_id", "8888");
        dic.Add("server", test_host+":"+20689);
        Debug.Log("Server:" + dic["server"]);

        MatchResult match = new MatchResult(dic);
        event_debug.CallEvent(DebugEvent.Match, match);
    }

    public enum DebugEvent {
        SetSSO,
        Login,
        Match,
        Table_Init,
        Enable,
        RobotTouchEnable,
        RobotTouchAdd,
        RobotTouchUni,
        RobotTouchRemove,
    }
    internal static void EnableDebug() {
        enable_debug = true;
        event_debug.CallEvent(DebugEvent.Enable);
        // Turns on every listed log tag except "Socket" and CollectionTool.Tag. runInBackground
        // keeps the app running while it is unfocused.
        TestTool.SetTag("default", true);

        TestTool.SetTag("UI_Tool", true);
        TestTool.SetTag("Wolf", true);
        TestTool.SetTag("Socket", false);
        TestTool.SetTag("WWW", true);
        TestTool.SetTag("Relation", true);
        TestTool.SetTag(CollectionTool.Tag, false);
        TestTool.SetTag("MessageTool", true);
        TestTool.SetTag("Lobby", true);
        TestTool.SetTag("Base_WWW", true);
        TestTool.SetTag("protocolex", true);
        TestTool.SetTag("Platform", true);
        TestTool.SetTag("GVoiceTool", true);
        Application.runInBackground = true;
    }

    internal static bool IsEnable() {
        return enable_debug;
    }
}
