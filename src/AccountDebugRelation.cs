/*
 * Unlocks a debug panel on the account screen once the two buttons are pressed in the order 1, 2,
 * 2, 2, 1. The unlocked panel holds three buttons that set the debug host from label text, and a
 * start button. The start button loads robots.txt from streaming assets and parses it into name
 * and password lists. Those lists are raised as Event.Login to whoever registered the event
 * delegate. CheckPassword keeps the history of pressed buttons in list across clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

public class AccountDebugRelation : RelationView
{
    private GameObject btn_1;
    private GameObject btn_2;
    private GameObject go_debug;
    private GameObject btn_ip1;
    private GameObject btn_ip2;
    private GameObject btn_ip3;
    private UILabel label_ip1;
    private UILabel label_ip2;
    private UILabel label_ip3;
    private GameObject btn_start;

    /// <summary>
    /// Objects are read by fixed link index. go_debug is deactivated here so the debug panel stays
    /// out of sight until the button sequence is completed.
    /// </summary>
    public AccountDebugRelation( RelationLink link ):base(link)
    {
        btn_1 = link.GetLinkObject(0);
        btn_2 = link.GetLinkObject(1);
        go_debug = link.GetLinkObject(2);
        btn_ip1 = link.GetLinkObject(3);
        btn_ip2 = link.GetLinkObject(4);
        btn_start = link.GetLinkObject(5);
        label_ip1 = link.GetLinkComponent<UILabel>(6);
        label_ip2 = link.GetLinkComponent<UILabel>(7);
        btn_ip3 = link.GetLinkObject(8);
        label_ip3 = link.GetLinkComponent<UILabel>(9);
        go_debug.SetActive(false);

        list = new List<int>();

        UITool.RegistClickFun(btn_1, OnButton1);
        UITool.RegistClickFun(btn_2, OnButton2);
        UITool.RegistClickFun(btn_ip1, OnIP1);
        UITool.RegistClickFun(btn_ip2, OnIP2);
        UITool.RegistClickFun(btn_ip3, OnIP3);
        UITool.RegistClickFun(btn_start, OnStart);
    }

    /// <summary>
    /// Runs when robots.txt has loaded. Each line is read as "name,password" and the pairs are
    /// collected into two lists.
    /// </summary>
    void OnRqeuestOver(byte[] data)
    {
        string str = System.Text.Encoding.UTF8.GetString(data).Trim();
        Debug.Log("Load Robot");

        System.IO.StringReader reader = new System.IO.StringReader(str);
        List<string> names = new List<string>();
        List<string> psws = new List<string>();
        string line = string.Empty;
        // Reading stops at the end of the text or at the first blank line, whichever comes first.
        // Lines starting with // are treated as comments and skipped.
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
        {
            if (line.StartsWith("//"))
                continue;

            // Every line needs at least one comma, otherwise strs[1] is out of range. For example
            // "bot1,abc" adds "bot1" to names and "abc" to psws.
            string[] strs = line.Split(',');
            names.Add(strs[0]);
            psws.Add(strs[1]);
        }

        // names and psws are index-aligned, so entry i of one belongs with entry i of the other.
        CallEvent<AccountDebugRelation.Event>(Event.Login, names, psws);
    }
    void OnStart( GameObject go)
    {
        StreamAssetsLoader loader = DataManager.Get<StreamAssetsLoader>("stream_loader");

        loader.RequestSource("robots.txt", OnRqeuestOver);
    }
    void OnIP1(GameObject go)
    {
        // The first host uses port 8989; the other two use 8080.
        DebugMode.SetHost(label_ip1.text, 8989);
    }
    void OnIP2(GameObject go)
    {
        DebugMode.SetHost(label_ip2.text, 8080);
    }
    void OnIP3(GameObject go)
    {
        DebugMode.SetHost( label_ip3.text, 8080);
    }

    void OnButton2(GameObject go)
    {
        CheckPassword(2);
    }
    
    void OnButton1(GameObject go)
    {
        CheckPassword(1);
    }

    /// <summary>
    /// list holds the buttons pressed since the last reset, and v is the sequence that must be
    /// matched.
    /// </summary>
    private List<int> list = new List<int>();
    private int[] v = { 1, 2, 2, 2, 1 };
    void CheckPassword(int pwd)
    {
        // Once debug mode is on, further presses are ignored, so list stops growing.
        if ( DebugMode.IsEnable() )
            return;
        
        list.Add(pwd);
        bool b = true;
        // Each recorded press is compared with the same position in v, and any single mismatch
        // fails the whole attempt.
        for(int i=0;i<list.Count;i++)
        {
            if( list[i] != v[i])
            {
                b = false;
            }
        }
        if( b )
        {
            // A matching prefix only waits for more presses; debug mode turns on only when all
            // five presses have matched.
            if( list.Count == v.Length )
            {
                DebugMode.EnableDebug();
                go_debug.SetActive(true);
            }
        }else
        {
            // The current press starts a new attempt. For example, pressing 1 then 1 leaves [1],
            // and pressing 1, 2, 1 fails at index 2 and also leaves [1].
            list.Clear();
            list.Add(pwd);
        }
    }


    public enum Event
    {
        Login,
    }
}
