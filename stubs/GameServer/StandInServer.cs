// Stands in for the game's online server (a plain stand-in, not a rebuild of it). It listens on a
// free port of this machine (127.0.0.1); the host starts it before the game and points the flash
// vars' server URLs at it. It answers the connection check, the data update and the whitelisted
// commands that HTTPService sends online (RequestPrefix.WHITE_LIST), each in the shape the client's
// handler reads, from the request and a small state per user kept in gameserver.json in the game's
// data folder. The game's rules stay in LocalServer, which answers every other command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        private static readonly StandInServer _instance = new StandInServer(freePort());

        private readonly Dictionary<string, Func<Request, JsonData>> _commands = new Dictionary<string, Func<Request, JsonData>>();
        private readonly int _port;
        private HttpListener _listener;
        private string _dataPath;
        private JsonData _state;

        /// <summary>
        /// The process's server, now serving the data folder's state. A game process has one
        /// server; it keeps its port across games (the game keeps the first server URL it reads).
        /// </summary>
        public static StandInServer start(string dataPath)
        {
            _instance.serve(dataPath);
            return _instance;
        }

        /// <summary>Stops answering: the game finds its server unreachable, as when offline.</summary>
        public static void stop()
        {
            if (_instance._listener != null)
            {
                _instance._listener.Close();
                _instance._listener = null;
            }
        }

        private StandInServer(int port)
        {
            _port = port;
            addMainCommands();
            addSocialCommands();
            addBonusCommands();
        }

        partial void addSocialCommands();

        partial void addBonusCommands();

        public string url
        {
            get { return "http://127.0.0.1:" + _port; }
        }

        private static int freePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void serve(string dataPath)
        {
            lock (_commands)
            {
                _dataPath = dataPath;
                string file = statePath();
                _state = File.Exists(file) ? JsonMapper.ToObject(File.ReadAllText(file)) : new JsonData();
                _state.SetJsonType(JsonType.Object);
                loadTemplates();
            }
            if (_listener != null)
                return;
            _listener = new HttpListener();
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            var listener = _listener;
            new Thread(() => listen(listener)) { IsBackground = true, Name = "StandInServer" }.Start();
        }

        private string statePath()
        {
            return Path.Combine(_dataPath, "gameserver.json");
        }

        private void listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                lock (_commands)
                {
                    answer = handle(context.Request);
                    // JsonData.ToJson() keeps its first text and misses later changes of members.
                    var text = new JsonWriter();
                    _state.ToJson(text);
                    File.WriteAllText(statePath(), text.ToString());
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string handle(HttpListenerRequest http)
        {
            var request = new Request(http);
            Func<Request, JsonData> command;
            if (!_commands.TryGetValue(request.path, out command))
                return error(404).ToJson();
            try
            {
                return command(request).ToJson();
            }
            catch (Exception e)
            {
                Console.WriteLine("StandInServer: " + request.path + ": " + e.Message);
                return error(500).ToJson();
            }
        }

        // answers -------------------------------------------------------------------------

        /// <summary>The client's handlers read the "response" part of an answer.</summary>
        private static JsonData response(JsonData body)
        {
            var answer = obj();
            answer["response"] = body;
            return answer;
        }

        /// <summary>An error answer: the client reports it as "errorCode: N".</summary>
        private static JsonData error(int code)
        {
            var answer = obj();
            answer["error"] = code;
            return answer;
        }

        private static JsonData obj()
        {
            var data = new JsonData();
            data.SetJsonType(JsonType.Object);
            return data;
        }

        private static JsonData array()
        {
            var data = new JsonData();
            data.SetJsonType(JsonType.Array);
            return data;
        }

        private static int now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // state ---------------------------------------------------------------------------

        /// <summary>The state kept for a user id, made on first use.</summary>
        private JsonData user(string uid)
        {
            JsonData users = member(_state, "users");
            return member(users, uid ?? string.Empty);
        }

        /// <summary>The object under key, made on first use.</summary>
        private static JsonData member(JsonData parent, string key)
        {
            if (!parent.ContainsKey(key))
                parent[key] = obj();
            return parent[key];
        }

        /// <summary>A request: its path and its parameters (query and urlencoded body).</summary>
        private sealed class Request
        {
            public readonly string path;
            public readonly Dictionary<string, string> args = new Dictionary<string, string>();

            public Request(HttpListenerRequest http)
            {
                path = http.Url.AbsolutePath.TrimEnd('/');
                parse(http.Url.Query.TrimStart('?'));
                if (http.HasEntityBody)
                    using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
                        parse(reader.ReadToEnd());
            }

            private void parse(string text)
            {
                foreach (string pair in text.Split('&').Where(p => p.Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    args[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }

            public string this[string key]
            {
                get
                {
                    string value;
                    return args.TryGetValue(key, out value) ? value : null;
                }
            }

            public string uid
            {
                get { return this["uid"]; }
            }
        }
    }
}
