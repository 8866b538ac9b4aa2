/*
 * Registry of avatar models built from the config's "models" list and keyed by each model's key.
 * GetPart turns a comma-separated key string into an AvatarPart that holds the matching models in
 * the same order.
 */
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;

public class AvatarSystem
{
    Dictionary<string, AvatarModel> dic_models;
    public AvatarSystem(IDictionary dic)
    {
        dic_models = new Dictionary<string, AvatarModel>();

        IList models=CollectionTool.GetValue<IList>(dic, "models");

        for (int i = 0; i < models.Count; i++) 
        {
            AvatarModel model = new AvatarModel(models[i] as IDictionary);
            // Dictionary.Add throws on a repeated key, so two models sharing a key make
            // construction fail.
            dic_models.Add(model.key, model);
        }
    }

    internal AvatarPart GetPart(string value)
    {
        // Split keeps spaces and empty pieces, so "a, b" looks up "a" and " b".
        string[] keys = value.Split(',');
        AvatarModel[] array = new AvatarModel[keys.Length];
        for (int i = 0; i < keys.Length;i++ )
        {
            array[i]=CollectionTool.GetValue<AvatarModel>(dic_models, keys[i]);
        }
        AvatarPart part=new AvatarPart(array);
        return part;
    }
}
