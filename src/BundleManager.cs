/*
 * Keeps a local cache of downloaded AssetBundle files under the persistent data path, listed in a
 * plain-text config of key,version,subpath lines. DownloadSource fetches a remote list in the same
 * format. Update then polls that request, compares each entry's version with the cached one and
 * queues downloads for new or changed keys. Finished downloads replace the old file, enter
 * hash_map and rewrite the config, and the OnDownloadAllOver callback fires once the queue
 * empties. SetAssetDirectory must run before anything uses dir or hash_map; Start does this.
 */
using UnityEngine;
using System.IO;	
using com.brabenor;
using com.brabenor.tool;
using System;
using System.Collections.Generic;
using BELVADEX.Script.Lua;
using MiniJSON;


public class BundleManager : MonoBehaviour {

	public const String Tag = "BundleManager";

	#region Data

	public delegate void OnLoadOver(BundleManager.BundleData data,AssetBundle bundle);

	public delegate void OnDownloadAllOver ();

	
	/// <summary>
	/// One pending bundle download. url is the path relative to url_dir, and it also becomes the
	/// file name under the local directory.
	/// </summary>
	class DataDown
	{
		public string key;
		public int version;
		public string url;
		public WWW www;

		public DataDown (string key,int version,string url,WWW www)
		{
			this.key = key;
			this.version = version;
			this.url = url;
			this.www = www;
		}

		public bool IsOver ()
		{
			return  www.isDone;
		}

		/// <summary>
		/// Writes the response bytes to dir plus the relative url and returns that url, which is
		/// stored as the entry's subpath.
		/// </summary>
		internal string WriteFile (string dir)
		{
			byte[] data = www.bytes;
			string sub_url = url;
			string path = dir + Path.DirectorySeparatorChar + sub_url;
			TestTool.Log ("Write File:" + path + "   data.size:" + data.Length);
			File.WriteAllBytes(path,data);
			return sub_url;
		}

		internal bool IsDownLoadSucess ()
		{
			return string.IsNullOrEmpty (www.error);
		}
	}

	/// <summary>
	/// Pairs a cached bundle entry with its manifest request and callback. Update removes it once
	/// the request is done.
	/// </summary>
	class DataLoad
	{
		public BundleManager.BundleData data;
		public WWW request;
		public BundleManager.OnLoadOver over;
		public List<WWW> dependcies;

		State state;

		public DataLoad (BundleManager.BundleData data, WWW request, BundleManager.OnLoadOver over)
		{
			this.data = data;
			this.request = request;
			this.over = over;	
			state = State.LoadMain;
		}

		public bool IsOver ()
		{
			return request.isDone;
		}

		internal void Over ()
		{			
			switch (state) {

				case State.LoadMain:
					if(string.IsNullOrEmpty(request.error))
					{
					}		
					break;
				case State.LoadDepend:
					
				break;
			}
		}

		enum State
		{
			LoadMain,
			LoadDepend,
			End
		}
	}

    /// <summary>
    /// One config entry. The line constructor expects key,version,subpath: "ui,3,ui.unity3d" gives
    /// key "ui", version 3 and subpath "ui.unity3d". A non-integer version makes int.Parse throw,
    /// and fewer than three fields throw on indexing.
    /// </summary>
    public class BundleData
	{
		public string key;
		public string subpath;
		public int version;

		public BundleData (string line)
		{
			string[] split = line.Split (',');
			key = split [0];
			version = int.Parse (split [1]);
			subpath = split [2];			
		}

		public BundleData (string key, int version, string subpath)
		{
			this.key = key;
			this.version = version;
			this.subpath = subpath;
		}

		/// <summary>
		/// Inverse of the line constructor, so saved lines read back unchanged.
		/// </summary>
		public string ToData ()
		{
			return key + "," + version + "," + subpath;
		}
	}

	#endregion


	#region Define

	List<DataDown> list_to_down;
    List<DataLoad> list_to_load;
    string dir;

	#region URL

	public string file_config {
		get { return dir + Path.DirectorySeparatorChar + "config"; }
	}

	#endregion
 

	Dictionary<string,BundleManager.BundleData> hash_map;

	/// <summary>
	/// Root for all asset directories. The trailing separator lets SetAssetDirectory append a name
	/// directly.
	/// </summary>
	static string AssetbundleLocalWriteURL {
		get { return Application.persistentDataPath + Path.DirectorySeparatorChar + "bundle" + Path.DirectorySeparatorChar; }
	}

	// Use this for initialization
	protected void Start ()
	{
		list_to_down = new List<DataDown> ();
        list_to_load = new List<DataLoad>();

        SetAssetDirectory ("default");
	}

	BundleManager.OnDownloadAllOver over;
	string url_dir;

