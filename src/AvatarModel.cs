/*
 * Parses one model entry of the avatar config. "key" identifies the model, "gameobject" names its
 * object, and each dictionary in the "commonds" list becomes an AvatarCommond, kept in list order.
 */
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;
/// <summary>
/// 换装数据结构
/// 一个部件组成 共享贴图 同时将几个模型作为一个模型使用   数据表格
/// </summary>
public class AvatarModel
{
    public string key;
    AvatarCommond[] commonds;
    string gamobject;


    public AvatarModel(IDictionary dic)
    {
        key = CollectionTool.GetValue<string>(dic, "key");
        gamobject = CollectionTool.GetValue<string>(dic, "gameobject");
        IList list = CollectionTool.GetValue<IList>(dic, "commonds");
        // Each entry needs a "commonds" list, because its Count sizes the command array.
        commonds = new AvatarCommond[list.Count];
        for (int i = 0; i < commonds.Length; i++)
        {
            commonds[i] = new AvatarCommond(list[i] as IDictionary);
        }
    }
}
