/*
 * Turns server data about rooms, matchmaking, login and game records into plain objects. Room
 * setups arrive as text split on '|', '&' and '^'. CreateRoomConfig sorts them by player count,
 * falls back to a built-in setup, and sets the static default_people. Login, match and record data
 * come from dictionaries. MatchMode turns a mode text such as "ALL:AABB" into per-role counts.
 * LoginInfo builds a MatchResult when its status says the player is already in a game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.brabenor.tool;

public class GameRoomPlayer
{
    public string user_id;
    public string nickname;
    public string avater;
    public bool home_oweners;
    public bool ready;
    /// <summary>
    /// Fields are user_id, nickname, avater, owner flag and ready flag. A flag is true only when it
    /// is 1.
    /// </summary>
    public GameRoomPlayer(string data)
    {
       string[] ss= data.Split('^');
       user_id = ss[0];
       nickname = ss[1];
       avater = ss[2];
       home_oweners = int.Parse(ss[3])==1;
       ready = int.Parse(ss[4])==1;
    }
}
public class CreateRoomCharacterData
{
	public WolfPlayer.Role role;
	public int num;
	public bool use ;
	/// <summary>
	/// Each entry is key^num^use. The key is mapped to a role by WolfParse.TranformRole, and use is
	/// true only for 1.
	/// </summary>
	public CreateRoomCharacterData(string data)
	{
        
		string[] ss = data.Split('^');
        string key = ss[0];
        num = int.Parse(ss[1]);
        use = int.Parse(ss[2])==1;
        role = com.telsaren.wolf.data.WolfParse.TranformRole(key);
        
	}
}

public class CreateRoomData
{
    public CreateRoomConfig.Model model;
    public int people_num;
    public CreateRoomCharacterData[] datas;
    /// <summary>
    /// The format is model|people|roles. For example, "0|12|1^4^1&amp;…" gives model TuBian, 12
    /// people, and one CreateRoomCharacterData for each '&amp;'-separated piece.
    /// </summary>
    public CreateRoomData(string data)
    {
        string[] ss = data.Split('|');
        this.model = (CreateRoomConfig.Model)(int.Parse(ss[0]));
        this.people_num = int.Parse(ss[1]);
        string character = ss[2];
        List<CreateRoomCharacterData> ls = new List<CreateRoomCharacterData>();
        string[] cs = character.Split('&');
        if(cs ==null || cs.Length==0)
        {
            TestTool.Log(model + "模式房间数据为空,请检查数据库数据");
        }
        // Every '&' piece must carry three '^' fields, or CreateRoomCharacterData throws.
        for(int i=0;i<cs.Length;i++)
        {
            ls.Add(new CreateRoomCharacterData(cs[i]));
        }
        datas = ls.ToArray();
    }

    public string GetModelString()
    {
        // Any model other than TuBian reads as 屠城模式.
        return model == CreateRoomConfig.Model.TuBian ? "屠边模式" : "屠城模式";
    }
}
public class CreateRoomConfig
{
    public enum Model
    {
        TuBian,
        TuCheng,
    }
    /// <summary>
    /// This 12-player setup is used only when the server list yields no entries.
    /// </summary>
    const string default_data = "0|12|1^4^1&2^4^1&10^1^1&11^1^1&12^1^1&13^1^1";
    private CreateRoomData[] datas;
    /// <summary>
    /// Empty and non-string entries are skipped. Because the default is added when nothing parses,
    /// datas always holds at least one entry.
    /// </summary>
    public CreateRoomConfig(IList list)
    {
        List<CreateRoomData> ls = new List<CreateRoomData>();
        if(list !=null && list.Count>0)
        {
            for(int i=0;i<list.Count;i++)
            {
                string data = list[i] as string;
                if(string.IsNullOrEmpty(data))
                {
                    continue;
                }
                TestTool.Log("CreateRoomConfig()  str = " + data);
                ls.Add(new CreateRoomData(data));
            }
        }
		if (ls.Count == 0) {
			ls.Add(new CreateRoomData(default_data));
		}
        // Sorting by ascending people_num means index 0 is the smallest room and the last index is
        // the largest.
        ls.Sort(RoomDataSort);
        datas = ls.ToArray();
		SetDafaultPeopleNum ();
    }

	/// <summary>
	/// This is static, so every constructed CreateRoomConfig overwrites it with its own largest
	/// room size.
	/// </summary>
	public static int default_people =12;
	private void SetDafaultPeopleNum()
	{
		if (datas!=null && datas.Length>0)
		{
			// After sorting, the last entry has the most players; configs for 9 and 12 give 12.
			CreateRoomData data = datas[datas.Length-1];
			default_people = data.people_num;
		}

	}
    private int RoomDataSort(CreateRoomData x, CreateRoomData y)
    {
        return x.people_num - y.people_num;
    }

    public int RoomDataLength()
    {
        if(datas!= null)
        {
            return datas.Length;
        }
        return 0;
    }

    /// <summary>
    /// Returns null for an index at or past the count.
    /// </summary>
    public CreateRoomData GetRoomIndexData(int index)
    {
        if(datas != null && index < datas.Length)
        {
            return datas[index];
        }
        return null;
    }

    /// <summary>
    /// Returns the first setup with exactly this player count, or null if there is none.
    /// </summary>
    public CreateRoomData GetRoomData(int people_num)
    {
        if(datas != null)
        {
            for(int i=0;i<datas.Length;i++)
            {
                if(datas[i].people_num == people_num)
                {
                    return datas[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the internal array itself, not a copy.
    /// </summary>
    public CreateRoomData[] GetRoomDatas()
    {
        return datas;
    }
}

public class VideoParams
{
	public string uid;
	public string password;
	public string host;
	public int port;
	public string realm;
	public string transport;
	public int video_size;

	/// <summary>
	/// port and video_size are stored as text and parsed with int.Parse.
	/// </summary>
	public VideoParams(IDictionary dic_video)
	{
		uid = dic_video.GetValue<string>("uid");
		password = dic_video.GetValue<string>("password");
		host = dic_video.GetValue<string>("host");
		port = int.Parse(dic_video.GetValue<string>("port"));
		realm = dic_video.GetValue<string>("realm");
		transport = dic_video.GetValue<string>("transport");
		video_size = int.Parse(dic_video.GetValue<string>("video_size"));
	}
}

public class LoginInfo
{
	public enum State
	{
		Normal,
		Create,
		Game,
	}
	public WolfPlayerInfo charactor;
	public string user_token;
	public string user_id;
	public int diamond;
	public bool de_status;
	public State state;
	public MatchResult match;
	public string sugg_icon;
	public VideoParams video_param;

	/// <summary>
	/// A null payload gives a fixed test user id and a token built from it, and leaves all other
	/// fields at their defaults. Otherwise the payload must be a Dictionary&lt;string, object&gt;.
	/// </summary>
	public LoginInfo(IDictionary payload)
	{
		if (payload == null)
		{
			user_id = "8000001";
			user_token = "asdsfd:"+user_id;
			return;
		}
		Dictionary<string, object> dic = payload as Dictionary<string, object>;

		user_token = dic["user_token"] as String;
		user_id = (string)dic["user_id"];
		// status is numeric text: 0 is Normal, 1 is Create and 2 is Game.
		state = (State)(int.Parse((string)dic["status"]));
		
		de_status = (bool)dic["dE_status"];
		// Character data is read unless the player still has to create one. room_info is read only
		// in Game, to rebuild the running match.
		if (state != State.Create)
		{
			charactor = new WolfPlayerInfo(dic["character"] as Dictionary<string, object>);
			charactor.user_id = user_id;
			if (state == State.Game)
			{
				match = new MatchResult(dic["room_info"] as IDictionary);
			}
		}
		if(dic.ContainsKey("diamond"))
		{
			// The cast needs the stored value to be a boxed int.
			this.diamond = (int)dic["diamond"];
		}
		IDictionary dic_video = dic.GetValue<IDictionary>("vide_params");
		if (dic_video != null)
		{
			this.video_param = new VideoParams(dic_video);
		}
		this.sugg_icon = dic.GetValue<string>("headimg");
		// Inside the editor, the server's avatar URL is always replaced by a fixed one.
		if (Application.isEditor)
		{
			sugg_icon = "http://avatar.example/icon/132";
		}
		Debug.Log("Login Data: user_id=" + user_id + ", status=" + state);
	}

	/// <summary>
	/// Attaches the newly created character to this user and moves the state from Create to Normal.
	/// </summary>
	internal void CreateCharactor (WolfPlayerInfo data)
	{
		this.charactor = data;
		charactor.user_id = user_id;
		state = State.Normal;
	}
}

public class LoginConfig
{
	public int web_ping_time;
	public int web_time_out;
	public int match_ping_time;
	public int match_time_out;
	public int game_ping_time;
	public int game_time_out;

	public string match_server;


	/// <summary>
	/// A value that reads as 0 falls back to the default: 4 for ping intervals and 10 for timeouts.
	/// </summary>
	public LoginConfig (Dictionary<string, object> dic)
	{
		this.match_server = dic.GetValue<string> ("config_match_server");
		this.web_ping_time = GetTime (dic, "web_liveping", 4);
		this.web_time_out = GetTime(dic,"web_timeout",10);
		this.match_ping_time =GetTime (dic, "match_liveping",4);
		this.match_time_out = GetTime (dic, "match_timeout",10);
		this.game_ping_time =GetTime (dic, "game_liveping",4);
		this.game_time_out =GetTime (dic, "game_timeout",10);
	}

	public int GetTime (IDictionary dic,string key,int def_val)
	{
		int time = dic.GetValue<int>(key);
		if (time == 0)
		{
			time = def_val;
		}
		return time;
	}
}

public class MatchMode
{
	public enum Type
	{
		CAMP,
		ALL,
	}
	public enum View
	{
		Avatar,
		Video,
	}
	public Type type;               //类型
	public View view;           //视图
	public int[] roles;

	/// <summary>
	/// The format is type:roles[:view]. "ALL:AABBCCDD:avatar" gives type ALL, two each of the four
	/// roles mapped from A to D, and view Avatar. The type text must match an enum name exactly.
	/// Letters whose role index falls outside 0 to 5 are skipped.
	/// </summary>
	public MatchMode(string str)
	{
		string[] array = str.Split(':');
		this.type = (Type)System.Enum.Parse(typeof(Type), array[0]);
		roles = new int[6];


		for (int i = 0; i < array[1].Length; i++)
		{
			char c = array[1][i];
			int index = (int)GetRole(c);
			if (index >= 0 && index < roles.Length)
			{
				roles[index] = roles[index] + 1;
			}
		}
		if (array.Length > 2)
		{
			// Only the exact text "video" selects Video.
			view = array[2] == "video" ? View.Video : View.Avatar;
		}
		else
		{
			view = View.Avatar;
		}
	}

	/// <summary>
	/// The letters A to F map to six roles; any other character gives Unkown.
	/// </summary>
	public static WolfPlayer.Role GetRole(char c)
	{
		WolfPlayer.Role role = WolfPlayer.Role.Unkown;
		switch (c)
		{
			case 'A':
				role = WolfPlayer.Role.Villiage;
				break;
			case 'B':
				role = WolfPlayer.Role.Werewolf;
				break;
			case 'C':
				role = WolfPlayer.Role.Prophet;
				break;
			case 'D':
				role = WolfPlayer.Role.Witch;
				break;
			case 'E':
				role = WolfPlayer.Role.Hunter;
				break;
			case 'F':
				role = WolfPlayer.Role.Guard;
				break;
		}
		return role;
	}

	/// <summary>
	/// Sums the per-role counts, so "AABBCCDD" gives 8.
	/// </summary>
	internal int GetRoleCount()
	{
		int count = 0;
		for (int i = 0; i < roles.Length; i++)
		{
			count += roles[i];
		}
		return count;
	}
}
public class MatchPrepare
{
	public int player_count;
	public MatchMode mode;
	public WolfPlayerInfo[] players;
	public string prepare_id;
	public float time;
	public MatchPrepare(IDictionary dic)
	{
		String str = (string)dic["mode"];
		this.mode = new MatchMode(str);
		List<object> ls = dic["players"] as List<object>;
		this.players = new WolfPlayerInfo[ls.Count];
		for (int i = 0; i < ls.Count; i++)
		{
			this.players[i] = new WolfPlayerInfo(ls[i] as IDictionary);
		}
		this.prepare_id = (string)dic["prepare_id"];
		// time arrives in milliseconds, so "15000" becomes 15 seconds.
		this.time = int.Parse((string)dic["time"]) * 0.001f;
		this.player_count = this.players.Length;
	}
}

public class MatchResult
{
	public enum Code
	{

		Match,
		Cancel,
		Reconnect,
		Punishment,
		Lost,
	}
	public Code result;
	public MatchMode mode;
	public WolfPlayerInfo[] players;
	public string room_id;
	public string server;
	public string scene;
	public MatchResult(IDictionary dic)
	{
		// A missing match_code counts as Reconnect, as with the room_info passed in by LoginInfo.
		if (dic.Contains("match_code"))
		{
			result = (Code)(int.Parse((string)dic["match_code"]));
		}
		else
		{
			result = Code.Reconnect;
		}
		// Only Match and Reconnect fill mode, players, room_id and server. Other codes leave
		// players null.
		if (result == Code.Match || result == Code.Reconnect)
		{
			String str = (string)dic["mode"];
			this.mode = new MatchMode(str);
			List<object> ls = dic["players"] as List<object>;
			this.players = new WolfPlayerInfo[ls.Count];
			for (int i = 0; i < ls.Count; i++)
			{
				this.players[i] = new WolfPlayerInfo(ls[i] as IDictionary);
			}
			this.room_id = (string)dic["room_id"];
			this.server = (string)dic["server"];
		}
	}

	/// <summary>
	/// Needs players to be filled, which holds only for Match or Reconnect results.
	/// </summary>
	internal WolfPlayerInfo GetPlayer(string user_id)
	{
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].user_id == user_id)
			{
				return players[i];
			}
		}
		return null;
	}
}
public class RecordInfo
{
	public MatchMode mode;
	public WolfPlayer.Role role;
	public bool win;
	public string time;
	public string game_id;
	public int exp;
	public string room_id;
	/// <summary>
	/// Fills random sample values: a role from 0 to 5, a game id from 111111 to 9999998, and a
	/// coin-flip win.
	/// </summary>
	public RecordInfo()
	{
		this.mode = new MatchMode("ALL:AABBCCDD:avatar");
		this.role = (WolfPlayer.Role)(UnityEngine.Random.Range(0, 6));
		this.time = System.DateTime.Now.ToString("yyyy-MM-dd  hh:mm:ss");
		this.game_id = UnityEngine.Random.Range(111111, 9999999).ToString();
		win = UnityEngine.Random.Range(0, 2) == 1;
	}

	public RecordInfo(IDictionary dic)
	{
		game_id = dic.GetValue<int>("game_id").ToString();
		// The role comes from the first letter of the role text, using MatchMode's letter mapping.
		role = MatchMode.GetRole(dic.GetValue<string>("role")[0]);
		this.exp = dic.GetValue<int>("experence");
		this.room_id = dic.GetValue<string>("room_id");
		mode = new MatchMode(dic.GetValue<string>("mode"));
		time = dic.GetValue<string>("end_time");
		int win = dic.GetValue<int>("iswin");
		// For a werewolf, iswin is inverted: iswin 1 means a loss and any other value means a win.
		this.win = role == WolfPlayer.Role.Werewolf ? win != 1 : win == 1;
	}
}
