/*
 * Holds one charm log entry: a gift, a count, a sender and a time. It is made either with random
 * values or from a server record dictionary, and CharmSummary creates these in both of its
 * constructors.
 */
using System;
using System.Collections;

using com.brabenor.tool;

using UnityEngine;

/// <summary>
/// 魅力日志详情。
/// </summary>
public class GiftDetail
{
    public int gift_index;
    public int count;
    public string sender;
    public string time;
    public string gift_id;

    /// <summary>
    /// 产生一个伪随机的日志。
    /// </summary>
    public GiftDetail ()
    {
        // The index is always a valid position in BackpackInfo.gifts_id. The count is between 0
        // and 32, and gift_id stays null in this constructor.
        gift_index = UnityEngine.Random.Range (0, BackpackInfo.gifts_id.Length);
        count = UnityEngine.Random.Range (0, 33);
        sender = "RRRRRr" + UnityEngine.Random.Range (0, 100);
        time = DateTime.Now.ToString ("yyyy-MM-dd  HH:mm:ss");
    }

    public GiftDetail (IDictionary dic)
    {
        // The int under "gift_id" goes into gift_index, while the gift_id field takes the string
        // under "item_name".
        gift_index = CollectionTool.GetValue<int> (dic, "gift_id");
        
        gift_id = CollectionTool.GetValue<string> (dic, "item_name");
        sender = CollectionTool.GetValue<string> (dic, "sender");
        time = CollectionTool.GetValue<string> (dic, "send_time");
        count = CollectionTool.GetValue<int> (dic, "number");
    }
}
