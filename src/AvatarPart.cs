/*
 * Wraps the ordered models that make up one avatar part and can rebuild the comma-separated key
 * list they came from.
 */
using com.brabenor.tool;

public class AvatarPart
{
    /// <summary>
    /// 部件的模型
    /// </summary>
    AvatarModel[] models;
    public AvatarPart(AvatarModel[] models)
    {
        this.models = models;
    }

    internal string GetParms()
    {
        string value = string.Empty;
        for (int i = 0; i < models.Length; i++)
        {
            value += models[i].key;
            // The comma is skipped after the last index, so keys a, b, c give "a,b,c" and an empty
            // array gives an empty string.
            if (i != models.Length - 1)
            {
                value += ",";
            }
        }
        return value;
    }
}
