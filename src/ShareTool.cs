/*
 * Builds share requests for WeixinShare. Each entry point first obtains image bytes through a
 * callback, either a screenshot or a cached resource. The callback writes those bytes to one fixed
 * file under persistentDataPath, fills a dictionary with the operation, target, title, description
 * and file path, and passes it to WeixinShare.Share. The constructor must run before any share,
 * because it loads the static config_share and initialises WeixinShare with the app id. ShareRoom
 * stores room fields on the instance for its callback to read later.
 */
using System;
using System.Collections.Generic;
using com.brabenor.tool;
using com.brabenor.platform;
using UnityEngine;
using System.IO;

public class ShareTool
{
    private const string file_name = "share";
    private static Config config_share;
    public ShareTool()
    {
        config_share = Config.CreateConfigWithFile("Data/config_share");
        WeixinShare.Init( config_share.GetValue( "Weixin_App_ID" ) );
    }

    private static void WriteToFile(string path, byte[] data)
    {
        System.IO.File.WriteAllBytes(path, data);
    }

    private string room_id = string.Empty;
    private string room_play = string.Empty;

    private void ShareImg(byte[] data)
    {
        // All three callbacks write to this same path, so each share overwrites the previous image
        // file.
        string path = Application.persistentDataPath + Path.DirectorySeparatorChar + file_name;
        WriteToFile(path, data);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, InputKey.OPERATE, ( int ) WeixinShare.SHARE_TYPE.Image );
        // A screenshot goes to the Session target, while invite and room shares use Friends.
        JSONInput.Add(dic, "Share_Type", ( int ) WeixinShare.SHARE_WECHAT_TYPE.Session);
        JSONInput.Add(dic, "Share_Title", config_share.GetValue("Share_Title"));
        // The Share_Desc template receives the logged-in player's nickname as {0}.
        JSONInput.Add(dic, "Share_Desc", string.Format(config_share.GetValue("Share_Desc"), DataManager.Get<LoginInfo>("login_data").charactor.nickname));
        JSONInput.Add(dic, "Share_Img_Path", path);
        WeixinShare.Share(dic);
    }

    private void OnInviteImgOver(byte[] data)
    {
        string path = Application.persistentDataPath + Path.DirectorySeparatorChar + file_name;
        WriteToFile(path, data);
        
        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, InputKey.OPERATE, ( int ) WeixinShare.SHARE_TYPE.Image);
        JSONInput.Add(dic, "Share_Type", ( int ) WeixinShare.SHARE_WECHAT_TYPE.Friends);
        JSONInput.Add(dic, "Share_Title", config_share.GetValue("Share_Title_Invite"));
        JSONInput.Add(dic, "Share_Desc", StringTool.Format(config_share.GetValue("Share_Desc_Invite")));
        // Here the Start_Url template receives only user_id, as {0}; the room share formats the
        // same template with room_id as {0} and user_id as {1}.
        JSONInput.Add(dic, "Share_url", string.Format(config_share.GetValue("Start_Url"), DataManager.Get<LoginInfo>("login_data").user_id));
        JSONInput.Add(dic, "Share_Img_Url", config_share.GetValue("Share_Img"));
        JSONInput.Add(dic, "Share_Img_Path", path);
        WeixinShare.Share(dic);
    }

    private void OnLoadRoomImgOver(byte[] data)
    {
        string path = Application.persistentDataPath + Path.DirectorySeparatorChar + file_name;
        WriteToFile(path, data);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        JSONInput.Add(dic, InputKey.OPERATE, ( int ) WeixinShare.SHARE_TYPE.Image );
        JSONInput.Add(dic, "Share_Type", ( int ) WeixinShare.SHARE_WECHAT_TYPE.Friends);
        string title = string.Format(config_share.GetValue("Share_Title_Room"), room_id);
        JSONInput.Add(dic, "Share_Title", title);
        // room_play already has its newlines replaced by commas in ShareRoom.
        string str = room_play;
        JSONInput.Add(dic, "Share_Desc", str);
        string url = string.Format(config_share.GetValue("Start_Url"), room_id, DataManager.Get<LoginInfo>("login_data").user_id);
        JSONInput.Add(dic, "Share_url", url);
        JSONInput.Add(dic, "Share_Img_Path", path);
        WeixinShare.Share(dic);
    }


    internal void ShareScreenShot()
    {
        DataManager.Get<ScreenShot>( "screen_shot" ).RequestScreenTexture( new Rect( 0 , 0 , Screen.width , Screen.height ) , ShareImg );
    }

    internal void ShareInvite()
    {
        string path = config_share.GetValue("Share_Img");
        DataManager.Get<ResourceCache>("resource_cache").RequestSource(path, OnInviteImgOver);
    }

    internal void ShareRoom(string room_id, string room_play)
    {
        // The room image path is read from the config_account Config, not from config_share as in
        // ShareInvite.
        string path = DataManager.Get<Config>("config_account").GetValue("Share_Img");
        // Stored before the request because OnLoadRoomImgOver reads them; a second ShareRoom
        // before the first callback replaces both values.
        this.room_id = room_id;
        this.room_play = room_play.Replace('\n', ',');
        DataManager.Get<ResourceCache>("resource_cache").RequestSource(path, OnLoadRoomImgOver);
    }

    internal bool IsUrl(Dictionary<string, object> dic, string url_key, string key)
    {
        // Returns true when the dictionary's path contains key, or when the configured value under
        // url_key contains the dictionary's mw_slk.
        string path = CollectionTool.GetValue<string>(dic, "path");
        string Share_Img = config_share.GetValue(url_key);
        string mw_slk = CollectionTool.GetValue<string>(dic, "mw_slk");
        if (path.IndexOf(key) >= 0 || Share_Img.IndexOf(mw_slk) >= 0)
        {
            return true;
        }
        return false;
    }
}
