// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through System.Net.Http (GET, or a form POST
// when a WWWForm is given), file:// URLs read from disk. isDone turns true when the reply is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(new FormUrlEncodedContent(fields).ReadAsStringAsync().Result); }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task task;
        volatile bool done;
        byte[] body;
        string failure;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpContent content = form == null ? null : new FormUrlEncodedContent(form.fields);
            task = Task.Run(() => Fetch(url, content));
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            HttpContent content = postData == null ? null : new ByteArrayContent(postData);
            task = Task.Run(() => Fetch(url, content));
        }

        async Task Fetch(string address, HttpContent content)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    body = File.ReadAllBytes(new Uri(address).LocalPath);
                }
                else
                {
                    using (HttpResponseMessage reply = content == null ? await http.GetAsync(address) : await http.PostAsync(address, content))
                    {
                        body = await reply.Content.ReadAsByteArrayAsync();
                        if (!reply.IsSuccessStatusCode)
                        {
                            failure = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
                body = null;
            }
            done = true;
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// progress here is only 0 until the reply is in and then 1, unlike Unity, which reports
        /// the fraction downloaded so far.
        /// </summary>
        public float progress
        {
            get { return done ? 1f : 0f; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done && body != null ? body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, so a pending request keeps running, unlike Unity,
        /// where it aborts the download and frees the object.
        /// </summary>
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
