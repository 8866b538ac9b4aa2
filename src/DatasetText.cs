/*
 * Loads key|text pairs from the Data/text resource into a static lookup, turning the escapes \t
 * and \n into real tab and newline characters. GetText returns the stored text, or the key itself
 * when it is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class DatasetText
{
	private static Dictionary<string,string> dic_text = new Dictionary<string, string>();

	internal static void ReadText(){
		string path = "Data/text";
		TextAsset ta = Resources.Load<TextAsset>(path);
		string res = ta.text;
		StringReader reader = new StringReader(res);
		string line;
		// Reading stops at the first empty line. A line without '|' throws, and so does a repeated
		// key.
		while (!string.IsNullOrEmpty(line = reader.ReadLine())) {
			string[] arr = line.Split('|');
			dic_text.Add("" + arr[0], FormatText(arr[1]));
		}
	}
	
	private static string FormatText( string str)
	{
		str = str.Replace("\\t", "\t");
		str = str.Replace("\\n", "\n");
		return str;
	}

	public static string GetText(string key){
		if (dic_text.ContainsKey (key)) {
			return dic_text[key];
		}
		return key;
	}
}
