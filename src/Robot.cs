/*
 * Drives one automated player through HTTP login, matchmaking and a game session. Start posts the
 * credentials, and OnLogin queues either a matchmaking pass or a direct reconnect into an existing
 * match on delay_timer. The matchmaking pass builds a MatchServer whose registered callbacks
 * accept match-prepare requests and act on match results. A found match builds a WolfServer plus
 * RobotGameAI, and OnGameOver queues matchmaking again, so the bot loops between matching and
 * playing. Nothing queued on delay_timer runs, and neither server nor AI advances, unless the
 * owner keeps calling Update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using com.brabenor;
using com.priroria;
using com.telsaren;
using com.brabenor.socket;
using com.brabenor.tool;
using com.telsaren.wolf.lobby;
using com.telsaren.wolf;
using com.priroria.relation;

public class Robot:RelationView, IProcesser
{
    private const string URL_Login = "/sso/login";
    private const string Tag = "Robot";
    private WWWServer www_server;
    private MatchServer  match_server;
    private string username;
    private string password;
    private DelayTimer delay_timer;
    private LoginInfo login_data;
    private RobotGameAI game_ai;
    private SocketThread socket_match;
    private SocketThread socket_game;
    private string match_mode;
    private LoginConfig login_config;

    /// <summary>
    /// The WWWServer comes from link slot 0 and is initialised here, so the constructor must run
    /// before Start sets its host and logs in.
    /// </summary>
    public Robot(RelationLink go, string username, string password, string match_mode):base(go)
    {
        www_server = go.GetLinkComponent<WWWServer>(0);
        this.username = username;
        this.password = password;
        this.match_mode = match_mode;
        delay_timer = new DelayTimer();
        www_server.Init();
    }

    /// <summary>
    /// The sockets are read from link slots 1 (matchmaking) and 2 (game) here rather than in the
    /// constructor, so InitMatchServer and InitGameServer rely on Start having run first.
    /// </summary>
    public void Start(string host)
    {
        RelationLink link = GetObjectList();
        socket_match = link.GetLinkComponent<SocketThread>(1);
        socket_game = link.GetLinkComponent<SocketThread>(2);
        www_server.SetHost(host);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("username", username);
        dic.Add("type", "normal");
        dic.Add("password", password);
        LocalInfo info = DataManager.Get<LocalInfo>("local_info");
        dic.Add("device_id", info.device_id);
        dic.Add("gps", info.GetGPS());
        www_server.Connect(URL_Login, dic, OnLogin);
            
    }

    /// <summary>
    /// Each call replaces match_server with a fresh instance and registers its callbacks; both
    /// interrupt and ping timeout go to OnInterupt.
    /// </summary>
    private void InitMatchServer(SocketThread socket_match)
    {
        match_server = new MatchServer(socket_match, this, login_config);
        RespRemote<MatchServer.Resp, IDictionary> remote = match_server.GetRemote();
        remote.RegistDelegate(MatchServer.Resp.Match, OnHandShake, 0f);
        remote.RegistDelegate(MatchServer.Resp.Ready, OnOtherReady, 0f);
        remote.RegistDelegate(MatchServer.Resp.Another_Login, OnAnotherLogin, 0f);
        remote.RegistDelegate(MatchServer.Resp.Match_Prepare, OnMatchPrepare, 0f);
        remote.RegistDelegate(MatchServer.Resp.Match_Result, OnMatchResult, 0f);
        remote.RegistDelegate(MatchServer.Resp.Interupt, OnInterupt, 0f);
        remote.RegistDelegate(MatchServer.Resp.PingTimeout, OnInterupt, 0f);
    }

    private void InitGameServer(SocketThread socket_game, MatchResult match_result)
    {
        WolfServer gs = new WolfServer(socket_game, match_result);
        game_ai = new RobotGameAI(gs, username,this);
    }

    /// <summary>
    /// Null or zero-length data yields null, which OnLogin reports as a failed connection;
    /// otherwise the bytes are parsed from offset 0.
    /// </summary>
    public IDictionary GetPayload(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        IDictionary payload = ProtocolEx.ParsePayload2<IDictionary>(data, 0);
        return payload;
    }

    private void OnLogin(WWWServer.Result result, byte[] data)
    {
        IDictionary payload = GetPayload(data);
        if (payload == null)
        {
            MessageTool.MessageBox("Robot:无法连接到服务器,请稍后再试",null,true);
            return;
        }
        // err_code is compared as a string, so only the exact text "0" counts as success; anything
        // else shows the server's msg together with the credentials.
        if ((string)payload["err_code"] == "0")
        {
            login_data = new LoginInfo(payload);
            // The as cast hands LoginConfig null if config is missing or is not a
            // Dictionary<string, object>.
            login_config = new LoginConfig(payload["config"] as Dictionary<string, object>);
            Debug.Log("On Robot Login:"+login_data.user_id+"   "+login_data.user_token);
            // A null match means no session to resume, so matchmaking is queued; otherwise the
            // stored match is passed along for a reconnect.
            if (login_data.match == null)
            {
                delay_timer.Add(OnDelayMatch, 3);
            }
            else//断线重连
            {
                delay_timer.Add(OnDelayReconnect, 3, login_data.match);
            }
        }
        else
        {
            MessageTool.MessageBox("Robot:"+(string)payload["msg"]+"  "+username +"   "+password,null,true);
        }
    }
    /// <summary>
    /// 断线重连游戏
    /// </summary>
    private void OnDelayReconnect(params object[] objs)
    {
        // objs[0] is the login_data.match queued in OnLogin, so it must be a MatchResult or this
        // cast throws.
        MatchResult match_result = (MatchResult)objs[0];
        InitGameServer(socket_game, match_result);
        game_ai.StartMatch(login_data.match, login_data);
    }
    /// <summary>
    /// 延迟匹配
    /// </summary>
    private void OnDelayMatch(params object[] objs)
    {
        InitMatchServer(socket_match);
        match_server.SetLoginData(login_data);
        // The configured match_mode is used only while the New_Match_Mode flag is set; otherwise
        // the bot always queues in normal mode.
        if(DataManager.Get<bool>("New_Match_Mode"))
        {
            match_server.SetMode(match_mode);
        } 
        else
        {
            match_server.SetMode("normal");
        }
        match_server.MatchQueueEnter();
    }

    private void OnInterupt(IDictionary dic)
    {
    }

    /// <summary>
    /// 接收比赛结果
    /// </summary>
    private void OnMatchResult(IDictionary dic)
    {
        MatchResult match_result = new MatchResult(dic);
        // The matchmaking connection is dropped before the result is inspected, whatever the
        // result code is.
        match_server.Disconnect();
        
        // Lost queues a new matchmaking pass, which builds a new MatchServer; Match and Reconnect
        // queue the game start; Cancel and Punishment end the loop with nothing queued.
        switch (match_result.result)
        {
            case MatchResult.Code.Cancel:
                break;
            case MatchResult.Code.Lost:
                delay_timer.Add(OnDelayMatch, 1);
                break;
            case MatchResult.Code.Match:
            case MatchResult.Code.Reconnect:
                MatchResult mr = new MatchResult(dic);
                delay_timer.Add(OnDelayGame, 3, mr);
                break;
            case MatchResult.Code.Punishment:

                break;
        }
    }

    private void OnDelayGame(params object[] objs)
    {
        // Disposing and clearing match_server stops Update from driving it while the game runs;
        // OnDelayMatch creates a new one afterwards.
        if (match_server != null)
        {
            match_server.Dispose();
            match_server = null;
        }
        MatchResult match_result = (MatchResult)objs[0];
        InitGameServer(socket_game, match_result);
        game_ai.StartMatch(match_result, login_data);
    }

    private void OnMatchPrepare(IDictionary dic)
    {
        MatchPrepare mp = new MatchPrepare(dic);
        // Every prepare request is accepted with true, so the bot never turns down a match.
        match_server.MatchReady(mp.prepare_id, true);
    }

    private void OnAnotherLogin(IDictionary dic)
    {
    }

    private void OnOtherReady(IDictionary  dic)
    {
    }

    private void OnHandShake(IDictionary payload)
    {
		string is_ban = (string)payload["is_ban"];
        // 预估时间
        float estimate_timeout = int.Parse((string)payload["estimate"])* 0.001f;

		// Only an is_ban value of "0" keeps the connection alive by turning ping on; any other
		// value drops the matchmaking connection.
		if(is_ban == "0")
		{
            match_server.SetPing(true);
		}
		else
		{
            match_server.Disconnect();
		}
    }

    public void OnErrcode(string code, string p)
    {
        TestTool.Log(Tag, "Robot Error:"+code+ "   "+p);
    }

    /// <summary>
    /// p is passed unchanged to the match server, the timer and the game AI; each part is skipped
    /// while it is null.
    /// </summary>
    internal void Update(float p)
    {
        if (match_server != null)
        {
            match_server.Update(p);
        }
        if (delay_timer != null)
        {
            delay_timer.Update(p);
        }
        if (game_ai != null)
        {
            game_ai.Update(p);
        }
    }

    /// <summary>
    /// Dropping game_ai stops Update from driving the finished game, and the bot then goes back to
    /// matchmaking.
    /// </summary>
    internal void OnGameOver()
    {
        game_ai = null;
        delay_timer.Add(OnDelayMatch, 3);
    }
}
