/*
 * Builds a charm summary: a total for each gift ID listed in BackpackInfo.gifts_id, plus a list of
 * GiftDetail log entries. The parameterless constructor fills both with random sample values. The
 * dictionary constructor reads them from the server payload, with totals kept in the same order as
 * gifts_id.
 */
using System;
using System.Collections;

using com.brabenor.tool;

using UnityEngine;

public class CharmSummary
{
    public int[] gift_total;
    public GiftDetail[] gift_detail;

    public CharmSummary ()
    {
        string[] gift_arr = BackpackInfo.gifts_id;
        gift_total = new int[gift_arr.Length];
        for (int i = 0; i < gift_total.Length; i ++)
        {
            // Random.Range with int bounds excludes the maximum, so each total is between 1 and
            // 99.
            gift_total[i] = UnityEngine.Random.Range (1, 100);
        }
        
        gift_detail = new GiftDetail[10];
        for (int i = 0; i < gift_detail.Length; i ++)
        {
            gift_detail[i] = new GiftDetail ();
        }
    }

    /// <summary>
    /// 统计魅力值，通过后端服务器传送的信息。
    /// </summary>
    /// <param name="dic">Dic.</param>
    public CharmSummary (IDictionary dic)
    {
        string[] gift_arr = BackpackInfo.gifts_id;
        gift_total = new int[gift_arr.Length];
        for (int i = 0; i < gift_total.Length; i ++)
        {
            // Each gift ID is the lookup key, so gift_total[i] is the count for gifts_id[i].
            gift_total[i] = CollectionTool.GetValue<int> (dic, gift_arr[i]);
        }
        //魅力日志详情。
        IList datas = CollectionTool.GetValue<IList> (dic, "records");
        // If there is no "records" list, gift_detail stays null rather than becoming an empty
        // array.
        if (datas != null)
        {
            gift_detail = new GiftDetail[datas.Count];
            for (int i = 0; i < gift_detail.Length; i ++)
            {
                gift_detail[i] = new GiftDetail (datas[i] as IDictionary);
            }
        }
    }
}
