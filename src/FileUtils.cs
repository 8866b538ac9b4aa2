/*
 * Line-based text file helpers that join the folder and the name with "//". LoadFile returns every
 * line in an ArrayList, or null when the file cannot be opened. CreateFile appends one line,
 * creating the file first if it is missing.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

public class FileUtils
{
	public FileUtils ()
	{
	}
	
	public static ArrayList LoadFile (string path , string name)
	{
		//readFile
		StreamReader sr = null;
		try {
			sr = File.OpenText (path + "//" + name);
		} catch (Exception) {
			//path not exist
			return null;
		}
		
		string line;
		ArrayList arrlist = new ArrayList ();
		
		while ((line = sr.ReadLine ()) != null) {
			arrlist.Add (line);
		}
		sr.Close ();
		sr.Dispose ();
		return arrlist;
	}
	
	public static void CreateFile (string path , string name , string info)
	{
		//file stream
		StreamWriter sw;
		FileInfo t = new FileInfo (path + "//" + name);
		if (!t.Exists) {
			//create file
			sw = t.CreateText ();
		} else {
			sw = t.AppendText ();
		}
		sw.WriteLine (info);
		sw.Close ();
		sw.Dispose ();
	}
}