    void Update()
    {
    	// While the list request is pending, the return skips the download and load queues for
    	// this frame. A list request that finishes with an error is reissued with the same url
    	// each time.
    	if (www_config != null) 
		{
			if(www_config.isDone)
			{
				if (string.IsNullOrEmpty (www_config.error)) 
				{
					DownloadList(www_config.text);
					www_config = null;
				}
				else
					www_config = new WWW(www_config.url);
			}
			return;
		}

		// Walks backwards so RemoveAt(i) does not shift entries not yet visited.
		for (int i = list_to_down.Count - 1; i >= 0; i--) 
		{
			DataDown data = list_to_down [i];

			if (data.IsOver ()) {
				if (data.IsDownLoadSucess ()) 
				{
					//覆盖并删除旧的，存储新的
					BundleData exist = GetExsitSource (data.key);
					if (exist != null) 
					{
						// Removing the old entry first keeps the Add below from throwing on a
						// duplicate key. It also deletes the old file and rewrites the config.
						DeleteLocal (exist);				
					}				

					//写入文件
					string subpath = data.WriteFile (dir);

					//保存到数据中
					BundleData bundle = new BundleData (data.key, data.version, subpath);
					hash_map.Add (bundle.key, bundle);

					//存到文件中
					SaveToConfig ();
					list_to_down.RemoveAt (i);

					// The callback fires only when this completion empties the queue. Failed
					// downloads stay queued and are re-requested from url_dir, so one failing file
					// holds back the callback.
					if (list_to_down.Count == 0 && over != null)
						over ();
				} 
				else
					data.www = new WWW (url_dir + data.url);	
				
				TestTool.Log ("On WWW Over");
			}
		}


		//加载资源文件的
		for (int i = list_to_load.Count - 1; i >= 0; i--) 
		{
			DataLoad data = list_to_load[i];
			if(data.IsOver())
			{
				data.Over();
				list_to_load.RemoveAt(i);
			}
		}
    }

    /// <summary>
    /// Rewrites the whole config from hash_map, one newline-terminated line per entry. Dictionary
    /// enumeration order is not guaranteed, so line order may change between saves.
    /// </summary>
    void SaveToConfig ()
	{
		string result = null;
		foreach(KeyValuePair<string,BundleManager.BundleData> kvp in hash_map)
		{
			result += kvp.Value.ToData()+"\n";
		}
		File.WriteAllText (file_config, result);
	}

	/// <summary>
	/// Switches to persistentDataPath/bundle/name and rebuilds hash_map from that directory's
	/// config; a newly created directory starts empty. Reading stops at the first empty line, so
	/// lines after a blank one are not loaded.
	/// </summary>
	public void SetAssetDirectory (string name)
	{		
		dir = AssetbundleLocalWriteURL + name;
		hash_map = new Dictionary<string, BundleManager.BundleData> ();

		//初始化 
		if (!Directory.Exists (dir)) 
		{
			Directory.CreateDirectory (dir);
		}
		else 
		{
			//从文件中读取所有数据
			if (File.Exists (file_config)) 
			{
				string config = File.ReadAllText (file_config);

				StringReader reader = new StringReader (config);

				string line;
				while( !string.IsNullOrEmpty(line = reader.ReadLine()) )
				{
					BundleData data = new BundleData (line);
					hash_map.Add (data.key, data);
				}
			}
		}
	}

	/// <summary>
	/// Queues a download for each list line whose key is missing locally or whose version differs.
	/// Any difference counts, so a lower remote version still replaces the cached one. Example:
	/// with ui cached at 2, the line ui,3,ui.unity3d requests url_dir + "ui.unity3d".
	/// </summary>
	void DownloadList (string down_list)
	{
		TestTool.Log (Tag, "DownloadList:" + down_list);

		string[] source_array = down_list.Split ('\n');		

		for (int i = 0; i < source_array.Length; i++)
		{
			TestTool.Log (Tag, "Download File:" + source_array [i]);

			if (!string.IsNullOrEmpty (source_array [i])) 
			{
				string[] split = source_array [i].Split (new char[]{ ',' });

				string name = split [0];
				int version = int.Parse (split [1]);
				string url = split [2];

				BundleData exist = GetExsitSource (name);
				if (exist != null) {
					if (exist.version != version) 
					{
						WWW www = new WWW (url_dir + url);
						TestTool.Log (Tag, "--RequestSource--------url=" + url_dir + url+"--www="+www.error);
						DataDown dscript = new DataDown (name, version, url, www);

						list_to_down.Add (dscript);
					} 					
				}
				else 
				{
					WWW www = new WWW (url_dir + url);
					TestTool.Log (Tag, "--RequestSource--------url=" + url_dir + url+"--www="+www.error);
					DataDown dscript = new DataDown (name, version, url, www);

					list_to_down.Add (dscript);
				}			
			}
		}

		// When everything is already current, no download will complete, so the callback is
		// invoked here instead.
		if (list_to_down.Count == 0) 
		{
			over ();
		}
	}

	WWW www_config;


	/// <summary>
	/// 下载资源文件
	/// </summary>
	public void DownloadSource (string down_config,string url_dir,BundleManager.OnDownloadAllOver over)
	{
		this.url_dir = url_dir;
		this.over = over;

		www_config = new WWW (url_dir + down_config);
		TestTool.Log (Tag, "--DownloadSource--------url=" + url_dir + down_config + "--www=" + www_config.url);
	}

	//加载数据

	public void LoadLocal (string manifest,string key,OnLoadOver over)
	{
        BundleData exist = GetExsitSource(key);
		if (exist != null) 
        {
            WWW www = new WWW(dir+Path.DirectorySeparatorChar+manifest+"Manifest");
            DataLoad load = new DataLoad(exist,www,over); 
            list_to_load.Add(load);
        }
    }
	

	/// <summary>
	/// 删除本地资源.
	/// </summary>
	/// <param name="data">Data.</param>
	public void DeleteLocal (BundleData data)
	{
		string url = dir + Path.DirectorySeparatorChar + data.subpath;
		File.Delete (url);

		hash_map.Remove (data.key);
		SaveToConfig ();
	}

	BundleData GetExsitSource (string key)
	{
		if(hash_map.ContainsKey(key))		
			return hash_map [key];		
		return null;
	}

	#endregion

}
