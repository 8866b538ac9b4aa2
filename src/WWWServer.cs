/*
 * Runs HTTP GET or form POST requests against a host set by SetHost, giving each up to five
 * attempts, and reports each outcome once through its callback. Init must run before Connect or
 * Update, since it creates the request list. Update polls every request each frame, removes
 * finished ones and invokes their callbacks. It also adds their elapsed time to the total that
 * GetTotalTime returns.
 */
using UnityEngine;
using com.brabenor;

using MiniJSON;
using com.brabenor.tool;
using System.Collections.Generic;	

public class WWWServer : MonoBehaviour {

	public const string Tag_WWW = "WWW";

	public delegate void OnWWWOver(Result result, byte[] data);
	
	public enum Result
	{
		Wait,
		Sucess,
		TimeOut,
		Fail
	}
	
	private const string URL_Format = "http://{0}{1}";

	class WWWNet
	{
		const float Duration_Timeout = 5;
		const float Duration_Network = 5;

		WWW www;
		OnWWWOver over;

		string url;
		Dictionary<string,object> dic;

		float clock_timeout = Duration_Timeout;
		float clock_network = Duration_Network;

		int loop_count = 5;

		public float start_time;

		public WWWNet (string url, Dictionary<string, object> dic, OnWWWOver  over)
		{
			// The constructor's StartConnect takes the count from 5 to 4, and each restart lowers
			// it again. Once it reaches 0, the next timeout returns TimeOut, which allows five
			// attempts of about five seconds each.
			loop_count = 5;
			this.url = url;
			this.dic = dic;
			StartConnect ();
			this.over = over;
			start_time = Time.time;
		}

		void StartConnect ()
		{					
			TestTool.Log (Tag_WWW, "Connect Url:" + url + "  loop_count " + loop_count);
			loop_count--;
			clock_timeout = Duration_Timeout;
			clock_network = Duration_Network;

			if (dic == null)
				www = new WWW (url);
			else
				www = new WWW (url, GetForm (dic));
		}

		public WWWForm GetForm (Dictionary<string, object> data)
		{
			WWWForm form = new WWWForm ();
			TestTool.Log (Tag_WWW, "GetForm:" + MiniJSON.Json.Serialize (data));
			foreach(KeyValuePair<string,object> kvp in data)
			{
				// Every value is sent as its ToString text, so a null value throws here.
				form.AddField (kvp.Key,kvp.Value.ToString());
			}
			return form;
		}


		public Result Update (float step)
		{
			// Both clocks restart with each attempt. The timeout clock counts down on every call,
			// whether or not the request has finished.
			clock_timeout -= step;
			if (clock_timeout < 0) 
			{
				if (loop_count <= 0)
					return Result.TimeOut;

				StartConnect ();
				return Result.Wait;
			}

			if (!www.isDone)			
				return Result.Wait;
			
			// An error with attempts left waits until clock_network runs out before reconnecting.
			// With no attempts left, it fails at once.
			if (!string.IsNullOrEmpty (www.error)) 
			{			
				if (loop_count <= 0)
					return Result.Fail;

				clock_network -= step;

				if (clock_network < 0) 
					StartConnect ();

				return Result.Wait;
			}
			return Result.Sucess;
		}

		/// <summary>
		/// Passes the bytes only for a finished request without error, otherwise null. It then
		/// clears the callback so it fires at most once.
		/// </summary>
		internal void Over (Result result)
		{
			if (over != null) 
			{
				if (www.isDone && string.IsNullOrEmpty(www.error))
				{					
					over (result, www.bytes);
				}
				else
				{
					TestTool.Log (Tag_WWW, "WWWError:" + www.error);
					over (result,null);
				}
				over = null;
			}
		}
	}

	List<WWWNet> list_www;

	string host;

	void Start ()
	{

	}

	string GetUrl (string url)
	{
		string res = string.Format (URL_Format, host,url);
		TestTool.Log (Tag_WWW, "URL:" + res);
		return res;
	}

	public void Connect (string url, OnWWWOver over)
	{
		TestTool.Log (Tag_WWW, "Connect Url:" + url);
		list_www.Add (new WWWNet (GetUrl (url), null, over));

	}

	public void Connect (string url,Dictionary<string,object> data, OnWWWOver over)
	{
		TestTool.Log (Tag_WWW, "Connect Url:" + url);

		list_www.Add (new WWWNet (GetUrl (url),data, over));
	}


    float last_time = 0;

	void Update ()
	{
		for (int i = list_www.Count-1; i >=0 ; i--)
		{
			WWWNet net = list_www [i];
				
			Result result = net.Update (Time.deltaTime);
			if (result != Result.Wait) 
			{
				// Removed before the callback runs, so a callback that adds a request leaves the
				// list consistent.
				list_www.RemoveAt (i);
				net.Over (result);

                // Sums each request's duration from its creation, so overlapping requests are each
                // counted in full.
                last_time += Time.time - net.start_time;
			}
		}
	}

	internal void Init ()
	{
		list_www = new List<WWWNet> ();
	}

	internal float GetTotalTime ()
	{
        return last_time;
    }

	internal void SetHost (string p)
	{
		host = p;
	}
}
