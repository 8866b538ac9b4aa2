/*
 * Holds one character's outfit as a map from part category to AvatarPart. SetPart resolves a
 * comma-separated list of model keys through the shared AvatarSystem. GetDictionary turns the map
 * back into category-to-key-list strings, so a value set as "a,b" reads back as "a,b" when both
 * keys exist in the system.
 */
using System.Collections;
using com.priroria.relation;
using System.Collections.Generic;

public class Avatar
{
    AvatarSystem avatarsystem;
    RelationLink link;
    /// <summary>
    /// key：部件类别  value：部件模型
    /// </summary>
    Dictionary<string, AvatarPart> parts;

    public Avatar(AvatarSystem avatarsystem,RelationLink link)
    {
        this.avatarsystem = avatarsystem;
        this.link = link;
        parts = new Dictionary<string, AvatarPart>();
    }

    public void Set(IDictionary dic)
    {
        // Existing parts are discarded before the incoming entries are read.
        parts.Clear();
        foreach (DictionaryEntry entry in dic)
        {
            string part = (string)entry.Key;
            string value=(string)entry.Value;
        }
    
    }
    /// <summary>
    /// 设定部件
    /// </summary>
    /// <param name="part">部件类型</param>
    /// <param name="value">部件模型以逗号分割</param>
    public void SetPart(string part, string value)
    {
        // Adding or overwriting means that setting the same category again replaces its part
        // instead of throwing on a duplicate key.
        if (!parts.ContainsKey(part))
        {
            parts.Add(part, avatarsystem.GetPart(value));
        }
        else
        {
            parts[part] = avatarsystem.GetPart(value);
        }
    }

    public IDictionary GetDictionary()
    {
        IDictionary dic=new Dictionary<string,string>();
        // Entries come out in Dictionary enumeration order, which is not guaranteed to follow the
        // order in which parts were set.
        foreach (KeyValuePair<string, AvatarPart> pair in parts)
        {
            dic.Add(pair.Key, pair.Value.GetParms());
        }
        return dic;
    }
}
