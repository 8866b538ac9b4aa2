/*
 * Maps the two-letter ids "aa" to "zz" onto 0 to 675 and steps an id to its successor, so "az"
 * becomes "ba" and "zz" wraps to "aa". IDUtil_Init must run once before use, and a second call
 * throws on duplicate keys.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 本地化资源变更帮助类
 */
public class IDUtil
{
	public IDUtil ()
	{}

	private static Dictionary<int,string> valueIdTable = new Dictionary<int, string> ();

	/**
	 * 本地化资源变更初始化
	 */ 
	public static void IDUtil_Init ()
	{

		for (int i = 0; i < 26; i ++) {
			for (int j = 0; j < 26; j ++) {
				valueIdTable.Add (i * 26 + j, new string(new char[]{(char)('a' + i),(char)('a' + j)}));
			}
		}
	}
	
	/**
	 * 下条本地化资源项目ID获取[a-z][a-z]
	 * 
	 */
	public static string nextID26x26 (string fid)
	{
		
		char[] fid_chars = fid.ToCharArray ();
		int cb1 = fid_chars [0] - 'a';
		int cb2 = fid_chars [1] - 'a';
		cb2 ++;
		if (cb2 >= 26) {
			cb2 = 0;
			cb1++;
		}
		if (cb1 >= 26) {
			cb1 = 0;
		}
		
		string rid = GetId (cb1 * 26 + cb2);
		// The lookup returns null when Init has not run or a character lies below 'a'. An error is
		// then logged and "aa" is returned.
		if (rid == null) {
			Debug.LogError ("[nextID26x26] invalid fid = " + fid);
			rid = "aa";
		}
		
		return rid;
	}
	
	private static string GetId (int key)
	{
		if (valueIdTable.ContainsKey (key)) {
			return valueIdTable [key];
		} else {
			return null;
		}
	}

}
