// Part of the game server's stand-in (see StandInServer.cs): the social commands. Friends who play
// are the sign-in stand-in's friends with the progress its data file (stubs/Facebook/facebook.json,
// "progress") gives them; the user's name, avatar, hero and birthday; gifts, asks for energy, unlocks
// and items, their answers, accepts and shown-notices; invites and read messages. What the user asks
// of a friend who plays comes back as that friend's help (a gift as a gift from that friend), kept in
// the user's state and handed to the client in the user data of the next flash vars (the "auth" block).
using System;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        private JsonData _friendsPlaying;

        partial void addSocialCommands()
        {
            _commands["/f/p"] = friendsProgress;
            _commands["/p/d"] = r => keep(r, "nn", r["n"], "ni", r["i"]);
            _commands["/p/h"] = r => keep(r, "h", r["i"]);
            _commands["/p/b"] = r => keep(r, "y", r["bd"]);
            _commands["/g/s"] = sendGifts;
            _commands["/g/r"] = takeGift;
            // Energy ("ap"): friends asked (rh), friends who helped (sh), friends asking (rl).
            _commands["/p/s"] = r => ask(data(r, "ap")["rh"], data(r, "ap")["sh"], r["i"], id => id);
            _commands["/p/k"] = r => remove(data(r, "ap"), "sh", r["i"]);
            _commands["/p/r"] = r => remove(data(r, "ap"), "rl", r["i"]);
            _commands["/p/i"] = r => keep(r, "energyShown", now().ToString());
            // Unlocks: friends asked, friends who helped ("ua" of the user), friends asking ("ur").
            _commands["/u/s"] = r => ask(data(r, "unlockAsked"), data(r, "ua"), r["i"], id => id);
            _commands["/u/t"] = r => remove(user(r.uid), "ua", r["i"]);
            _commands["/u/r"] = r => remove(user(r.uid), "ur", r["i"]);
            // Items ("a"): friends asked (c), friends who helped (b), friends asking (a), helps given (d).
            _commands["/i/s"] = askItem;
            _commands["/i/k"] = r => remove(data(r, "a"), "b", r["i"], "u");
            _commands["/i/r"] = answerItemAsk;
            _commands["/i/i"] = r => keep(r, "itemsShown", now().ToString());
            _commands["/f/r"] = invited;
            _commands["/m/r"] = r => remove(user(r.uid), "m", r["i"], "i");
        }

        /// <summary>The friends who play, by id: their progress, from the sign-in stand-in's data file.</summary>
        private JsonData friendsPlaying
        {
            get
            {
                if (_friendsPlaying == null)
                    _friendsPlaying = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "facebook.json")))["progress"];
                return _friendsPlaying;
            }
        }

        /// <summary>The progress of each asked friend (f, ids joined by commas) who plays, by id ("f").</summary>
        private JsonData friendsProgress(Request r)
        {
            var friends = obj();
            foreach (string id in (r["f"] ?? string.Empty).Split(','))
                if (friendsPlaying.ContainsKey(id))
                    friends[id] = friendsPlaying[id];
            var answer = obj();
            answer["f"] = friends;
            return response(answer);
        }

        /// <summary>Keeps the given values of the user (key, value, key, value...).</summary>
        private JsonData keep(Request r, params string[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
                user(r.uid)[pairs[i]] = pairs[i + 1];
            return response(status(1));
        }

        /// <summary>The user's list or block of that name, made on first use as the flash vars' own user data has it, else empty.</summary>
        private JsonData data(Request r, string name)
        {
            JsonData user = this.user(r.uid);
            if (!user.ContainsKey(name))
            {
                JsonData auth = JsonMapper.ToObject(_flashVarsTemplate)["auth"];
                user[name] = auth.ContainsKey(name) ? auth[name] : array();
            }
            return user[name];
        }

        /// <summary>
        /// Asks the friends (ids joined by commas): each is kept as asked, and each who plays helps
        /// at once, as that friend's entry among the helpers.
        /// </summary>
        private JsonData ask(JsonData asked, JsonData helped, string ids, Func<string, JsonData> help)
        {
            foreach (string id in (ids ?? string.Empty).Split(',').Where(i => i.Length > 0))
            {
                asked.Add(id);
                if (friendsPlaying.ContainsKey(id))
                    helped.Add(help(id));
            }
            return response(status(1));
        }

        /// <summary>
        /// Takes the first entry of the friend (an id, or an object whose field holds it) off the
        /// list parent[key]; status 1 when it was there.
        /// </summary>
        private JsonData remove(JsonData parent, string key, string id, string field = null)
        {
            var left = array();
            bool found = false;
            if (parent.ContainsKey(key))
                foreach (JsonData entry in parent[key])
                {
                    if (!found && (field == null ? entry.ToString() : entry.ContainsKey(field) ? entry[field].ToString() : null) == id)
                        found = true;
                    else
                        left.Add(entry);
                }
            parent[key] = left;
            return response(status(found ? 1 : 0));
        }

        /// <summary>
        /// The item ask: the friends asked (f) for item i. The user's asks are counted (ai) up to
        /// the most asks the user has (mai, as the flash vars' own user data has it); the answer
        /// says both, and status 0 once none is left.
        /// </summary>
        private JsonData askItem(Request r)
        {
            JsonData items = data(r, "a");
            bool can = (int)items["ai"] < (int)items["mai"];
            if (can)
            {
                items["ai"] = (int)items["ai"] + 1;
                ask(items["c"], items["b"], r["f"], id =>
                {
                    var help = obj();
                    help["u"] = id;
                    help["i"] = r["i"];
                    return help;
                });
            }
            var answer = status(can ? 1 : 0);
            answer["mai"] = items["mai"];
            answer["ai"] = items["ai"];
            return response(answer);
        }

        /// <summary>An answer to a friend's item ask (a 1: the item given, counted in d).</summary>
        private JsonData answerItemAsk(Request r)
        {
            JsonData items = data(r, "a");
            if (r["a"] == "1")
                items["d"] = (int)items["d"] + 1;
            return remove(items, "a", r["i"], "u");
        }

        /// <summary>Gifts sent (g: [{i: friend, t: type}]); each friend who plays sends one of the same type back (k its key).</summary>
        private JsonData sendGifts(Request r)
        {
            foreach (JsonData gift in JsonMapper.ToObject(r["g"] ?? "[]"))
            {
                data(r, "sentGifts").Add(gift);
                if (!friendsPlaying.ContainsKey(gift["i"].ToString()))
                    continue;
                var back = obj();
                back["i"] = gift["i"].ToString();
                back["t"] = gift["t"];
                back["k"] = Guid.NewGuid().ToString("N");
                data(r, "g").Add(back);
            }
            return response(status(1));
        }

        /// <summary>A gift taken (k its key); s true: one of its kind goes back to its sender.</summary>
        private JsonData takeGift(Request r)
        {
            JsonData gift = data(r, "g").Cast<JsonData>().FirstOrDefault(g => g["k"].ToString() == r["k"]);
            if (gift != null && r["s"] == "True")
            {
                var back = obj();
                back["i"] = gift["i"];
                back["t"] = gift["t"];
                data(r, "sentGifts").Add(back);
            }
            return remove(user(r.uid), "g", r["k"], "k");
        }

        /// <summary>An invite sent (d: {to: [ids], request: id}): the invited are kept.</summary>
        private JsonData invited(Request r)
        {
            foreach (JsonData id in JsonMapper.ToObject(r["d"])["to"])
                data(r, "invited").Add(id.ToString());
            return response(status(1));
        }

        /// <summary>
        /// The user's social data in the flash vars' user data: the friends' helps and asks, the
        /// gifts and messages as this server keeps them, and the birthday's greeting ("x") on the
        /// user's birthday, once a year.
        /// </summary>
        partial void addSocialData(Request r, JsonData auth)
        {
            foreach (string key in new[] { "ap", "a", "g", "ur", "m" })
                auth[key] = data(r, key);
            auth["u"]["ua"] = data(r, "ua");
            // The client sends the birthday as DD.MM.YYYY.
            JsonData user = this.user(r.uid);
            string[] birthday = user.ContainsKey("y") ? ((string)user["y"]).Split('.') : new string[0];
            bool greet = birthday.Length > 1 && birthday[0] == DateTime.Now.ToString("dd") && birthday[1] == DateTime.Now.ToString("MM")
                && (!user.ContainsKey("greeted") || (int)user["greeted"] != DateTime.Now.Year);
            if (greet)
                user["greeted"] = DateTime.Now.Year;
            auth["u"]["x"] = greet ? 1 : 0;
        }
    }
}
