/*
 * Plays and stops named sounds through a SoundManager, using a table loaded from the
 * Data/config_sound text resource in which each line holds key, channel, loop type and path. BGM
 * and SFX volumes come from GameOption and are reapplied on each OptionChange event. Click events
 * from both the shared and the account-scene event managers play SFX_Btn_Click.
 */
using com.brabenor.tool;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WolfSound
{
    private SoundManager sound;

    private Dictionary<string, DataSound> dic = new Dictionary<string, DataSound>();

    public WolfSound(SoundManager sound)
    {
        this.sound = sound;

        var res = Resources.Load<TextAsset>("Data/config_sound");
        StringReader reader = new StringReader(res.text);
        string str = string.Empty;
        // Reading stops at the first empty line; each line needs four comma-separated fields, and
        // a repeated key makes Dictionary.Add throw.
        while (!string.IsNullOrEmpty(str=reader.ReadLine()))
        {
            var str_s = str.Split(',');
            var key = str_s[0];
            dic.Add(key, new DataSound(str_s));
        }     

        // Applies the current option volumes at construction, before any change event arrives.
        OnSounChange(null);
        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.OptionChange, OnSounChange);

        DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.ClickSound, OnClickSound);
        AccountScene.event_accont.RegistEvent(AccountSceneEvent.ClickSound, OnClickSound);
    }

    private void OnClickSound(object[] objs)
    {
        PlaySound("SFX_Btn_Click");
    }

    private void OnSounChange(object[] objs)
    {
        sound.SetVolume((int)DataSound.Channel.BGM, GameOption.GetValue(GameOption.Type.BGM));
        sound.SetVolume((int)DataSound.Channel.SFX, GameOption.GetValue(GameOption.Type.SFX));
    }

    /// <summary>
    /// False mutes both channels; true restores the option volumes.
    /// </summary>
    public void YuyinOpenCloseSound(bool open)
    {
        sound.SetVolume((int)DataSound.Channel.BGM, open ? GameOption.GetValue(GameOption.Type.BGM) : 0);
        sound.SetVolume((int)DataSound.Channel.SFX, open ? GameOption.GetValue(GameOption.Type.SFX) : 0);
    }

    /// <summary>
    /// Unknown keys play nothing and return null; Loop entries ask the channel to loop the clip.
    /// </summary>
    public AudioClip PlaySound(string key)
    {
        var data = GetData(key);
        TestTool.Log("Player_Sound:" + key + "   " + data);
        if (data != null)
        {
            string path = data.path;
            var clip = GameResources.GetAudioClip(path);
            AudioSource source = sound.Play((int)data.channel, clip, (data.loop == DataSound.Type.Loop));
            return clip;
        }
        return null;
    }

    public void StopSound(string key)
    {
        var data = GetData(key);
        if (data != null)
        {
            sound.Stop((int)data.channel, data.path);
        }
    }

    private DataSound GetData(string key)
    {
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        else
        {
            return null;
        }
    }

    private class DataSound
    {
        public enum Channel
        {
            BGM = 0,
            SFX = 1,
        }

        public enum Type
        {
            Loop = 0,
            Single = 1,
        }

        public Channel channel;

        public string path;

        public Type loop;

        public DataSound(string[] sp)
        {
            // Channel and loop type parse by name or by number, for example SFX or 1.
            channel = (Channel)Enum.Parse(typeof(Channel), sp[1]);
            loop = (Type)Enum.Parse(typeof(Type), sp[2]);
            path = sp[3];
        }

    }

}
