/*
 * Turns a server config dictionary into a release flag and a VersionData. The flag comes from
 * matching the "off" string against the app version, and the VersionData from the entry for the
 * running platform. The dictionary constructor reads "app_version" from DataManager, so that key
 * must already be set; GlobalObject.Awake sets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClientConfig  {
    public bool release;

    public VersionData version_data;
    public string announce;
    public ClientConfig()
    {
        this.release = true;
    
    }


    public ClientConfig(IDictionary dic)
    {
        IDictionary tmp = dic;
        string value = com.brabenor.tool.CollectionTool.GetValue<string>(tmp, "off");
        release = CheckPay(value,com.brabenor.tool.DataManager.Get<string>("app_version"));
        
        // The Windows editor reads "version", iOS reads "version_ios" and Android reads
        // "version_android". On any other platform, or when the key is missing, version_data stays
        // null.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {

            if (tmp.Contains("version"))
            {
                this.version_data = new VersionData((string)tmp["version"]);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            if (tmp.Contains("version_ios"))
            {
                this.version_data = new VersionData((string)tmp["version_ios"]);
            }

        }else if (Application.platform == RuntimePlatform.Android )
        {
            if (tmp.Contains("version_android"))
            {
                this.version_data = new VersionData((string)tmp["version_android"]);
            }
        }
    }

    /// <summary>
    /// Splits pays on '#' into "TAG:prefixes" entries and decides from the first entry whose tag
    /// fits the platform; the editor counts as IOS. An empty string or no fitting entry gives true.
    /// Example on iPhone: "IOS:1.2|1.3#Android:2.0" with app version "1.2.5" picks "1.2|1.3", and
    /// "1.2" is a prefix, so the result is false.
    /// </summary>
    public bool CheckPay(string pays,string app_version)
    {
        if (string.IsNullOrEmpty(pays))
        {
            return true;
        }
        string[] p = pays.Split('#');
        for (int i = 0; i < p.Length; i++)
        {
            string[] values = p[i].Split(':');
            if (Application.platform == RuntimePlatform.WindowsEditor && values[0] == "IOS")
            {
                return CheckPayVersion(values[1], app_version);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer && values[0] == "IOS")
            {
                return CheckPayVersion(values[1], app_version);
            }
            else if (Application.platform == RuntimePlatform.Android && values[0] == "Android")
            {
                return CheckPayVersion(values[1], app_version);
            }
        
        
        }
        return true; ;
    }


    /// <summary>
    /// Returns false as soon as app_version starts with any non-empty '|'-separated piece. Empty
    /// pieces, as in "1.2||", are skipped.
    /// </summary>
    private bool  CheckPayVersion(string p,string app_version)
    {
        string[] payz = p.Split('|');
        for (int i = 0; i < payz.Length; i++)
        {
            if (!string.IsNullOrEmpty(payz[i]))
            {
                if (app_version.StartsWith(payz[i]))
                {
                    return false;
                }
            }
        }
        return true;
    
    }
}
