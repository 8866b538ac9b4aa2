/*
 * Drives the account screen: it builds six sub-panels from the link list, turns their events into
 * requests on www_server, and handles the replies. Login, register, password reset and
 * verification go to the /sso endpoints. Most of these raise the Connecting share event before
 * sending and lower it in their reply handler. A successful login stores a LoginConfig, may save
 * the account to File_Account, and raises SceneEvent.Login. Startup goes through RequestConfig or
 * OnPlatformConfigOver, then the version check, then ShowLogin, which picks the account or
 * third-party panel from the platform login type. SetPlatform must run before any request, because
 * www_server is only assigned there.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;
using com.brabenor.platform;

public class AccountRelationManager : RelationManager
{
    /// <summary>
    /// 上次登录的帐号,明文保存
    /// </summary>
    const string File_Account = "account";
    /// <summary>
    /// 登录
    /// </summary>
    const string URL_Login = "/sso/login";
    /// <summary>
    /// 退出
    /// </summary>
    const string URL_Logout = "/sso/logout";
    /// <summary>
    /// 注册
    /// </summary>
    const string URL_Regist = "/sso/reg_user";
    const string URL_Verify = "/sso/verify";
    const string URL_Forget = "/sso/recover_pass";
    const string URL_Config = "/sys/bbs";

    AccountMainRelation account_main;
    AccountRegistRelation account_regist;
    AccountForgetRelation account_forget;
    AccountDebugRelation account_debug;
    AccountLoginRelation account_login;
    AccountThirdRelation account_third;

    WWWServer www_server;

    /// <summary>
    /// Registers for debug SSO host changes, then builds the panels from link lists 0 to 5. Login,
    /// third-party, register and forget share OnAccountEvent; debug has its own handler and main
    /// has none.
    /// </summary>
    public AccountRelationManager(RelationLink list):base(list)
    {
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.SetSSO, OnSetSSO);

        account_main = new AccountMainRelation(list.GetLinkList(0));
        account_regist = new AccountRegistRelation(list.GetLinkList(1));
        account_forget = new AccountForgetRelation(list.GetLinkList(2));
        account_debug = new AccountDebugRelation(list.GetLinkList(3));
        account_login = new AccountLoginRelation(list.GetLinkList(4));
        account_third = new AccountThirdRelation(list.GetLinkList(5));        

        account_login.SetEventDelegate<AccountEvent>(OnAccountEvent);
        account_third.SetEventDelegate<AccountEvent>(OnAccountEvent);
        account_regist.SetEventDelegate<AccountEvent>(OnAccountEvent);
        account_forget.SetEventDelegate<AccountEvent>(OnAccountEvent);
        account_debug.SetEventDelegate<AccountDebugRelation.Event>(OnDebugEvent);
    }

    static Encoding encoding = Encoding.UTF8;
    /// <summary>
    /// Logs in with the first robot entry only, and forwards both full lists on the debug Login
    /// event. An empty robots list makes names[0] throw.
    /// </summary>
    private void OnDebugEvent(AccountDebugRelation.Event evt, params object[] objs)
    {
        switch( evt )
        {
            case AccountDebugRelation.Event.Login:
                {
                    List<string> names = (List<string>)objs[0];
                    List<string> psws = (List<string>)objs[1];

                    LoginWithAccount(names[0], psws[0]);
                    DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.Login, names, psws);
                }
                break;
        }
    }

    private void OnSetSSO(params object[] objs)
    {
        // objs[0] must be the new host string; it is applied to the WWWServer stored under "www".
        DataManager.Get<WWWServer>("www").SetHost((string)objs[0]);
    }

    public void SetPlatform( WWWServer www_server, Config config)
    {
        // Every request method calls www_server.Connect, so this must be set before the first
        // request.
        this.www_server = www_server;
    }

    /// <summary>
    /// The layout of objs follows the sender's CallEvent arguments. Login carries username and
    /// password, Login_Third an int source, Regist and Forget_Submit carry mobile, code and
    /// password, and both verify events carry the mobile.
    /// </summary>
    private void OnAccountEvent(AccountEvent evt, params object[] objs)
    {
        switch (evt)
        {
            case AccountEvent.Login:
                {
                    string username = (string)objs[0];
                    string password = (string)objs[1];
                    LoginWithAccount(username, password);
                }
                break;
            case AccountEvent.Login_Device:
                {
                    LoginWithDevice();
                }
                break;
            case AccountEvent.Login_Third:
                {
                    int src = (int)objs[0];
                    DataManager.Get<PlatformProcess>("platform").Login(-1, src);
                }
                break;
            case AccountEvent.Show_Regist:
                {
                    account_regist.Show();
                }
                break;
            case AccountEvent.Show_Forget:
                {
                    account_forget.Show();
                }
                break;
            case AccountEvent.Regist:
                {
                    Regist((string)objs[0], (string)objs[1], (string)objs[2]);
                }
                break;
            case AccountEvent.Forget_Submit:
                Forget((string)objs[0], (string)objs[1], (string)objs[2]);
                break;
            // Registration and password reset share one verification request.
            case AccountEvent.Regist_Verify:
            case AccountEvent.Forget_Verify:
                RequestVerify((string)objs[0]);
                break;
        }
    }

    /// <summary>
    /// Sends the mobile with an empty img_verify. No Connecting indicator is raised here, and
    /// OnVerifyOver does not lower one.
    /// </summary>
    void RequestVerify(string mobile)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("mobile", mobile);
        dic.Add("img_verify", string.Empty);
        www_server.Connect(URL_Verify, dic, OnVerifyOver);
    }

    void OnVerifyOver(WWWServer.Result result, byte[] data)
    {
        // A null payload means an empty reply. Otherwise the server's msg is shown whether or not
        // the request succeeded.
        IDictionary dic = (IDictionary)GetPayload(data);
        if (dic == null)
        {
            MessageTool.MessageBox("无法连接到服务器,请稍后再试");
            return;
        }
        string msg = (string)dic["msg"];
        MessageTool.Hint(msg);
    }

    /// <summary>
    /// The mobile number is sent as username together with this device's id.
    /// </summary>
    void Regist(string mobile, string verify, string password)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("username",mobile);
        LocalInfo info = DataManager.Get<LocalInfo>("local_info");
        dic.Add("device_id", info.device_id);
        dic.Add("verify", verify);
        dic.Add("password", password);

        www_server.Connect(URL_Regist, dic, OnRegistOver);
    }

    void Forget(string mobile, string verify, string password)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("username", mobile);
        dic.Add("verify", verify);
        dic.Add("password", password);

        www_server.Connect(URL_Forget, dic, OnForgetOver);
    }

    void OnForgetOver(WWWServer.Result result, byte[] data)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

        IDictionary dic = (IDictionary)GetPayload(data);
        if (dic == null)
        {
            MessageTool.MessageBox("无法连接到服务器,请稍后再试");
            return;
        }

        string msg = (string)dic["msg"];

        // err_code is compared as the string "0". On success the panel closes with a fixed hint;
        // otherwise the server's msg is shown and the form stays open.
        if ((string)dic["err_code"] == "0")
        {
            account_forget.Hide();
            MessageTool.Hint("密码重置成功");
        }
        else
        {
            MessageTool.Hint(msg);
        }
    }

    /// <summary>
    /// Empty fields stop here with a message box. Connecting is raised only after both checks pass,
    /// so an early return leaves no indicator to lower.
    /// </summary>
    void LoginWithAccount(string username, string password)
    {
        if (string.IsNullOrEmpty(username))
        {
            MessageTool.MessageBox("请输入帐号");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            MessageTool.MessageBox("请输入密码");
            return;
        }
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("username", username);
        dic.Add("type", "normal");
        dic.Add("password", password);

        // login_dic is stored before device_id and gps are added. OnLogin later reads its type,
        // and SaveLoginDic reads its username and password.
        DataManager.Set("login_dic", dic);

        LocalInfo info = DataManager.Get<LocalInfo>("local_info");
        dic.Add("device_id", info.device_id );
        dic.Add("gps", info.GetGPS());

        www_server.Connect(URL_Login, dic, OnLogin );

    }

    void OnRegistOver(WWWServer.Result result, byte[] data)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

        IDictionary dic = (IDictionary)GetPayload(data);
        if (dic == null)
        {
            MessageTool.MessageBox("无法连接到服务器,请稍后再试");
            return;
        }

        string msg = (string)dic["msg"];

        if ((string)dic["err_code"] == "0" )
        {
            account_regist.Hide();

            MessageTool.Hint("注册成功");
        }
        else
        {
            MessageTool.Hint(msg);
        }
    }

    /// <summary>
    /// On success, sends the platform login type, device id, token and GPS to the login URL. On
    /// failure it only lowers the Connecting indicator.
    /// </summary>
    public void LoginThird(ResultLogin res)
    {
        if (res.code == Result.Code.RES_CODE_NO_ERROR)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("type", res.login_type);
            LocalInfo info = DataManager.Get<LocalInfo>("local_info");
            dic.Add("device_id", info.device_id);
            dic.Add("access_token", res.token);
            dic.Add("gps", info.GetGPS());
            Login(dic, OnLogin );
        }
        else
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
        }
    }

    public void Login(Dictionary<string, object> data, WWWServer.OnWWWOver over)
    {
        www_server.Connect(URL_Login, data, over);
    }

    private void SaveLogintToken(IDictionary dic)
    {
        FileAccess.WriteFileString(File_Account, Json.Serialize(dic));
    }

    /// <summary>
    /// A quick login sends sso_type "quick" with the device id and no username or password.
    /// </summary>
    public void LoginWithDevice()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("sso_type", "quick");
        LocalInfo info = DataManager.Get<LocalInfo>("local_info");
        dic.Add("device_id", info.device_id);
        StartLogin(dic);
    }

    public void LoginWithID(string id)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("sso_type", "quick");
        dic.Add("device_id", id);
        StartLogin(dic);
    }

    public void LoginWithRandom()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("sso_type", "quick");
        LocalInfo info = DataManager.Get<LocalInfo>("local_info");
        // Random.Range with int arguments excludes the upper bound, so 0 to 9998 is appended as
        // text. For example, device id "abc" with 42 gives "abc42".
        dic.Add("device_id", info.device_id + UnityEngine.Random.Range(0, 9999));
        StartLogin(dic);
    }

    /// <summary>
    /// Every login started here ends in OnLogin, which lowers Connecting again.
    /// </summary>
    public void StartLogin(Dictionary<string, object> dic )
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        Login(dic, OnLogin );
    }

    /// <summary>
    /// Raises SceneEvent.Login with a fixed payload without contacting the server.
    /// </summary>
    void OnLoginTest()
    {
        IDictionary json_data = new Dictionary<string, object>();
        json_data.Add("token", "8888");
        json_data.Add("user_id", 8000005);
        json_data.Add("nickname", "wawawaw");
        json_data.Add("headimg", string.Empty);
        json_data.Add("diamond", 9);
        json_data.Add("sex", "2");
        DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Login, json_data);
    }

    /// <summary>
    /// Returns null for a null or empty reply, which callers report as a connection failure;
    /// otherwise the payload is parsed from offset 0.
    /// </summary>
    public IDictionary GetPayload(byte[] data)
    {
        if (data == null || data.Length == 0)
            return null;

        return ProtocolEx.ParsePayload2<IDictionary >(data, 0);     
    }

    void OnLogin(WWWServer.Result result, byte[] data)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

        IDictionary payload = (IDictionary)GetPayload(data);
        if (payload == null)
        {
            MessageTool.MessageBox("无法连接到服务器,请稍后再试");
            return;
        }

        if ((string)payload["err_code"] == "0")
        {
            // Uses the "as" cast, so the constructor receives null when "config" is missing or not
            // a Dictionary<string, object>.
            LoginConfig config = new LoginConfig(payload["config"] as Dictionary<string, object>);
            DataManager.Set("login_config", config);

            IDictionary dicx = DataManager.Get<IDictionary>("login_dic");
            // Only LoginWithAccount sets login_dic, so the account is saved only when the stored
            // dictionary has type "normal".
            if (dicx != null && CollectionTool.GetValue<string>(dicx, "type") == "normal")
            {
                SaveLoginDic(dicx);
            }
            DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Login, (IDictionary)payload);
        }
        else
        {
            MessageTool.MessageBox((string)payload["msg"]);
        }
    }

    /// <summary>
    /// The file is overwritten each time. The password is written only when the save-password box
    /// is ticked, so unticking it removes a saved password after the next successful login.
    /// </summary>
    private void SaveLoginDic(IDictionary dic)
    {
        IDictionary dicx = new Dictionary<string, object>();
        if (account_login.IsSaveAccount())
        {
            dicx.Add("username", CollectionTool.GetValue<string>(dic, "username"));
            if( account_login.IsSavePassword() )
                dicx.Add("password", CollectionTool.GetValue<string>(dic,"password"));
        }
        FileAccess.WriteFileString(File_Account, Json.Serialize(dicx));
    }

    /// <summary>
    /// Lowers Connecting, then chooses a panel from the platform login type. In the editor the type
    /// is forced to NoThird, so the account panel is shown.
    /// </summary>
    public void ShowLogin()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
        PlatformProcess platform = DataManager.Get<PlatformProcess>("platform");
        PlatformLoginType login_type = platform.GetPlatformLoginType();

        Debug.Log("------------------------------Show Login:" + login_type);
        if (Application.isEditor)
        {
            login_type = PlatformLoginType.NoThird;
        }

        int server = GameOption.GetValue("Server");

        switch (login_type)
        {
            case PlatformLoginType.NoThird:
            case PlatformLoginType.Account:
            case PlatformLoginType.WeiXin_MobileAccount:
                
				string saved_account = FileAccess.ReadFileString ( File_Account);
				// The saved text is the JSON written by SaveLoginDic. A missing or empty file
				// clears both fields instead.
				if ( !string.IsNullOrEmpty(saved_account) )
				{
                    Dictionary<string, object> dic = Json.Deserialize(saved_account) as Dictionary<string, object>;
                    string username = CollectionTool.GetValue<string>(dic, "username");
                    string password = CollectionTool.GetValue<string>(dic, "password");

                    account_login.SetDefaultAccount(username, password);


				}else
                {
                    account_login.SetDefaultAccount(string.Empty, string.Empty);
                }

                account_third.Hide();
                // WeiXin_MobileAccount also shows the third-party button beside the account
                // fields.
                account_login.ShowLogin(false, login_type == PlatformLoginType.WeiXin_MobileAccount);
                break;

            case PlatformLoginType.Activate:
            case PlatformLoginType.MobileAccount:
            case PlatformLoginType.WeiXin:
                // These types hide the account panel and hand the type to the third-party panel.
                account_login.Hide();
                account_third.ShowLogin(login_type);
                break;
        }
    }

    /// <summary>
    /// Logs in silently only when both username and password were saved. Because the password is
    /// saved only with the toggle ticked, nothing happens otherwise.
    /// </summary>
    public void LoginByLastAccount()
    {
        string saved_account = FileAccess.ReadFileString(File_Account);

        if (!string.IsNullOrEmpty(saved_account))
        {
            Dictionary<string, object> dic = Json.Deserialize(saved_account) as Dictionary<string, object>;
            if (dic.ContainsKey( "username" ) && dic.ContainsKey( "password" ))
            {
                string username = dic[ "username" ] as string;
                string password = (string)dic[ "password" ];

                Dictionary<string, object> login = new Dictionary<string, object>();
                login.Add("username", username);
                login.Add("type", "normal");
                login.Add("password", password);

                StartLogin(login);
            }
        }
    }

    public enum ErrorCode
    {
        WeixinCode = 100,
        InvilideSSO = 200,
        SystemError = 300,


        LoginSucess = 0,
        LoginFail = 1,
    }

    internal void OnSDKLogin(ResultLogin res)
    {
        LoginThird(res);
    }

    /// <summary>
    /// Sends user id and token to the logout URL; the caller's callback handles the reply, and
    /// Connecting is not touched.
    /// </summary>
    internal void Logout(string user_id, string user_token, WWWServer.OnWWWOver over)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("user_id",user_id );
        dic.Add("user_token", user_token);

        www_server.Connect(URL_Logout, dic, over);
    }

    /// <summary>
    /// Stores a default ClientConfig and treats the version check as OK, which goes straight to
    /// ShowLogin without any network request.
    /// </summary>
    internal void RequestConfig()
    {
        ClientConfig config = new ClientConfig();
        DataManager.Set("client_config", config);

        OnVersionCheck(VersionCheck.State.OK);
    }
    
    /// <summary>
    /// A non-empty reply is parsed into a ClientConfig and its version data is checked. An empty
    /// reply shows a message box whose callback is OnReloadConfig.
    /// </summary>
    public void OnPlatformConfigOver(WWWServer.Result result, byte[] data)
    {
        if (data != null && data.Length > 0)
        {
            IDictionary dic = ProtocolEx.ParsePayload2<IDictionary>(data, 0);

            ClientConfig config = new ClientConfig(dic);
            DataManager.Set("client_config", config);

            VersionCheck.CheckVersion(config.version_data, OnVersionCheck);
        }
        else
        {
            MessageTool.MessageBox("无法连接到服务器,请稍后再试", new MessageBoxRelation.Callback(OnReloadConfig));
        }
    }

    private void OnVersionCheck(VersionCheck.State state)
    {
        // Only the OK state shows the login panel; every other state is ignored here.
        switch (state)
        {
            case VersionCheck.State.OK:
                ShowLogin();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Closes the box, then continues through RequestConfig with the default config.
    /// </summary>
    private void OnReloadConfig(MessageBoxRelation box, object[] objs)
    {
        box.Destroy();
        RequestConfig();
    }

    /// <summary>
    /// Raises Connecting and hides both the account and third-party panels.
    /// </summary>
    internal void ShowLoading()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        account_login.Hide();
        account_third.Hide();
    }
}
