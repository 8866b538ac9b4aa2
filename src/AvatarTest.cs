/*
 * Test component that, on Start, loads the Resources text asset "Data/config_avatar" and parses it
 * with MiniJSON. It builds an AvatarSystem from the result and creates an Avatar bound to this
 * object's RelationLink.
 */
using UnityEngine;
using System.Collections;
using com.priroria.relation;
using System.Collections.Generic;

public class AvatarTest : MonoBehaviour {

    private Avatar avatar;
	// Use this for initialization
	void Start () {
        TextAsset asset = Resources.Load<TextAsset>("Data/config_avatar");
        // If the asset is missing, asset.text throws. If the JSON is not an object, dic becomes
        // null.
        IDictionary dic = MiniJSON.Json.Deserialize(asset.text) as IDictionary;
        AvatarSystem system = new AvatarSystem(dic);
        avatar = new Avatar(system,this.GetComponent<RelationLink>());
        TestParts();
	}

    private void TestParts()
    {
        IDictionary dic = new Dictionary<string, string>();
        dic.Add("body", "body");
        dic.Add("suit", "suit_1");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
