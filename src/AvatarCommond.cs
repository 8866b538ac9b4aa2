/*
 * Data record for one avatar command: the "type" and "param" entries of a config dictionary are
 * read as strings through CollectionTool.GetValue.
 */
using System.Collections;
using com.brabenor.tool;

public class AvatarCommond
{
    public string type;
    public string param;
    /// <summary>
    /// 根据脚本得模糊数据
    /// </summary>
    /// <param name="dic"></param>
    public AvatarCommond(IDictionary dic)
    {
        type = CollectionTool.GetValue<string>(dic, "type");
        param= CollectionTool.GetValue<string>(dic, "param");
    }
}
