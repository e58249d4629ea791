// Stands in for the Facebook SDK for Unity (Facebook.Unity): sign-in, Graph API reads, app requests
// and feed shares. FB.Init succeeds; the player starts logged out; logging in signs in the local user
// whose profile and friends are read from facebook.json beside this file (copied to the output).
// Graph calls answer from that file as JSON text. Requests and shares are not sent: they are kept in
// FB.sent, where a test can read them, and answer success. The file's "progress" (of the friends who
// play) is read by the game server's stand-in (stubs/GameServer/SocialCommands.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public sealed class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        /// <summary>An app request or feed share the game made; kept instead of sent.</summary>
        public sealed class Sent
        {
            public string kind;
            public string message;
            public string[] to;
            public string data;
            public string title;
            public string link;
        }

        private sealed class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
            public bool Cancelled { get; set; }
            public string RequestID { get; set; }
            public IEnumerable<string> To { get; set; }
        }

        private const string NotLoggedIn = "The user is not logged in.";
        private static JsonObject _data;

        public static readonly List<Sent> sent = new List<Sent>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>The local user and friends, from facebook.json in the output folder.</summary>
        private static JsonObject data
        {
            get
            {
                if (_data == null)
                    _data = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "facebook.json")));
                return _data;
            }
        }

        private static IEnumerable<JsonNode> people(string list)
        {
            return ((JsonArray)data[list]).AsEnumerable();
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string id = (string)data["me"]["id"];
            AccessToken.CurrentAccessToken = new AccessToken(id, permissions ?? new string[0]);
            callback?.Invoke(new Result { RawResult = new JsonObject { ["user_id"] = id }.ToJsonString() });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Answers "me", "me/friends", "me/invitable_friends" and a person's id.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            var result = new Result();
            string path = query.Split('?')[0].Trim('/');
            JsonNode answer = null;
            if (!IsLoggedIn)
                result.Error = NotLoggedIn;
            else if (path == "me")
                answer = data["me"];
            else if (path == "me/friends" || path == "me/invitable_friends")
            {
                var list = new JsonArray(people(path.Substring(3)).Select(p => p.DeepClone()).ToArray());
                answer = new JsonObject { ["data"] = list, ["summary"] = new JsonObject { ["total_count"] = list.Count } };
            }
            else
                answer = new[] { data["me"] }.Concat(people("friends")).Concat(people("invitable_friends")).FirstOrDefault(p => (string)p["id"] == path);
            if (answer != null)
                result.RawResult = answer.ToJsonString();
            else if (result.Error == null)
                result.Error = "Unknown path components: /" + path;
            callback?.Invoke(result);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            var result = new Result();
            if (!IsLoggedIn)
                result.Error = NotLoggedIn;
            else
            {
                sent.Add(new Sent { kind = "feed", to = string.IsNullOrEmpty(toId) ? new string[0] : new[] { toId }, title = linkName, message = linkDescription, link = link?.ToString() });
                result.RawResult = new JsonObject { ["post_id"] = sent.Count.ToString() }.ToJsonString();
            }
            callback?.Invoke(result);
        }

        /// <summary>
        /// Without recipients the request goes to the friends the filter names: "app_non_users" are
        /// the invitable friends, otherwise the friends who play.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            var result = new Result();
            if (!IsLoggedIn)
                result.Error = NotLoggedIn;
            else
            {
                bool nonUsers = filters != null && filters.Contains("app_non_users");
                string[] ids = (to ?? people(nonUsers ? "invitable_friends" : "friends").Select(p => (string)p["id"])).ToArray();
                sent.Add(new Sent { kind = "apprequest", message = message, to = ids, data = data, title = title });
                result.RequestID = sent.Count.ToString();
                result.To = ids;
                result.RawResult = new JsonObject { ["request"] = result.RequestID, ["to"] = string.Join(",", ids) }.ToJsonString();
            }
            callback?.Invoke(result);
        }
    }
}
