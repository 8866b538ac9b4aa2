// Stand-in for the game's servers: the account and lobby HTTP server, the match socket and the game
// socket. It is plain: it knows no game rule and answers only what a scenario file says. One
// process, on 127.0.0.1 only:
//  - HTTP: the reply for a path (a JSON array gives successive replies, the last one repeats);
//    "path?field=value" answers only requests with that field value, before "path".
//  - The match and game sockets: TLS with a self-signed certificate for 127.0.0.1 (which this
//    process trusts through the current user's root store), the 4 handshake bytes, then frames
//    of a u16 big-endian length and UTF-8 JSON: {cmd, payload} in, {msgcode, code, msg, payload}
//    out. "handshake" lists the frames pushed after the handshake bytes; a command lists the
//    frames sent back (a list of lists gives successive answers). A frame may carry "delay"
//    (seconds, after the frame before it); a delayed frame holds back no other answer. A frame
//    {"close": true} is not sent: the stand-in closes its end of the socket there, as a server
//    that goes away does.
//  - A string value may name a request field, "{username}", which is filled in; "{@http}",
//    "{@match}" and "{@game}" are the stand-in's own addresses.
// Every request is printed on one line: channel, path or cmd, fields.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class Request
    {
        public string Channel;
        public string Name;
        public Dictionary<string, string> Fields;

        public override string ToString()
        {
            StringBuilder line = new StringBuilder("[" + Channel + "] " + Name);
            foreach (KeyValuePair<string, string> field in Fields)
            {
                line.Append(' ').Append(field.Key).Append('=').Append(field.Value);
            }
            return line.ToString();
        }
    }

    public sealed class StandInServer : IDisposable
    {
        public static readonly string DefaultScenario = Path.Combine(AppContext.BaseDirectory, "standin", "scenario.json");

        static readonly JsonSerializerOptions writing = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonObject scenario;
        readonly Dictionary<string, int> turns = new Dictionary<string, int>();
        readonly HttpListener http = new HttpListener();
        readonly List<TcpListener> sockets = new List<TcpListener>();
        readonly List<Stream> streams = new List<Stream>();
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        readonly X509Certificate2 certificate;
        public readonly ConcurrentQueue<Request> Requests = new ConcurrentQueue<Request>();
        public readonly int HttpPort;
        public readonly int MatchPort;
        public readonly int GamePort;

        public StandInServer(JsonObject scenario)
        {
            this.scenario = scenario;
            JsonObject ports = scenario["ports"].AsObject();
            HttpPort = (int)ports["http"];
            MatchPort = (int)ports["match"];
            GamePort = (int)ports["game"];
            certificate = Certificate();
            http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            http.Start();
            Task.Run(ServeHttp);
            Listen("match", MatchPort);
            Listen("game", GamePort);
            Console.WriteLine("[stand-in] http 127.0.0.1:" + HttpPort + ", match " + MatchPort + ", game " + GamePort);
        }

        /// <summary>The default scenario, with the named one laid over it.</summary>
        public static StandInServer Start(string scenario_path = null)
        {
            JsonObject scenario = JsonNode.Parse(File.ReadAllText(DefaultScenario)).AsObject();
            if (scenario_path != null)
            {
                Lay(JsonNode.Parse(File.ReadAllText(scenario_path)).AsObject(), scenario);
            }
            return new StandInServer(scenario);
        }

        /// <summary>An object's keys go into the object below it; any other value replaces.</summary>
        static void Lay(JsonObject over, JsonObject under)
        {
            foreach (KeyValuePair<string, JsonNode> pair in over)
            {
                if (pair.Value is JsonObject part && under[pair.Key] is JsonObject below)
                {
                    Lay(part, below);
                }
                else
                {
                    under[pair.Key] = pair.Value?.DeepClone();
                }
            }
        }

        public void Dispose()
        {
            stop.Cancel();
            http.Close();
            foreach (TcpListener listener in sockets)
            {
                listener.Stop();
            }
            lock (streams)
            {
                foreach (Stream stream in streams)
                {
                    stream.Dispose();
                }
            }
        }

        void Keep(Request request)
        {
            Requests.Enqueue(request);
            Console.WriteLine(request);
        }

        /// <summary>
        /// A self-signed certificate for 127.0.0.1, kept beside the temp files for later runs and
        /// trusted through the current user's root store, which SocketThread's check reads.
        /// </summary>
        static X509Certificate2 Certificate()
        {
            string file = Path.Combine(Path.GetTempPath(), "wolf-standin-127.0.0.1.pfx");
            X509Certificate2 cert = null;
            if (File.Exists(file))
            {
                cert = X509CertificateLoader.LoadPkcs12FromFile(file, null, X509KeyStorageFlags.Exportable);
                if (cert.NotAfter < DateTime.Now.AddDays(1))
                {
                    cert = null;
                }
            }
            if (cert == null)
            {
                using (RSA key = RSA.Create(2048))
                {
                    CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                    names.AddIpAddress(IPAddress.Loopback);
                    request.CertificateExtensions.Add(names.Build());
                    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    byte[] pfx = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(3)).Export(X509ContentType.Pfx);
                    File.WriteAllBytes(file, pfx);
                    cert = X509CertificateLoader.LoadPkcs12(pfx, null, X509KeyStorageFlags.Exportable);
                }
            }
            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                if (store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
                {
                    store.Add(X509CertificateLoader.LoadCertificate(cert.Export(X509ContentType.Cert)));
                }
            }
            return cert;
        }

        // ---- the scenario ----

        string Fill(string text, Dictionary<string, string> fields)
        {
            text = text.Replace("{@http}", "127.0.0.1:" + HttpPort).Replace("{@match}", "127.0.0.1:" + MatchPort).Replace("{@game}", "127.0.0.1:" + GamePort);
            foreach (KeyValuePair<string, string> field in fields)
            {
                text = text.Replace("{" + field.Key + "}", field.Value);
            }
            return text;
        }

        JsonNode Fill(JsonNode node, Dictionary<string, string> fields)
        {
            switch (node)
            {
                case JsonObject obj:
                    JsonObject filled = new JsonObject();
                    foreach (KeyValuePair<string, JsonNode> pair in obj)
                    {
                        filled[pair.Key] = Fill(pair.Value, fields);
                    }
                    return filled;
                case JsonArray array:
                    JsonArray list = new JsonArray();
                    foreach (JsonNode item in array)
                    {
                        list.Add(Fill(item, fields));
                    }
                    return list;
                case JsonValue value when value.GetValueKind() == JsonValueKind.String:
                    return JsonValue.Create(Fill(value.GetValue<string>(), fields));
                default:
                    return node?.DeepClone();
            }
        }

        /// <summary>
        /// The entry for a path or command: "name?field=value&amp;..." when the request's fields
        /// match, else "name"; a list gives successive entries (for frames, a list of lists).
        /// </summary>
        JsonNode Answer(string channel, string name, Dictionary<string, string> fields, bool frames)
        {
            JsonObject entries = scenario[channel] as JsonObject;
            if (entries == null)
            {
                return null;
            }
            string key = name;
            foreach (KeyValuePair<string, JsonNode> pair in entries)
            {
                if (pair.Key.StartsWith(name + "?") && Matches(pair.Key.Substring(name.Length + 1), fields))
                {
                    key = pair.Key;
                    break;
                }
            }
            JsonNode entry = entries[key];
            if (entry is JsonArray list && list.Count > 0 && (!frames || list[0] is JsonArray))
            {
                int turn;
                lock (turns)
                {
                    turns.TryGetValue(channel + " " + key, out turn);
                    turns[channel + " " + key] = turn + 1;
                }
                return list[Math.Min(turn, list.Count - 1)];
            }
            return entry;
        }

        static bool Matches(string conditions, Dictionary<string, string> fields)
        {
            foreach (string condition in conditions.Split('&'))
            {
                string[] pair = condition.Split('=', 2);
                string value;
                if (!fields.TryGetValue(pair[0], out value) || value != (pair.Length > 1 ? pair[1] : ""))
                {
                    return false;
                }
            }
            return true;
        }

        // ---- HTTP ----

        async Task ServeHttp()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await http.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Reply(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[stand-in] http " + e.Message);
                }
            }
        }

        void Reply(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string query = context.Request.Url.Query.TrimStart('?');
            foreach (string pair in (query + "&" + body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            Keep(new Request { Channel = "http", Name = path, Fields = fields });
            JsonNode answer = Answer("http", path, fields, false);
            HttpListenerResponse response = context.Response;
            if (answer == null)
            {
                Console.WriteLine("[stand-in] no reply for " + path + " in the scenario");
                response.StatusCode = 404;
                response.Close();
                return;
            }
            JsonNode filled = Fill(answer, fields);
            byte[] data = Encoding.UTF8.GetBytes(filled is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : filled.ToJsonString(writing));
            response.ContentType = "application/json; charset=utf-8";
            response.Close(data, false);
        }

        // ---- the sockets ----

        void Listen(string channel, int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            sockets.Add(listener);
            Task.Run(async () =>
            {
                while (!stop.IsCancellationRequested)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    _ = Task.Run(() => Serve(channel, client));
                }
            });
        }

        async Task Serve(string channel, TcpClient client)
        {
            using (client)
            using (SslStream stream = new SslStream(client.GetStream()))
            {
                try
                {
                    await stream.AuthenticateAsServerAsync(certificate);
                    lock (streams)
                    {
                        streams.Add(stream);
                    }
                    byte[] head = new byte[4];
                    await stream.ReadExactlyAsync(head, 0, 4);
                    Keep(new Request { Channel = channel, Name = "handshake", Fields = new Dictionary<string, string> { { "head", Encoding.ASCII.GetString(head) } } });
                    SemaphoreSlim sending = new SemaphoreSlim(1);
                    await Send(stream, sending, scenario[channel]?["handshake"], new Dictionary<string, string>());
                    byte[] size = new byte[2];
                    while (!stop.IsCancellationRequested)
                    {
                        await stream.ReadExactlyAsync(size, 0, 2);
                        byte[] body = new byte[(size[0] << 8) | size[1]];
                        await stream.ReadExactlyAsync(body, 0, body.Length);
                        JsonObject frame = JsonNode.Parse(Encoding.UTF8.GetString(body)).AsObject();
                        string cmd = frame["cmd"]?.ToString() ?? "";
                        Dictionary<string, string> fields = new Dictionary<string, string>();
                        if (frame["payload"] is JsonObject payload)
                        {
                            foreach (KeyValuePair<string, JsonNode> pair in payload)
                            {
                                fields[pair.Key] = pair.Value is JsonValue value && value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : pair.Value?.ToJsonString() ?? "null";
                            }
                        }
                        Keep(new Request { Channel = channel, Name = cmd, Fields = fields });
                        await Send(stream, sending, Answer(channel, cmd, fields, true), fields);
                    }
                }
                catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is System.Security.Authentication.AuthenticationException)
                {
                }
                catch (Exception e)
                {
                    Console.WriteLine("[stand-in] " + channel + " " + e.Message);
                }
                finally
                {
                    lock (streams)
                    {
                        streams.Remove(stream);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the frames in order, each after its delay: those before the first delay at once,
        /// the rest later, so that neither the reading nor the answers to later requests wait.
        /// </summary>
        async Task Send(Stream stream, SemaphoreSlim sending, JsonNode frames, Dictionary<string, string> fields)
        {
            if (!(frames is JsonArray list) || list.Count == 0)
            {
                return;
            }
            JsonArray filled = (JsonArray)Fill(list, fields);
            int next = 0;
            while (next < filled.Count && filled[next]["delay"] == null)
            {
                await Write(stream, sending, filled[next++].AsObject());
            }
            if (next == filled.Count)
            {
                return;
            }
            _ = Task.Run(async () =>
            {
                try
                {
                    for (; next < filled.Count; next++)
                    {
                        JsonObject frame = filled[next].AsObject();
                        if (frame["delay"] != null)
                        {
                            await Task.Delay(TimeSpan.FromSeconds((double)frame["delay"]), stop.Token);
                        }
                        await Write(stream, sending, frame);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>One frame, with the defaults filled in; {"close": true} closes the socket instead.</summary>
        async Task Write(Stream stream, SemaphoreSlim sending, JsonObject frame)
        {
            frame.Remove("delay");
            if (frame["close"] != null)
            {
                stream.Dispose();
                return;
            }
            if (frame["code"] == null)
            {
                frame["code"] = "0";
            }
            if (frame["msg"] == null)
            {
                frame["msg"] = "";
            }
            if (frame["payload"] == null)
            {
                frame["payload"] = new JsonObject();
            }
            byte[] body = Encoding.UTF8.GetBytes(frame.ToJsonString(writing));
            byte[] data = new byte[body.Length + 2];
            data[0] = (byte)(body.Length >> 8);
            data[1] = (byte)body.Length;
            Array.Copy(body, 0, data, 2, body.Length);
            await sending.WaitAsync();
            try
            {
                await stream.WriteAsync(data, 0, data.Length, stop.Token);
                await stream.FlushAsync(stop.Token);
            }
            finally
            {
                sending.Release();
            }
        }
    }
}
