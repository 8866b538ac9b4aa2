/*
 * Boots the client and then drives its per-frame work. Awake publishes shared services, scene
 * components and config under DataManager keys. It initializes the account, lobby and wolf scenes,
 * ends all three, and then starts only the account scene. Update advances the delay timer, time
 * ticker, lobby processer and escape handler, and polls network reachability. Pause, resume,
 * destroy and URL callbacks are forwarded as ShareEvent calls on "event_share". The nested
 * PlatformCallback routes platform SDK events to the account or scene event managers.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;
using com.brabenor.socket;
using com.telsaren.wolf.lobby;
using com.telsaren.wolf;
using com.brabenor.platform;
using MiniJSON;
using com.brabenor.plugin;
using com.brabenor.analytics;

public class GlobalObject : MonoBehaviour
{
    const float Duration_Gps = 5f;
    const float Duration_Ping = 1f;
    /// <summary>
    /// clock_network counts down from this value, so reachability is sampled every 0.1 seconds
    /// rather than every frame.
    /// </summary>
    const float Duration_Network = 0.1f;
    float clock_gps;
    float clock_ping;
    float clock_network;
    DelayTimer delay_timer;
    TimeTicker time_ticker;
    LobbyProcesser processer;
    EscapeExit escape_exit;
    
    /// <summary>
    /// Editor-only override for the reachability reading, toggled with F1; while it holds
    /// NotReachable the real reading is used.
    /// </summary>
    NetworkReachability testnet;
    void Awake()
    {
        // The event managers are stored first so that later steps in Awake, and other components,
        // can fetch them through DataManager.
        DataManager.Set("verify_version", false);
        DataManager.Set("New_Match_Mode", true);
        DataManager.Set<EventManager<SceneEvent>>("event_scene", new EventManager<SceneEvent>());
        DataManager.Set<EventManager<ShareEvent>>("event_share", new EventManager<ShareEvent>());
        // Keeps this object alive across scene loads; the four scene roots are kept the same way
        // further down.
        DontDestroyOnLoad(gameObject);
        DebugMode.Init();
        WolfTextInfo.Read();
        DataManager.Set("main", this);
        ConfigLog();

        GameOption.ReadOption();

        delay_timer = new DelayTimer();
        DataManager.Set("delay_timer", delay_timer);

        time_ticker = new TimeTicker();
        DataManager.Set("time_ticker", time_ticker);

        string app_version = UnityEngine.Application.version;
        DataManager.Set("app_version", app_version);
        Config version = Config.CreateConfigWithFile("Data/Config_version");
        // Example: app version "1.2" and ClientVersion "7" from Data/Config_version give "1.2.7".
        string display_version = string.Format("{0}.{1}", app_version, version.GetValue("ClientVersion"));
        DataManager.Set("display_version", display_version);


        Application.runInBackground = false;

        WWWServer www_server = GameObject.Find("Global/WWW").GetComponent<WWWServer>();
        www_server.Init();

        SocketThread socket = GameObject.Find("Global/Socket").GetComponent<SocketThread>();
        DataManager.Set("socket", socket);

        ScreenShot screenshot = GameObject.Find("Global/ResourceCache").GetComponent<ScreenShot>();
        DataManager.Set("screen_shot", screenshot);


        StreamAssetsLoader stream_loader = GameObject.Find("Global").GetComponent<StreamAssetsLoader>();
        DataManager.Set<StreamAssetsLoader>("stream_loader", stream_loader);

        Config config_account = Config.CreateConfigWithFile("Data/config_account");
        DataManager.Set<Config>("config_account", config_account);

        KuPlay kuplay = GameObject.Find("Global/Kuplay").GetComponent<KuPlay>();
        DataManager.Set("kuplay", kuplay);


        UrlRecieve url_recieve = GameObject.Find("Global/UrlRecieve").GetComponent<UrlRecieve>();
        url_recieve.InitRecieve(OnUrlRecieve);

        DataManager.Set("www", www_server);
        // The web server's host comes from the "ip" value of Data/config_account.
        www_server.SetHost(config_account.GetValue("ip"));

       


        GameObject common_scene = GameObject.Find("CommonScene");
        GameObject share_object = GameObject.Find("ShareUI");

        GameObject account_object = GameObject.Find("AccountScene");
        GameObject lobby_object = GameObject.Find("LobbyScene");
        GameObject wolf_object = GameObject.Find("WolfScene");

        // share_ui must be registered before the EndScene calls below, because WolfScene.EndScene
        // fetches it from DataManager and clears it.
        com.telsaren.wolf.shareui.ShareRelationManager share_relation = new com.telsaren.wolf.shareui.ShareRelationManager(share_object.GetComponent<com.priroria.relation.RelationLink>());
        DataManager.Set("share_ui", share_relation);


        CommonRelationManager common_relation = new CommonRelationManager(common_scene.GetComponent<com.priroria.relation.RelationLink>());

        AccountScene account = account_object.GetComponent<AccountScene>();
        DataManager.Set("scene_account", account);

        LobbyScene lobby_scene = lobby_object.GetComponent<LobbyScene>();
        DataManager.Set("scene_lobby", lobby_scene);
        WolfScene wolf_scene = wolf_object.GetComponent<WolfScene>();
        DataManager.Set("scene_wolf", wolf_scene);
        PlatformProcess platform_process = GameObject.Find("PlatformProcess").GetComponent<PlatformProcess>();
        DataManager.Set("platform", platform_process);
        ResourceCache resource_cache = GameObject.Find("ResourceCache").GetComponent<ResourceCache>();
        DataManager.Set("resource_cache", resource_cache);
        Texture2D default_texture=Resources.Load<Texture2D>("Head/createrole_touxiang_1");
        DataManager.Set("default_texture", default_texture);
        Debug.Log("default_texture:" + default_texture + "   " + DataManager.Get<Texture2D>("default_texture"));
        DontDestroyOnLoad(common_scene);
        DontDestroyOnLoad(lobby_object);
        DontDestroyOnLoad(wolf_object);
        DontDestroyOnLoad(account_object);

        resource_cache.SetAssetDirectory("asasa");
        
        
        escape_exit = new EscapeExit();
       
        account.Init();

        // Stored so that Update ticks the lobby processer every frame from now on.
        processer = lobby_scene.Init();
        wolf_scene.Init();
        WolfSound sound = new WolfSound(GameObject.Find("Global/SoundManager").GetComponent<SoundManager> ());
        DataManager.Set("wolf_sound", sound);

        // All three scenes were initialized above and are now ended; WolfScene.EndScene
        // deactivates its GameObject. Only the account scene is started, and only after the
        // platform is set up.
        account.EndScene();

        lobby_scene.EndScene();

        wolf_scene.EndScene();
        TextAsset text= Resources.Load< TextAsset>("Data/config_platform");
        // Data/config_platform holds JSON, and its parsed dictionary selects the platform
        // implementation through PlatformFactory. PlatformCallback receives that platform's
        // events, and the account scene gets the platform only after this Init.
        platform_process.Init(new PlatformCallback(), PlatformFactory.CreatePlatform(Json.Deserialize(text.text) as Dictionary<string, object>));
       account.SetPlatform(www_server, config_account);
        account.StartScene();
        // local_info is read by UpdateNetwork on every sample, so it must be registered before the
        // first Update.
        LocalInfo local_info = new LocalInfo();
        DataManager.Set("local_info", local_info);
        local_info.device_id = SystemInfo.deviceUniqueIdentifier;



        // The screen never dims, and rendering is capped at 40 frames per second.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        Application.targetFrameRate = 40;

        AnalyticsReciver.Init(stream_loader);
        JPush.Init();
        AccountScene.event_accont.RegistEvent(AccountSceneEvent.Agreement, OnAgreement);

        ShareTool share_tool = new ShareTool();
        DataManager.Set("Share_Tool", share_tool);
    }

    /// <summary>
    /// Passes the incoming URL handler to ShareEvent.URL listeners.
    /// </summary>
    void OnUrlRecieve(UrlHandler handler)
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.URL, handler);

    }


    void OnAgreement(params object[] objs)
    {
    }

    IEnumerator OnGameStart()
    {
        yield return new WaitForSeconds(Duration_Network);
    }
    /// <summary>
    /// Turns TestTool log tags on or off. The editor gets extra tags and switches Socket and
    /// CollectionTool's tag off; the last four tags are on in every build.
    /// </summary>
    public void ConfigLog()
    {
        if (Application.isEditor)
        {
            TestTool.SetTag("default", true);
            TestTool.SetTag("UI_Tool", true);
            TestTool.SetTag("Wolf", true);
            TestTool.SetTag("Socket", false);


            TestTool.SetTag("WWW", true);
            TestTool.SetTag("Relation", true);
            TestTool.SetTag(CollectionTool.Tag, false);
            TestTool.SetTag("MessageTool", true);
            TestTool.SetTag("Lobby", true);
        }
        TestTool.SetTag("Base_WWW", true);
        TestTool.SetTag("protocolex", true);

        TestTool.SetTag("Platform", true);

        TestTool.SetTag("GVoiceTool", true);

    }
    public void StartGPS()
    {
        // If the user has disabled location it returns without starting the service. Otherwise it
        // starts with 10 m desired accuracy and a 10 m update distance.
        if (!Input.location.isEnabledByUser)
        {
            string error = ("isEnabledByUser value is:" + Input.location.isEnabledByUser + " Please turn on the GPS");

            return;
        }
        Input.location.Start(10F, 10F);
    }


    // Update is called once per frame
    void Update()
    {
        if(Application .isEditor )
        {
            TestInput();
        }

        UpdateNetwork();
        if (delay_timer != null)
        {
            delay_timer.Update(Time.deltaTime);
        }

        if (time_ticker != null)
        {
            time_ticker.Update(Time.deltaTime);
        }


        if (processer != null)
        {
            processer.Update(Time.deltaTime);
        }

        if (escape_exit!=null)
        {
            escape_exit.Update();
        }
    }

    /// <summary>
    /// Samples reachability every Duration_Network seconds. Nettype_Change fires only when the
    /// stored value was reachable and the new one differs: LAN to carrier or to NotReachable fires,
    /// but NotReachable to LAN does not. A fresh LocalInfo holds the enum default NotReachable, so
    /// the first sample never fires.
    /// </summary>
    void UpdateNetwork()
    {
        clock_network-=Time.deltaTime;
        if (clock_network < 0)
        {
            clock_network = Duration_Network;
            NetworkReachability nettype = Application.internetReachability;
            // In the editor, a testnet other than NotReachable replaces the real reading, so F1
            // can simulate a switch between LAN and carrier data.
            if (Application.isEditor && testnet!=NetworkReachability.NotReachable)
            {
                nettype = testnet;
            }
 
            LocalInfo local_info= DataManager.Get<LocalInfo>("local_info");
            if (local_info.nettype != NetworkReachability.NotReachable && local_info.nettype != nettype)
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Nettype_Change);
            }
            local_info.nettype = nettype;



        }
    

    }

    void TestInput()
    {

        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Flips between carrier and LAN; from the initial NotReachable, the first press gives
            // carrier data.
            testnet = testnet == NetworkReachability.ReachableViaCarrierDataNetwork ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            int[] test_array = new int[5]; test_array[5] = 99;
        }
    }


    void OnGUI()
    {

    }

    /// <summary>
    /// Lets ShareEvent.OnDestory listeners react when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.OnDestory);
    }


    /// <summary>
    /// Pause and resume are reported both to ShareEvent listeners and to the push plugin.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pause);
            JPush.OnPause();
        }
        else
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Resume);
            JPush.OnResume();
        }
    }


    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {

        }
        else
        {

        }
    }

    /// <summary>
    /// Login is routed to the account scene's SDK_Login event and Pay to SceneEvent.Pay on
    /// "event_scene", each with the SDK's dictionary. ChangeAccount moves from lobby to account
    /// through MainLoop, and Logout does nothing.
    /// </summary>
    private class PlatformCallback : IPlatformCallback
    {
        public void OnPlatformCallback(PlatformEvent evt, Dictionary<string, object> dic)
        {
            if (evt == PlatformEvent.Login)
            {


                AccountScene.event_accont.CallEvent(AccountSceneEvent.SDK_Login, dic);

            }
            else if (evt == PlatformEvent.Pay)
            {
                DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Pay, dic);


            }
            else if(evt==PlatformEvent.Logout)
            {


            }else if(evt==PlatformEvent.ChangeAccount)
            { MainLoop.LobbyToAccount();


            }
        }
    }
}
