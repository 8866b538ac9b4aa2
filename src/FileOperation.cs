/*
 * Two file helpers. CopyDir copies a directory tree and overwrites existing files. ChangeConfig
 * edits one value in a key=value text resource and writes the file back under
 * Assets/Resources/Data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;

public static class FileOperation{
	/// <summary>
	/// Copies the dir.
	/// </summary>
	/// <param name="srcPath">Source path.</param>
	/// <param name="aimPath">Aim path.</param>
	public static void CopyDir(string srcPath, string aimPath){
		try{
			// The separator is appended so that file names can be joined by concatenation. An
			// empty aimPath throws here.
			if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
				aimPath += Path.DirectorySeparatorChar;
			if (!Directory.Exists(aimPath))
				Directory.CreateDirectory(aimPath);
			string[] fileList = Directory.GetFileSystemEntries(srcPath);
			foreach (string file in fileList)
			{
				if (Directory.Exists(file)){
					// Each subdirectory recurses, and the call creates the matching target folder.
					CopyDir(file, aimPath + Path.GetFileName(file));
				}else{

				File.Copy(file, aimPath + Path.GetFileName(file), true);
				}
			}
		}catch(Exception e){
			throw e;
		}
	}

	public static void ChangeConfig(string pathname , string key ,string value){
		Dictionary<string,string> dic_config = new Dictionary<string, string>();

		string path = "Data/" + pathname;
		TextAsset ta = Resources.Load<TextAsset>(path);
		string res = ta.text;
		StringReader reader = new StringReader(res);
		
		string line;
		while ((line = reader.ReadLine()) != null) {
			if (string.IsNullOrEmpty(line)) {
				continue;
			}
			string[] arr = line.Split('=');
			// Each nonblank line needs '=', or this throws, and a repeated key also throws. Text
			// after a second '=' is dropped.
			dic_config.Add(""+arr[0] , ""+arr[1]);
		}
		// An unknown key leaves the file untouched, so only existing entries can be changed.
		if(dic_config.ContainsKey(key) == false)
		{
			return ;
		}
		dic_config[key] = value ;
		string text=string.Empty;
		// Rewritten in dictionary order, without the blank lines.
		foreach (KeyValuePair<string , string> ele in dic_config) {
			text +=ele.Key + "=" + ele.Value +"\n";
		}
		
		// Writes to the .txt under Application.dataPath that backs the resource, so this only
		// works where the project's Assets folder exists.
		File.WriteAllText( Application.dataPath + "/Resources/Data/" +pathname +".txt" , text ,Encoding.UTF8 );

	}
}
