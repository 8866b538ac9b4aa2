/*
 * Compares the installed app version with a server-supplied one, then either prompts for an update
 * or reports OK through a stored callback. A forced update shows a message box whose handler only
 * opens the URL, so OK is never reported. An optional update asks yes or no, and a no answer
 * reports OK.
 */
using com.brabenor.tool;
using com.brabenor.ui;
using System;
using UnityEngine;

public static class VersionCheck
{
    public enum State 
    { 
        OK, 
    }

    public delegate void VersionValid(VersionCheck.State state);
    /// <summary>
    /// Kept static so the box handlers can report OK later.
    /// </summary>
    private static VersionCheck.VersionValid fun;

    private static int[] Version_Trans = new int[]
    {
         1000000,
         10000,
         100,
         1
    };

    public static void CheckVersion(VersionData version_data, VersionCheck.VersionValid fun)
    {
        VersionCheck.fun = fun;
        bool is_show = false;
        if (version_data != null)
        {
            string client_version = DataManager.Get<string>("app_version");
            int istrue = GetVersionValue(client_version) - GetVersionValue(version_data.version);
            if (istrue < 0)
            {
                if (version_data.force_update)
                {
                    MessageTool.MessageBox("发现新版本，请立即前往更新", new MessageBoxRelation.Callback(OnForceUpdate,new object[] { version_data.url }), true);
                }
                else
                {
                    MessageTool.SelectBox("发现新版本，需要立即前往更新吗?", new SelectMessageBoxRelation.Callback(OnSelectUpdate, new object[] { version_data.url }), true);
                }
                is_show = true;
            }            
        }
        if (!is_show && VersionCheck.fun != null)
        {
            VersionCheck.fun(VersionCheck.State.OK);
        }
    }

    /// <summary>
    /// Weights the dotted parts by 1000000, 10000, 100 and 1, so 1.2.3 gives 1020300; a fifth part
    /// or a non-numeric part throws.
    /// </summary>
    private static int GetVersionValue(string app_version)
    {
        string[] numbers = app_version.Split('.');
        int sum_number = 0;
        for (int i = 0; i < numbers.Length; i++)
        {
            sum_number += (int.Parse(numbers[i]) * Version_Trans[i]);
        }
        return sum_number;
    }

    /// <summary>
    /// Destroys the box first; a yes answer opens the URL without reporting OK.
    /// </summary>
    private static void OnSelectUpdate(SelectMessageBoxRelation box, bool b,object[] objs)
    {
        box.Destroy();
        if (b)
        {
            Application.OpenURL((string)objs[0]);
        }
        else if (fun != null)
        {
            fun(VersionCheck.State.OK);
        }
    }

    private static void OnForceUpdate(MessageBoxRelation box, object[] objs)
    {
        Application.OpenURL((string)objs[0]);
    }
}
