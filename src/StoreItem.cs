/*
 * Parses one '^'-separated record into store item fields. The field order after id and name
 * depends on the store type.
 */
using UnityEngine;
using com.brabenor.tool;

public class StoreItem {

    public string item_id;
    public string name;
    public string description;
    public float price;
    public int rmb;
    public int icon;
    public int flag;
    public string remark;
    public int category;
    public int item_type;
    public int have_num;
    public StoreInfo.StoreType store_type;

    public StoreItem(string str, StoreInfo.StoreType store_type) {
        // Id and name are read outside the try block, so a record with fewer than two fields makes
        // the constructor throw.
        string[] infos = str.Split('^');
        item_id = infos[0];
        name = infos[1];
        this.store_type = store_type;
        // A parse failure is logged and swallowed, and the fields not yet read keep their default
        // values.
        try {
            switch (store_type) {
                case StoreInfo.StoreType.Diamond: {
                        description = infos[2];
                        remark = infos[3];
                        price = float.Parse(infos[4]);
                        rmb = int.Parse(infos[5]);
                        flag = int.Parse(infos[6]);
                        icon = int.Parse(infos[7]);
                        category = int.Parse(infos[8]);
                    }
                    break;
                case StoreInfo.StoreType.Prop: {
                        category = int.Parse(infos[2]);
                        description = infos[3];
                        icon = int.Parse(infos[4]);
                        // Prop prices are parsed as whole numbers and then stored in the float
                        // field.
                        price = int.Parse(infos[5]);
                        remark = infos[6];
                        flag = int.Parse(infos[7]);
                        item_type = int.Parse(infos[8]);
                    }
                    break;
                case StoreInfo.StoreType.Clothing:
                    break;
            }
            // A whitespace-only remark is normalised to an empty string.
            if (StringTool.IsNullOrEmpty(remark.Trim())) {
                remark = string.Empty;
            }
        } catch (System.Exception ) {
            TestTool.Log("StoreItem()   data error:str="+str);
        }

    }
}
