// Part of the game server's stand-in (see StandInServer.cs): the connection check, the data update,
// server time, flash vars, progress sync, logs, installs, testers and purchase validation.
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        private const string INSTALLS = "/installs";
        private const int LOGS_PERIOD = 24 * 3600;

        /// <summary>Requests are signed with this key after the data update hands it over.</summary>
        private readonly string _signatureKey = Guid.NewGuid().ToString("N");

        /// <summary>The flash vars the server hands out, the game's own defaults for what it does not decide.</summary>
        private string _flashVarsTemplate;

        private void loadTemplates()
        {
            if (_flashVarsTemplate == null)
                _flashVarsTemplate = Resources.Load<TextAsset>("Config/flashvars/flashvars").text;
        }

        private void addMainCommands()
        {
            _commands[""] = r => status(1);
            _commands["/mo/v"] = filesVersions;
            _commands["/mo/t"] = r =>
            {
                var time = obj();
                time["HTTP_SERVER_UNIXTIME"] = now();
                return response(time);
            };
            _commands["/mo/p"] = flashVars;
            _commands["/mo/s"] = syncProgress;
            _commands["/mo/lo"] = receiveLogs;
            _commands["/mo/l"] = receiveLogs;
            _commands["/mo/r"] = r =>
            {
                // Nothing has been granted to the device: the client asks again later.
                var answer = status(1);
                answer["e"] = 2;
                answer["t"] = now() + LOGS_PERIOD;
                return response(answer);
            };
            _commands["/mo/di"] = r =>
            {
                member(_state, "testers")[r["test_device_id"]] = now();
                return response(status(1));
            };
            _commands[INSTALLS] = r =>
            {
                member(_state, "installs")[r["s"]] = JsonMapper.ToObject(r["data"]);
                return status(1);
            };
            _commands["/mo/vp"] = validatePurchase;
        }

        private static JsonData status(int value)
        {
            var answer = obj();
            answer["status"] = value;
            return answer;
        }

        /// <summary>No newer data files; the settings the client takes after a successful update.</summary>
        private JsonData filesVersions(Request r)
        {
            var settings = obj();
            settings["files"] = obj();
            settings["logsUrl"] = url + "/mo/lo";
            settings["installsUrl"] = url + INSTALLS;
            var testers = array();
            foreach (string id in member(_state, "testers").Keys)
                testers.Add(id);
            settings["testerAccounts"] = testers;
            settings["activeClientVersion"] = r["v"];
            settings["signatureKey"] = _signatureKey;
            return settings;
        }

        /// <summary>
        /// The user's flash vars: a new session, the user's auth key, this server's URLs and time.
        /// The progress the user last synchronised comes back as the "auth" block.
        /// </summary>
        private JsonData flashVars(Request r)
        {
            JsonData vars = JsonMapper.ToObject(_flashVarsTemplate);
            JsonData user = this.user(r.uid);
            bool first = !user.ContainsKey("authKey");
            if (first)
                user["authKey"] = Guid.NewGuid().ToString("N");
            user["session"] = Guid.NewGuid().ToString("N");
            JsonData init = vars["init"];
            init["USER_ID"] = r.uid;
            init["SOCIAL_USER_ID"] = r.uid;
            init["AUTH_KEY"] = user["authKey"];
            init["SESSION"] = user["session"];
            init["REQUEST_URL"] = url;
            init["STAT_URL"] = url + "/stat/";
            init["URL_FOR_LOGGING"] = url + "/mo/lo";
            init["ACTIVE_CLIENT_VERSION"] = r["v"];
            init["HTTP_SERVER_UNIXTIME"] = now();
            init["CURRENT_TIMESTAMP"] = now();
            init["SECONDS_TO_MARGE_PROGRESS"] = "30";
            init["MERGE_AFTER_LVL_END"] = "1";
            vars.Remove("auth");
            if (user.ContainsKey("progress"))
            {
                JsonData auth = JsonMapper.ToObject((string)user["progress"]);
                auth["c"] = int.Parse((string)user["level"]);
                // In the login answer's shape, as the client merges it: some parts nest a level deeper in the progress.
                auth["g"] = auth["g"]["g"];
                auth["ct"] = auth["t"]["c"];
                auth["t"] = auth["t"]["t"];
                auth["oi"] = auth["i"]["e"];
                auth["i"] = auth["i"]["i"];
                auth["ur"] = auth["ur"]["u"];
                auth["pr"] = auth["pr"]["u"];
                // The first sign-in's reward ("dl"), paid by the client on the user's first flash vars only.
                auth["dl"] = obj();
                auth["dl"]["s"] = first;
                addSocialData(r, auth);
                vars["auth"] = auth;
            }
            return response(vars);
        }

        partial void addSocialData(Request r, JsonData auth);

        /// <summary>Keeps the user's progress; answers with what changed on the server since ("ud").</summary>
        private JsonData syncProgress(Request r)
        {
            JsonData user = this.user(r.uid);
            user["progress"] = r["d"];
            user["level"] = r["l"];
            var answer = obj();
            if (user.ContainsKey("pending"))
            {
                answer["ud"] = user["pending"];
                user.Remove("pending");
            }
            return response(answer);
        }

        /// <summary>Keeps the names and sizes of the uploaded log files; the next upload is due a day later.</summary>
        private JsonData receiveLogs(Request r)
        {
            JsonData logs = member(_state, "logs");
            foreach (var file in r.args.Where(a => a.Key != "v" && a.Value.Contains(':')))
                logs[file.Key] = file.Value.Substring(0, file.Value.IndexOf(':'));
            var answer = obj();
            answer["t"] = now() + LOGS_PERIOD;
            return response(answer);
        }

        /// <summary>
        /// t 0: the ping. t 1, 2: a purchase is valid (1) when the billing stand-in issued its
        /// receipt as paid, already processed (2) when validated before, else invalid (0).
        /// </summary>
        private JsonData validatePurchase(Request r)
        {
            if (r["t"] == "0")
                return response(status(1));
            JsonData done = member(_state, "purchases");
            string payload = r["d"];
            if (done.ContainsKey(payload))
                return response(status(2));
            if (!StandInStore.issuedPaid(payload))
                return response(status(0));
            done[payload] = r["w"];
            return response(status(1));
        }
    }
}
