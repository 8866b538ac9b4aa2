/*
 * Entry component for the account scene, driving an AccountRelationManager built from this
 * object's RelationLink. Init creates the static event_accont manager and the UI, then subscribes
 * to SDK login, logout and the shared config-request event. StartScene either asks the UI to
 * request configuration, when DataManager holds no "client_config", or shows login directly. It
 * then announces Account_Start, activates the object, subscribes to share URL events and starts
 * the loading music, and EndScene undoes each of these steps. The internal Login and SetPlatform
 * methods only forward to the UI, so Init must run before them.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.platform;
using com.brabenor.tool;
using System.Collections.Generic;
public class AccountScene : MonoBehaviour {
     
    AccountRelationManager ui;
    bool login_first;
    /// <summary>
    /// 用户界面事件
    /// </summary>
   public static EventManager<AccountSceneEvent> event_accont;
    internal void Init()
    {
        event_accont = new EventManager<AccountSceneEvent>();
        ui = new AccountRelationManager(this.GetComponent<com.priroria.relation.RelationLink>());
        event_accont.RegistEvent(AccountSceneEvent.SDK_Login, OnSDKLogin);
        event_accont.RegistEvent(AccountSceneEvent.Logout, OnLogout);
        DataManager.Get<EventManager<SceneEvent>>("event_scene").RegistEvent(SceneEvent.Request_Config, OnRequestConfig);
    }
    private void OnRequestConfig(object[] objs)
    {
           
    }   
    private void OnLogout(object[] objs)
    {
        // The objs layout is uid, token, then the completion callback; a different order or type
        // makes these casts throw.
        string uid=(string)objs[0];
        string token = (string)objs[1];
        WWWServer.OnWWWOver callback = (WWWServer.OnWWWOver)objs[2];
        ui.Logout(uid,token, callback);
       
    }
    private void OnSDKLogin(object[] objs)
    {
        // The first argument must be a dictionary whose "res" entry holds a ResultLogin, or the
        // cast fails.
        IDictionary dic=(IDictionary)objs[0];
        ResultLogin result = (ResultLogin)dic["res"];
        ui.OnSDKLogin(result);
    }
    /// <summary>
    /// 开始进入场景
    /// </summary>
    public void StartScene()
    {
        ClientConfig config = DataManager.Get<ClientConfig>("client_config");
        if (config == null)
        {
            ui.RequestConfig();
        }
        else 
        {
            ui.ShowLogin();
        }
        // Account_Start goes out after the UI has chosen between the config request and the login
        // screen.
        DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Account_Start);
        gameObject.SetActive(true);
        // This subscription is paired with the RemoveEvent in EndScene, so StartScene and EndScene
        // are meant to alternate.
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.URL,OnURL);
        DataManager.Get<WolfSound>("wolf_sound").PlaySound("BGM_Loading");
    
    }
    /// <summary>
    /// 关闭场景
    /// </summary>
    public void EndScene()
    {
        DataManager.Get<EventManager<SceneEvent>>("event_scene").CallEvent(SceneEvent.Account_End);
        gameObject.SetActive(false);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.URL, OnURL);
        DataManager.Get<WolfSound>("wolf_sound").StopSound("BGM_Loading");
    }

    internal void SetPlatform(WWWServer www, Config config)
    {
        ui.SetPlatform(www, config);
    }

    private void OnURL(object[] objs)
    {
        UrlHandler handler = (UrlHandler)objs[0];
        handler.ProcessUrl(OnProcess);
    }

    private bool OnProcess(Dictionary<string, object> dic)
    {
        return false;
    }

    internal void LoginWithDevice()
    {
        ui.LoginWithDevice();
    }

    internal void LoginWithRandom()
    {
        ui.LoginWithRandom();
    }

    internal void LoginWithID(string ID)
    {
        ui.LoginWithID(ID);
    }
}
