//把http的短连接， 批量的发完
using UnityEngine;
using System.Collections.Generic;
using System.Net;  
using System.IO;
using System.Text;
using System;  
using com.brabenor.tool;

 

/// <summary>
/// Holds one request and its retry state; the server's Update polls it each frame, and it reports
/// Wait until it succeeds, times out or fails.
/// </summary>
public class HttpServer : MonoBehaviour {
    public const string Tag = "Https";

    /// <summary>
    /// Receives the full response body as text, or null when the request ended without a non-empty
    /// body.
    /// </summary>
    public delegate void OnHttpOver(string res);
    /// <summary>
    /// Requests still in flight. Only Init creates this list, so Init must run before Connect or
    /// Update, which both use it.
    /// </summary>
    private List<HttpNet> list_www;
    /// <summary>
    /// Running sum of seconds from each request's creation to its removal from the list, returned
    /// by GetTotalTime.
    /// </summary>
    private float last_time;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Walks backwards so that RemoveAt does not shift an unvisited entry into the current
        // index.
        for (int index = list_www.Count - 1; index >= 0; index--)
        {
            HttpNet net = list_www[index];
            HttpNet.State state = net.Update(Time.deltaTime);
            if (state != HttpNet.State.Wait)
            {
                list_www.RemoveAt(index);
                net.Over();
                // start_time is set once in the HttpNet constructor and is not reset on retries,
                // so this adds the whole span, including every retry.
                last_time +=Time.time - net.start_time;
            } 
        }
	}

    class HttpNet {

      
        private const float Duration_Timeout = 5;
        private const float Duration_Network = 5;

        /// <summary>
        /// Handle of the latest attempt; OnRequestCallback compares against it to discard responses
        /// from attempts that a retry has replaced.
        /// </summary>
        IAsyncResult ar;

        private OnHttpOver over;
        private string url;
        private Dictionary<string, object> dic;
        public float start_time;
        public string get_result;
        private bool is_end;
        private float clock_timeout = Duration_Timeout;
        private float clock_network = Duration_Network;

        /// <summary>
        /// Attempts left. The constructor's StartConnect drops it from 5 to 4 at once, so there are
        /// at most 5 attempts in all: the first plus 4 retries.
        /// </summary>
        int loop_count = 5;
        public HttpNet(string url, Dictionary<string, object> dic, OnHttpOver over)
        {
            loop_count = 5;
            this.url = url;
            this.dic = dic;
            // An empty url throws ArgumentNullException from here, on both the GET and POST paths,
            // so it surfaces from Connect rather than as a null result.
            StartConnect();
            this.over = over;
            start_time = Time.time;

        }

        #region 异步获得一条http请求的新线程
        /// <summary>
        /// 异步获得一条http请求
        /// </summary>
        /// <param name="url">要请求的URL</param>
        /// <returns></returns>
        public IAsyncResult CreateGetHttpResponse(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            HttpWebRequest http = System.Net.WebRequest.Create(url) as HttpWebRequest;
            http.Method = "GET";
            http.CookieContainer = null;
            // The request is passed as the async state so that OnRequestCallback can recover it
            // and end the call.
            return http.BeginGetResponse(new AsyncCallback(OnRequestCallback), http);
        }
        #endregion

        #region 是否返回验证通过函数
        /// <summary>
        /// 是否返回验证通过函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts the server certificate only when the platform reported no SSL policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion

        #region 异步post一条http请求
        /// <summary>
        /// 异步post一条http请求
        /// </summary>
        /// <param name="url">请求的url</param>
        /// <param name="parameters">要post的参数</param>
        /// <returns></returns>
        public IAsyncResult CreatePostHttpResponse(string url, Dictionary<string, object> parameters)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            try
            {
                HttpWebRequest request = null;
                //如果是发送HTTPS请求  
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServicePointManager's callback is process-wide, so this check then applies
                    // to every HTTPS request in the app, not just this one.
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request = WebRequest.Create(url) as HttpWebRequest;
                    // HTTPS requests are sent as HTTP/1.0.
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                //如果需要POST数据     
                if (parameters != null && parameters.Count != 0)
                {
                    StringBuilder buffer = new StringBuilder();
                    int i = 0;
                    // Pairs are joined as key=value with '&', keys and values escaped in their string
                    // form, e.g. {a:1, b:"x"} gives "a=1&b=x".
                    foreach (string key in parameters.Keys)
                    {
                        // i only marks the first pair, which gets no leading '&'.
                        if (i > 0)
                        {
                            buffer.AppendFormat("&{0}={1}", Uri.EscapeDataString(key), Uri.EscapeDataString(Convert.ToString(parameters[key])));
                        }
                        else
                        {
                            buffer.AppendFormat("{0}={1}", Uri.EscapeDataString(key), Uri.EscapeDataString(Convert.ToString(parameters[key])));
                        }
                        i++;
                    }
                    byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                    // GetRequestStream runs synchronously, so the body is written on the caller's
                    // thread before the asynchronous wait for the response begins.
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                return request.BeginGetResponse(new AsyncCallback(OnRequestCallback), request);
            }
            catch (Exception)
            {
            }
            // Any exception while creating the request or writing the body ends here. ar then
            // becomes null, no callback arrives, and only the timeout clock can trigger a retry.
            return null;
        }
        #endregion

        #region 回调函数读取返回内容
        /// <summary>
        /// 回调函数读取返回内容
        /// </summary>
        /// <param name="result"></param>
        private void OnRequestCallback(System.IAsyncResult result)
        {
            // Set before anything else, so the attempt counts as ended even when EndGetResponse
            // throws and get_result is left unchanged.
            is_end = true;
            try
            {
                //获得原始的HttpWebRequest对象  
                HttpWebRequest myRequest = (HttpWebRequest)result.AsyncState;
                // EndGetResponse throws on HTTP error statuses and network failures. The catch
                // below swallows them, leaving Update's empty-result path to retry or fail.
                HttpWebResponse myResponse = (HttpWebResponse)myRequest.EndGetResponse(result);
                //是否在连接中超时  
                if (ar != result)
                {
                    myResponse.Close();
                    myRequest.Abort();
                    return;
                }
                using (Stream stream = myResponse.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        // The callback runs on a thread-pool thread; get_result and is_end are
                        // read later by Update on the main thread.
                        get_result = sr.ReadToEnd();
                    }
                }
                if (myResponse != null)
                {
                    myResponse.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        private void StartConnect()
        {
            TestTool.Log(Tag, "Connect Url:" + url+"  loop_count "+loop_count);
            loop_count--;
            // Both clocks restart with each attempt, giving every try its own 5 seconds.
            clock_timeout = Duration_Timeout;
            clock_network = Duration_Network;
            // A null dictionary selects GET. Any non-null one selects POST, even an empty one,
            // which then sends no body.
            if (dic == null)
            {
                
                ar = CreateGetHttpResponse(url);
                
            }
            else
            {
                
                ar = CreatePostHttpResponse(url, dic);
                
            }
        }
        public State Update(float step)
        {
            clock_timeout -= step;
            // Example: at a steady 0.1 s per frame, an attempt that never answers is retried after
            // about 50 frames. This repeats until the fifth attempt's timeout returns TimeOut,
            // roughly 25 s after Connect.
            if (clock_timeout < 0)
            {
                if (loop_count <= 0)
                {   
                    return State.TimeOut;
                }
                else
                {
                    StartConnect();
                    return State.Wait;
                }
            }
            if (!is_end)
            {
                return State.Wait;
            }

            // An ended attempt with no text counts as a failure, whether from an error, an empty
            // body or a discarded stale response.
            if (string.IsNullOrEmpty(get_result))
            {
                if (loop_count <= 0)
                {
                    return State.Fail;

                }
                else
                {
                    // clock_network runs only after the attempt has ended; if it expires while
                    // attempts remain, a new attempt starts.
                    clock_network -= step;
                    if (clock_network < 0)
                    {
                        StartConnect();
                    }

                    return State.Wait;
                }
            }
            else
            {
                return State.Sucess;
            }
      

        }

        internal void Over()
        {
            // Chooses by is_end and get_result rather than by State, so a body already received is
            // still delivered even when Update reported TimeOut.
            if (is_end && !string.IsNullOrEmpty(get_result)) 
            {
                over(get_result);
            }
            else
            {
                over(null);
            }
        }

       public enum State
        {
            Wait,
            Sucess,
          
            TimeOut,
            Fail,

        }
    }

    public void Connect(string url, OnHttpOver over)
    {
        // A null dictionary makes HttpNet send GET; the request starts at once, inside the
        // constructor.
        list_www.Add(new HttpNet(url, null, over));
    }

    public void Connect(string url, Dictionary<string, object> data, OnHttpOver over)
    {
        // A non-null data dictionary makes this a form-encoded POST.
        list_www.Add(new HttpNet(url, data, over));
    }

    internal void Init()
    {
        list_www = new List<HttpNet>();
    }

    internal float GetTotalTime()
    {
        return last_time;
    }
}
