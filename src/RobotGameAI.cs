/*
 * Drives one automated werewolf-game player by reacting to server responses and events, and
 * answering each prompt with a random legal choice. The constructor registers every handler on the
 * server's response and event remotes. StartMatch then stores the match and connects. Table_Init,
 * or Reconnect_Notify, builds the seat table that most handlers read, and death notices mark seats
 * dead in it. Update pumps the server and checks for a werewolf suicide every two seconds.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using com.telsaren.wolf;
using System.Collections.Generic;
using com.telsaren.wolf.data;
using static com.telsaren.wolf.WolfGame;

public class RobotGameAI {
    private DelayTimer delay_timer=new DelayTimer();
    private WolfServer wolf_server;
    private WolfPlayer[] players;
    private string username;
    private int seat_player;
    private MatchResult match_result;
    private Robot robot;
    /// <summary>
    /// Opened by Wolf_Suicide_Notify_Start and closed by Wolf_Suicide_Notify_End, by the suicide
    /// result, or after this robot requests a suicide; ThinkSuicide acts only while it is true.
    /// </summary>
    private bool can_suicide;
    /// <summary>
    /// Counts down in seconds inside Update; it starts at 0, so the first Update call already runs
    /// a suicide check.
    /// </summary>
    private float clock;

    public RobotGameAI(WolfServer wolf_server,string username,Robot robot){
        this.wolf_server = wolf_server;
        this.robot = robot;
		RespRemote<WolfServer.Resp, IDictionary> resp_remote = wolf_server.GetRemote ();
		resp_remote.RegistDelegate (WolfServer.Resp.Another_Login,this.OnRemoteLogin,0);
		resp_remote.RegistDelegate (WolfServer.Resp.Table_Init, this.OnTableInit, 0);
		resp_remote.RegistDelegate (WolfServer.Resp.Talk_Notify, this.OnTalkNotify, 0);
		resp_remote.RegistDelegate (WolfServer.Resp.Last_Words_Notify, this.OnLastWordNotify, 0);
		resp_remote.RegistDelegate (WolfServer.Resp.Wolf_DO_Now, this.OnWerewolfTime, 0);
		resp_remote.RegistDelegate (WolfServer.Resp.GOD_DO_NOW, this.OnGodDo ,0);
		resp_remote.RegistDelegate (WolfServer.Resp.Hunter_Do, this.OnGodDo ,0);
		resp_remote.RegistDelegate (WolfServer.Resp.Show_Death, this.ShowDeath ,3);
		resp_remote.RegistDelegate (WolfServer.Resp.Hunter_Do_Result,this.OnHunterResult ,3);
		resp_remote.RegistDelegate (WolfServer.Resp.Wolf_Suicide_Result, this.OnSuicideResult,3);
		resp_remote.RegistDelegate (WolfServer.Resp.Vote_Result, this.OnVoteWolfResult,6.0f);
		resp_remote.RegistDelegate (WolfServer.Resp.Apply_Police_Talk, this.OnCampainPoliceTalk ,0);
		resp_remote.RegistDelegate (WolfServer.Resp.State_Change, this.OnStateChange ,0.3f);

		resp_remote.RegistDelegate (WolfServer.Resp.Sper_Order_Notify, this.OnPoliceOrder ,0);
		resp_remote.RegistDelegate (WolfServer.Resp.Give_Police_Notify, this.OnGivePoliceNotify ,0);
		resp_remote.RegistDelegate (WolfServer.Resp.Reconnect_Notify, this.OnReconnecting, 0);

		resp_remote.RegistDelegate (WolfServer.Resp.Game_Result, this.OnGameResult, 0);
	


		resp_remote.RegistDelegate (WolfServer.Resp.Wolf_Suicide_Notify_Start, this.OnSuicideStart, 0);
		resp_remote.RegistDelegate (WolfServer.Resp.Wolf_Suicide_Notify_End, this.OnSuicideEnd, 0);

		// Connection events come through a separate remote whose handlers take object arrays
		// rather than dictionaries.
		RespRemote<WolfServer.Event, object[]> event_remote = wolf_server.GetEventRemote ();
		event_remote.RegistDelegate (WolfServer.Event.PingTimeOut, OnManuReconnect, 0);
		event_remote.RegistDelegate (WolfServer.Event.LogError, OnManuReconnect, 0);
		event_remote.RegistDelegate (WolfServer.Event.Error_Code, OnErrCode, 0);


		this.username = username; 
    }

    private void OnSuicideStart(IDictionary obj)
    {
        can_suicide = true;
    }

    private void OnSuicideEnd(IDictionary obj)
    {
        can_suicide = false;
    }
	void OnRemoteLogin(IDictionary obj){
        wolf_server.RemoteLogin();
        // Routed with ErrorFun.Account, so OnErrCode only shows the message and neither reconnects
        // nor ends the game.
        OnErrCode(new object[] { ErrorFun.Account, "200", "您的帐号已在别处登录" });
	}
    void OnErrCode(object[] obj)
    {
        // obj holds the error kind, the code string and the message, in that order; only Reconnect
        // and Lobby do more than show a hint.
        ErrorFun errFun = (ErrorFun)(int)obj[0];
        string errCode = (string)obj[1];
        string message = (string)obj[2];

        string msg = string.Format("Robot:{0}(Error Code={1})", message, errCode);
        switch (errFun)
        {
            case ErrorFun.None:
                break;
            case ErrorFun.Hint:
                MessageTool.Hint(msg);
                break;
            case ErrorFun.Reconnect:
                {
                    MessageTool.Hint(msg);
                    TryReconnect();
                }
                break;
            case ErrorFun.Lobby:
                {
                    MessageTool.Hint(msg);
                    robot.OnGameOver();
                }
                break;
            case ErrorFun.Account:
                MessageTool.Hint(msg);
                break;
        }
    }

	void OnManuReconnect(object[] dic){
		TryReconnect ();
	}



	internal void TryReconnect(){
		// Reads match_result.server, so StartMatch must have run before any reconnect attempt.
		wolf_server.ReconnectingStart (match_result.server);
	}

    private void OnGameResult(IDictionary obj)
    {
        robot.OnGameOver();
		
    }

    private void OnReconnecting(IDictionary dic)
    {
        // Rebuilds the seat table from the "global" section, then marks every seat in
        // dead_list_all dead, since a fresh table starts with no deaths.
        IDictionary dic_global = dic["global"] as IDictionary;
        InitPlayers(dic_global);
        int[] dead_list = WolfParse.GetList((string)dic_global["dead_list_all"]);
        if(dead_list != null)
        {
            for(int i=0;i<dead_list.Length;i++)
            {
                int seat = dead_list[i];
                WolfPlayer.Role role = players[seat].GetRole();
                players[seat].SetState(WolfPlayer.State.Dead);
            }
        }
    }

    private void OnGivePoliceNotify(IDictionary obj)
    {
        wolf_server.RequestPoliceTransfer(GetRandomPlayer(FilterPoliceTransfer));
    }

	bool FilterPoliceTransfer(int index,params object[] objs){
		// A live seat other than this robot's own.
		return players [index].IsAlive () && seat_player!=index;
	}

    void OnPoliceOrder( IDictionary obj )
    {
        // Random.Range with int bounds excludes the upper one, so the order is 0 or 1 with equal
        // odds.
        int order = Random.Range(0, 2);
		wolf_server.RequestTalkOrder( order );
    }
		
	void OnStateChange(IDictionary dic){
		StateCode code = (StateCode)(int.Parse((string)dic ["cur_state"]));
        switch (code)
        {
            case StateCode.TABLE_STATE_CAMPAIN_APPLY:
                // Values 0, 1 and 2 are equally likely, so the robot applies in about one state
                // change out of three.
                bool is_campain = Random.Range(0, 3) == 1;
                wolf_server.RequestCampation( is_campain );
                if( is_campain )
                {
                    TestTool.Log("Robot Apply Campain:" + seat_player);
                }
                break;

            case StateCode.TABLE_STATE_CAMPAIN_DISSCUSS:
                int[] disscuse_list = WolfParse.GetList((string)dic["state_data"]);
                // When this robot's seat appears in the state_data list, it withdraws from the
                // campaign.
                bool is_disscuse = disscuse_list.IsInList(seat_player);
                if( is_disscuse )
                {
                    TestTool.Log("Robot Exit Campain:" + seat_player);
                    wolf_server.RequestPoliceExit();
                }
                break;
            case StateCode.TABLE_STATE_CAMPAIN__VOTE:
                break;
            case StateCode.TABLE_STATE_VOTE_TO_KILL:
                OnVoteWolfTime(dic);
                break;
        }
	}

    void OnVoteWolfTime(IDictionary dic)
    {
        WolfPlayer player = GetPlayer();
        float time = WolfParse.GetTime(dic, "time");
        if ( time>0.0f && player.IsAlive())
        {
            int vote = -1;
            int[] vote_who = WolfParse.GetList(dic.GetValue<string>("state_data"));
            // Returns without voting when its own seat is already in state_data. Otherwise
            // FilterVote draws the target from the live seats in that list, other than its own, or
            // from all other live seats when the list is null.
            if (IsInVoted(seat_player, vote_who))
            {
                return;
            }

            if (vote == -1)
            {
                int target = GetRandomPlayer(FilterVote, vote_who );
                wolf_server.RequestVoteWolf(target);
            }
        }
    }

    bool FilterVote(int index, params object[] objs)
    {
        if (players [index].IsAlive () && seat_player != index)
        {
            int[] vote_list = (int[])objs[0];
            if (vote_list != null)
            {
                // With a list present, only seats appearing in it pass.
                return IsInVoted(index, vote_list);
            }
            return true;
        }
        return false;
    }

    bool IsInVoted(int index,int[] vote_list)
    {
        if (vote_list != null)
        {
            for (int i = 0; i < vote_list.Length; i++)
            {
                if (vote_list[i] == index)
                return true;
            }
        }
        return false;
    }

    void OnCampainPoliceTalk( IDictionary dic ){
		float time = WolfParse.GetTime (dic, "time");
		if (time > 0.0f) {
			int talk_sit = int.Parse((string)dic ["talk_sit"]);
			// Passes only on its own turn, and only while the time is positive.
			if (talk_sit == seat_player) {
				wolf_server.RequestPoliceWordsPass ();
			}
		}
	}

    void OnVoteWolfResult(IDictionary dic)
    {
        int index = int.Parse((string)dic["vote_result"]);
        if (index >= 0)
        {
            // A negative vote_result leaves the table unchanged.
            ChangePlayerState(new int[] { index }, WolfPlayer.State.Dead);
        }
    }

    void OnSuicideResult(IDictionary dic)
    {
        can_suicide = false;
        int kill_who = int.Parse((string)dic["sit"]);
        ChangePlayerState(new int[] { kill_who }, WolfPlayer.State.Dead);
    }

    void OnHunterResult(IDictionary dic)
    {
        int[] sit_list = WolfParse.GetList((string)dic["kill_who"]);
        if (sit_list != null && sit_list.Length>=0)
        {
            ChangePlayerState(sit_list, WolfPlayer.State.Dead);
        }
    }

    void ShowDeath(IDictionary dic)
    {
        int[] death_list = WolfParse.GetList((string)dic["death"]);
        ChangePlayerState(death_list,WolfPlayer.State.Dead );
    }

	public void ChangePlayerState( int[] index,WolfPlayer.State state ){
		if (index != null && index.Length > 0) {
			for (int i = 0; i < index.Length; i++) {
				// Each entry must be a valid seat index into players.
				players [index [i]].SetState (state);
			}
		}
	}

	WolfPlayer GetPlayer(){
		return players [seat_player];
	}

	void OnTableInit(IDictionary dic){
		int sit_index = int.Parse ((string)dic ["sit"]);
		WolfPlayer.Role role = WolfParse.TranformRole ((string)dic ["role"]);

        TestTool.Log("Robot Role:" + WolfParse.GetRoleTitle( role ) + "  User:" + username + "  Seat:" + ( sit_index + 1 ) );
        InitPlayers(dic);
	}

    void InitPlayers(IDictionary dic)
    {
        // players is sized by the player count but filled by each entry's "sit", so seats are
        // expected to run from 0 to count minus 1.
        List<System.Object> list_players = dic["players"] as List<System.Object>;
        // The player info comes from the match that StartMatch stored.
        players = new WolfPlayer[list_players.Count];
        for (int i = 0; i < players.Length; i++)
        {
            IDictionary player = list_players[i] as IDictionary;
            int sit = int.Parse((string)player["sit"]);
            string username = (string)player["user_id"];
            WolfPlayerInfo info = match_result.GetPlayer(username);
            players[sit] = new WolfPlayer(info, sit);
        }

        // The robot's own seat and role come from the top-level keys of the same message.
        seat_player = int.Parse((string)dic["sit"]);
        WolfPlayer.Role role = WolfParse.TranformRole((string)dic["role"]);
        players[seat_player].SetRole(role);
    }

    void OnWerewolfTime(IDictionary dic){
		float time = WolfParse.GetTime (dic, "time");
		if (time > 0.0f) {
			int[] wolf_list = WolfParse.GetList ((string)dic ["wolf_list"]);
			// Marks every listed seat as Werewolf in the local table, so FilterAliveJustice
			// excludes them, this robot included, when it picks a kill target.
			for (int i = 0; i < wolf_list.Length; i++) {
				players [wolf_list [i]].SetRole (WolfPlayer.Role.Werewolf);
			}
			if (players [seat_player].IsAlive ()) {
				wolf_server.RequestKill (GetRandomPlayer (FilterAliveJustice));
			}
		}
	}

	bool FilterAliveJustice(int index,params object[] objs){
		return players [index].IsAlive ()  && players [index].GetRole () != WolfPlayer.Role.Werewolf;
	}

    void OnLastWordNotify(IDictionary dic)
    {
        int talk_sit = -1;

        float time = WolfParse.GetTime(dic, "time");
        // Either key naming this seat with positive time triggers a pass; both are checked
        // independently.
        if (dic.Contains("talk_sit"))
        {
            talk_sit = int.Parse((string)dic["talk_sit"]);
            if (talk_sit == seat_player && time > 0.0f)
            {
                wolf_server.RequestLastWordsPass();
            }
        }

        if (dic.Contains("cur_last_word"))
        {
            talk_sit = int.Parse((string)dic["cur_last_word"]);
            if (seat_player == talk_sit && time > 0.0f)
            {
                wolf_server.RequestLastWordsPass();
            }
        }
    }

    void OnTalkNotify(IDictionary dic)
    {
        int talk_sit = -1;
        if (dic.Contains("talk_sit"))
        {
            talk_sit = int.Parse((string)dic["talk_sit"]);
            float time = WolfParse.GetTime(dic, "time");
            if ( talk_sit==seat_player && time>0.0f )
            {
                wolf_server.RequestTalkPass();
            }
        }

        if (dic.Contains("cur_last_word"))
        {
            talk_sit = int.Parse((string)dic["cur_last_word"]);
            float time = WolfParse.GetTime(dic, "time");
            if (talk_sit == seat_player && time > 0.0f)
            {
                wolf_server.RequestTalkPass();
            }
        }
        

	}

    delegate bool Filter(int index, params object[] objs);
	int GetRandomPlayer(Filter filter,params object[] objs){
		int result = -1;
		// Draws seats uniformly until the filter accepts one, so at least one seat must pass or
		// the loop keeps drawing.
		while (result == -1) {
			int index = UnityEngine.Random.Range (0, players.Length);
			if (filter(index,objs)) {
				result = index;
			}
		}
		return result;
	}

	public void OnGodDo(IDictionary dic){
		if (!GetPlayer ().IsAlive ()) {
			return;
		}
		WolfPlayer.Role role = GetPlayer().GetRole ();
		float time = WolfParse.GetTime (dic, "time");
		switch (role) {
		case WolfPlayer.Role.Guard:
			// "data" names a seat the guard may not pick; any other live seat can be chosen, its
			// own included.
			int guard_one=int.Parse((string)dic["data"]);
               
            wolf_server.RequestGuard( GetRandomPlayer(FilterGuard,guard_one ));
			break;
		case WolfPlayer.Role.Hunter:
			wolf_server.RequestShot( GetRandomPlayer(FilterHunter));
			break;
		case WolfPlayer.Role.Prophet:
			wolf_server.RequestProphet( GetRandomPlayer(FilterProphet));
			break;
		case WolfPlayer.Role.Witch:
			// "data" must split on '|' into at least two parts. The "JY" token in the second part
			// leads to a coin flip between RequestDrag and RequestDragNone. Otherwise the "DY"
			// token in the first part leads to poisoning a random live seat other than its own,
			// and with neither token it sends RequestDragNone.
			string[] data = ((string)dic ["data"]).Split(new char[]{ '|' });
			bool dy = data [0] == "DY";
			bool jy = data [1] == "JY";
			if (jy ) {
				if( UnityEngine.Random.Range(0,2)==1 ){
					wolf_server.RequestDrag();
				}else{
					wolf_server.RequestDragNone();
				}
			} else if( dy ){
				wolf_server.RequestPosion(GetRandomPlayer(FilterPosion));
			}else{
				wolf_server.RequestDragNone();
			}
			break;
		}
	}

	bool FilterPosion(int index,params object[] objs){
		return players[index].IsAlive() && index != seat_player;
	}

	bool FilterProphet(int index,params object[] objs){
		return players[index].IsAlive() && index != seat_player;
	}

	bool FilterHunter(int index,params object[] objs){
		return players[index].IsAlive() && index != seat_player;
	}

    bool FilterGuard(int index, params object[] objs)
	{
        int out_one = (int)objs[0];
        return index != out_one && players[index].IsAlive();
	}

    internal void Update(float p)
    {
        if (this.wolf_server != null)
        {
            wolf_server.Update(p);
        }

        clock -= p;
        if (clock < 0.0f)
        {
            clock = 2.0f;
            // Resets to 2 seconds before checking, so checks run about every 2 seconds of
            // accumulated delta time.
            ThinkSuicide();
        }
    }

    private void ThinkSuicide()
    {
        if (!can_suicide)
        {
            return;
        }

        WolfPlayer player = GetPlayer();
        if (player.IsAlive())
        {
            WolfPlayer.Role role = player.GetRole();
            // Range(0, 1000) < 5 gives a 0.5% chance per check. Over a 60 second window that is 30
            // checks, so about a 14% chance of a request (1 − 0.995^30 ≈ 0.14).
            if (role == WolfPlayer.Role.Werewolf && Random.Range(0, 1000) < 5 )
            {
                wolf_server.RequestSuicide();
                // Cleared at once, so one window produces at most one request.
                can_suicide = false;
            }
        }


    }

    internal void StartMatch(MatchResult match_result, LoginInfo login_data)
    {
        // Stored before connecting because InitPlayers and TryReconnect both read it.
        this.match_result = match_result;
        this.wolf_server.StartConnect(match_result.server, login_data);
    }
}
