/*
 * Receives URL messages from the Android side and queues them for later processing. InitRecieve
 * hands the GameObject name to the Java receiver. OnUrl takes a JSON string and keeps only
 * messages whose type field matches and whose path is non-empty. It adds each kept message to one
 * shared UrlHandler and calls the delegate with it. InitRecieve must run first, because OnUrl uses
 * the handler and delegate it sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using com.brabenor.platform;
using com.brabenor.tool;

public class UrlRecieve : MonoBehaviour
{

    public delegate void OnRecieve(UrlHandler handler);

    private static AndroidJavaClass url_recieve;

    UrlHandler handler;

    private OnRecieve on_recieve;

    // 初始化url接收器
    public void InitRecieve(OnRecieve on_recieve)
    {
        this.handler = new UrlHandler();
        this.on_recieve = on_recieve;
        url_recieve = new AndroidJavaClass("com.brabenor.url.URLRecieve");
        url_recieve.CallStatic("InitRecieve", gameObject.name);
    }

    // 处理接收到的url
    public void OnUrl(string url)
    {
        Debug.Log("Recieve URL:" + url);
        IDictionary dic = Json.Deserialize(url) as IDictionary;
        int value = CollectionTool.GetValue<int>(dic, OutputKey.UrlType.ToString());
        if (value == (int)OutputKey.UrlType)
        {
            string path = CollectionTool.GetValue<string>(dic, "path");
            if (!string.IsNullOrEmpty(path))
            {
                handler.AddUrl(dic as Dictionary<string, object>);
                on_recieve(handler);
            }
        }
    }

}

public class UrlHandler
{

    public delegate bool Process(Dictionary<string, object> dic);

    // 处理和保留的url列表
    private List<Dictionary<string, object>> list_urls;

    public UrlHandler()
    {
        list_urls = new List<Dictionary<string, object>>();
    }

    // 添加url
    public void AddUrl(Dictionary<string, object> dic)
    {
        list_urls.Add(dic);
    }

    // 处理url
    public void ProcessUrl(Process fun)
    {
        // Walks backwards so that RemoveAt does not shift entries not yet visited; entries for
        // which fun returns false stay for the next call.
        for (int i = list_urls.Count - 1; i >= 0; i--)
        {
            if (fun(list_urls[i]))
            {
                list_urls.RemoveAt(i);
            }
        }
    }

}
