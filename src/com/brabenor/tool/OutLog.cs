/*
 * Buffers timestamped Unity log messages. On each error or exception it adds the stack trace,
 * passes the buffer to an optional callback, and appends it to outLog.txt under persistentDataPath
 * when IsWrite is set, then clears it. Start deletes the previous file and subscribes.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;


namespace com.brabenor.Tool
{
	public class OutLog : MonoBehaviour
	{
		
		static string outpath;

		static List<string> writeString = new List<string>();

		static bool WriteTxt = false;
		static bool isGUIText = false;

		static int save_num = 500;
		
		void Start()
		{
			outpath = Application.persistentDataPath + "/outLog.txt";
			Clean ();

			Application.logMessageReceived += HandleLog;
		}
		
		void HandleLog(string logString, string stackTrace, LogType type)
		{
			writeString.Add(DateTime.Now.ToString() + ":" + logString);
			// Drops the oldest entry, which caps the buffer at save_num messages. The stack trace
			// added next can push it one over.
			if (writeString.Count > save_num) {
				writeString.RemoveAt(0);
			}

			if (type == LogType.Error ||type == LogType.Exception ) {
				writeString.Add (DateTime.Now.ToString () + ":" + stackTrace);

				if (WriteTxt) {
					using (StreamWriter streamWriter = new StreamWriter (outpath, true, Encoding.UTF8)) {
						streamWriter.WriteLine (string.Join (Environment.NewLine, GetWriteText ().ToArray ()));
					}
				}

				// The callback gets the live list, which is cleared right after, so the callback
				// must copy whatever it keeps.
				if (callback != null)
					callback (GetWriteText ());

				writeString.Clear ();
			}
		}
		
		public static void SetLogSaveNum(int num){
			save_num = num;
		}

		static LogErrorCallback callback;
		public static void Callback(LogErrorCallback call){
			callback = call;
		}
		
		public static List<string> GetWriteText()
		{
			return writeString;
		}
		
		public static bool IsWrite {
			get {
				return WriteTxt;
			}
			set {
				WriteTxt = value;
			}
		}
		
		public static void Clean(){

			writeString.Clear ();
			if (File.Exists (outpath)) {
				File.Delete (outpath);
			}
		}
	}
}
