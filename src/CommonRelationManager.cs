/*
 * Shared UI overlay that turns events on the "event_share" manager into on-screen effects. These
 * are connecting and loading indicators, hints, message and select boxes, a web view, and an album
 * request whose texture goes to the user's own detail view. The constructor takes sub-views and
 * components from the link by index, subscribes the handlers, shows the message layer, hides both
 * indicators and starts loading an HTML file into the web view. Each handler unpacks its objs
 * array by position, so callers must match the order and types cast here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.priroria.relation;
using UnityEngine;
using com.brabenor.ui;
using com.brabenor.tool;
public class CommonRelationManager : RelationView
{
    [SerializeField]
    RelationView ui_connecting;
    [SerializeField]
    RelationView ui_loading;
    [SerializeField]
    BoxUIRelation ui_message;
    [SerializeField]
    WebView webview;
    Album album;
    public CommonRelationManager(RelationLink link):base(link)
    {
        // Indices 0, 1 and 2 are nested link lists that become views of their own, while 5 and 6
        // are components fetched from this link.
        ui_connecting = new RelationView(link.GetLinkList(0));
        ui_loading = new RelationView(link.GetLinkList(1));
        ui_message = new BoxUIRelation(link.GetLinkList(2));
     
        webview = link.GetLinkComponent<WebView>(5);

        album = link.GetLinkComponent<Album>(6);

        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Connecting, OnConnecting);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Loading, OnLoading);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Hint, OnHint);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.MessageBox, OnMessageBox);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.SelectBox, OnSelectBox);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Log, OnLog);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Webview, OnWebview);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Album, OnAlbum);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Clear, OnClear);
      

        // With both indicators hidden at the start, nothing covers the screen until a Connecting
        // or Loading event with true arrives.
        ui_message.Show();
        ui_loading.Hide();
        ui_connecting.Hide();

        InitLoading();
    
    }

    private void InitLoading()
    {
        // The request completes later, and OnLoadWebOver then receives the file's bytes.
        DataManager.Get<StreamAssetsLoader>("stream_loader").RequestSource("html/html_loading.txt", OnLoadWebOver);
    }

    private void OnLoadWebOver(byte[] data)
    {
        // The bytes are decoded as UTF-8 and the resulting text is passed to HtmlFileRead.
        string uri = System.Text.Encoding.UTF8.GetString(data);
  
        webview.HtmlFileRead(uri);
    }

    private void OnClear(object[] objs)
    {
         
    }

    private void OnWebview(object[] objs)
    {
        string uri = (string)objs[0];
        webview.m_url = uri;
        webview.Show(true, false);
    
        // Plain assignment replaces any callbacks left by an earlier Webview event instead of
        // stacking them, so each event leaves exactly one handler per hook.
        webview.OnLoadBengin = (UniWebView webView, string loadingUrl) =>
        {
            ui_connecting.Show();
        };
        // The connecting indicator is hidden when loading completes, whether or not it succeeded,
        // and also when the view asks to close.
        webview.OnLoadComplete = (UniWebView webView, bool success, string errorMessage) =>
        {
            ui_connecting.Hide();
        };
        webview.OnReceivedMessage = (UniWebView webView, UniWebViewMessage message) =>
        {
            // Messages sent by the page are dispatched by their path in Parse.
            Parse(message);
        };
        webview.OnWebViewShouldClose = (UniWebView webView) =>
        {
            ui_connecting.Hide();
        };
    }
    private void OnAlbum(object[] objs)
    {
        Debug.Log("OnAlbum()");
        album.OpenAlbum(new AlbumCallBack(LoadAlbumTexture));
    }
    private void LoadAlbumTexture(Texture texture)
    {
        Debug.Log("LoadAlbumTexture()   Otexture = " + texture);
        // A null texture leaves the user's own profile texture unchanged.
        if (texture != null)
        {
            com.telsaren.wolf.shareui.ShareRelationManager shareui = DataManager.Get<com.telsaren.wolf.shareui.ShareRelationManager>("share_ui");
            shareui.GetUserDetialSelf().SetTexture(texture);
        }
    }

    private void Parse(UniWebViewMessage msg) 
    {
        // "close" shuts the web view and hides the indicator. "record" also shuts it but shows the
        // connecting indicator, which stays up until a later event hides it. Any other path is
        // ignored.
        if (string.Equals(msg.path, "close"))
        {
            webview.Close();
            ui_connecting.Hide();
        }
        else if (string.Equals(msg.path, "record"))
        {
            webview.Close();
            ui_connecting.Show();
            string  uri="http://" + msg.args["urls"];
        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Webview and Album are removed here too, so no handler stays registered after destroy.
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Connecting, OnConnecting);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Loading, OnLoading);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Hint, OnHint);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.MessageBox, OnMessageBox);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.SelectBox, OnSelectBox);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Log, OnLog);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Webview, OnWebview);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Album, OnAlbum);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Clear, OnClear);
     
    }

    private void OnLog(object[] objs)
    {
        // Expects a Dictionary<string,object> with "msgcode", "code" and "msg" keys, and a missing
        // key throws KeyNotFoundException. For 1, 2 and "x" the hint reads "msgcode=1,code=
        // 2,msg=x".
        Dictionary<string,object> dic=(Dictionary<string,object>)objs[0];

        string msg = "msgcode="+dic["msgcode"]+",code=  "+dic["code"]+",msg="+dic["msg"];

        ui_message.ShowHint(msg);
    }

    private void OnSelectBox(object[] objs)
    {
        string text=(string)objs[0];
        // The layout is text, callback, then close flag, and the flag is passed to the box
        // unchanged. OnMessageBox below uses the same layout.
        SelectMessageBoxRelation.Callback callback = (SelectMessageBoxRelation.Callback)objs[1];
        bool close=(bool)objs[2];
        ui_message.ShowSelectBox(text, callback,close);
    }

    private void OnMessageBox(object[] objs)
    {
        string text=(string)objs[0];
        MessageBoxRelation.Callback callback = (MessageBoxRelation.Callback)objs[1];
        bool close = (bool)objs[2];
        ui_message.ShowMessage(text, callback,close);
    }

    private void OnHint(object[] objs)
    {
        string text=(string)objs[0];
        ui_message.ShowHint(text);
    }
    

    private void OnLoading(object[] objs)
    {
        // objs[0] must be a boxed bool: true shows the loading view and false hides it.
        bool show=(bool)objs[0];
        TestTool.Log(Tag_Relation, "Show Loading-----------------------------" + show);
        if (show)
        {
            ui_loading.Show();
            //遮盖屏蔽
        }
        else
        {
            ui_loading.Hide();
           
        }
    }

    private void OnConnecting(object[] objs)
    {
        // This follows the same contract as OnLoading but drives the connecting indicator.
        bool show=(bool)objs[0];
        if (show)
        {
            ui_connecting.Show();
            //遮盖屏蔽
        }
        else 
        {
            ui_connecting.Hide();
        }
    }
}
