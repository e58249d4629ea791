// Part of the game server's stand-in (see StandInServer.cs): the bonus commands and the bonus part of
// a signed-in user's login data (the flash vars' auth block). The signed-in daily bonus row (/d/r,
// "da"), the N-pay offer (/b/g /b/c, "bp"), the lottery (/l/a /l/g, "l"), the viral quest's wall post
// and reward (/v/p /v/c), the shop sale (/s/g /s/b), the tournament (/t/a /t/r) and, once, an ended
// tournament's results ("to", "uto") with its end notice ("m"). Its own config is read from the data
// files the game ships: xml/game (the daily row, the devices on sale), xml/specialOffers (the
// lottery's factors), xml/tournament (the running tournament and the rewards of its places).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LitJson;
using UnityEngine;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        private const int DAY = 86400;
        /// <summary>The error of a command that the user's state does not allow (nothing due, already taken).</summary>
        private const int REFUSED = 403;
        private const int LOTTERY_FISH = 5, LOTTERY_FROM_LEVEL = 2, LOTTERY_TO_LEVEL = 7, LOTTERY_DAYS = 7;
        private const int NPAY_PAYMENTS = 3, NPAY_FACTOR = 2;
        private const int VIRAL_MONEY = 10;
        private const int SALE_STOCK = 20;
        private const double SALE_PRICE = 0.7;
        /// <summary>The notify message's action of a tournament's end (MMessage.ACTION_TOURNAMENT_END).</summary>
        private const int TOURNAMENT_END = 6;

        private readonly System.Random _random = new System.Random();

        partial void addBonusCommands()
        {
            _commands["/d/r"] = takeDailyBonus;
            _commands["/b/g"] = r =>
            {
                var answer = obj();
                answer["bp"] = nPayOffer(user(r.uid));
                return response(answer);
            };
            _commands["/b/c"] = countNPayment;
            _commands["/l/a"] = exchangeFish;
            _commands["/l/g"] = useTicket;
            _commands["/v/p"] = r =>
            {
                // Post 1 is the quest's wall post.
                member(user(r.uid), "viral")["w"] = r["i"] == "1";
                return response(status(1));
            };
            _commands["/v/c"] = viralReward;
            _commands["/s/g"] = shopSales;
            _commands["/s/b"] = buySale;
            _commands["/t/a"] = tournamentList;
            _commands["/t/r"] = tournamentReward;
            Func<Request, JsonData> flashVars = _commands["/mo/p"];
            _commands["/mo/p"] = r => withBonusData(r, flashVars(r));
        }

        /// <summary>The server's config files, read once.</summary>
        private static readonly Dictionary<string, XmlDocument> _xml = new Dictionary<string, XmlDocument>();

        private static XmlDocument xml(string path)
        {
            XmlDocument doc;
            if (!_xml.TryGetValue(path, out doc))
            {
                doc = new XmlDocument();
                doc.LoadXml(Resources.Load<TextAsset>(path).text);
                _xml[path] = doc;
            }
            return doc;
        }

        /// <summary>The progress the user last synchronised, or null.</summary>
        private static JsonData progress(JsonData user)
        {
            return user.ContainsKey("progress") ? JsonMapper.ToObject((string)user["progress"]) : null;
        }

        private static JsonData value(JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key) ? data[key] : null;
        }

        /// <summary>
        /// The login data's bonus part. The auth block (the progress the user last synchronised, which
        /// the client merges into its saved login answer, dropping what it does not hold of the
        /// lottery and the N-pay offer) gets the signed-in daily row, the lottery round, the N-pay
        /// offer and the ended tournament's results. A user without synchronised progress gets the
        /// daily row with the next sync's user data.
        /// </summary>
        private JsonData withBonusData(Request r, JsonData answer)
        {
            JsonData user = this.user(r.uid), vars = answer["response"];
            if (!vars.ContainsKey("auth"))
            {
                member(user, "pending")["da"] = dailyData(user);
                return answer;
            }
            JsonData auth = vars["auth"];
            auth["da"] = dailyData(user);
            auth["l"] = lottery(user);
            auth["bp"] = nPayOffer(user);
            tournamentResults(r.uid, auth);
            return answer;
        }

        // daily bonus ---------------------------------------------------------------------

        /// <summary>
        /// The day of the signed-in row that is due: the next after yesterday's (after the row's last
        /// day, 1), 1 at the start or after a missed day; 0 while today's is taken.
        /// </summary>
        private static int dailyDue(JsonData user)
        {
            JsonData daily = member(user, "daily");
            if (!daily.ContainsKey("at"))
                return 1;
            int days = (now() - (int)daily["at"]) / DAY;
            if (days == 0)
                return 0;
            int rowDays = xml("xml/game").SelectNodes("/game/daily/group[1]/day").Count;
            return days == 1 ? (int)daily["day"] % rowDays + 1 : 1;
        }

        /// <summary>"da": the due day, false while today's is taken.</summary>
        private static JsonData dailyData(JsonData user)
        {
            int day = dailyDue(user);
            if (day == 0)
                return new JsonData(false);
            var da = obj();
            da["d"] = day;
            return da;
        }

        private JsonData takeDailyBonus(Request r)
        {
            JsonData user = this.user(r.uid);
            int day = dailyDue(user);
            if (day == 0)
                return error(REFUSED);
            JsonData daily = member(user, "daily");
            daily["day"] = day;
            daily["at"] = now();
            var taken = obj();
            taken["d"] = day;
            return response(taken);
        }

        // N-pay offer ---------------------------------------------------------------------

        /// <summary>
        /// "bp": every NPAY_PAYMENTS-th payment of the user pays NPAY_FACTOR times; its payments so
        /// far, and the last winner of any user.
        /// </summary>
        private JsonData nPayOffer(JsonData user)
        {
            var offer = obj();
            offer["c"] = obj();
            offer["c"]["n"] = NPAY_PAYMENTS;
            offer["c"]["c"] = value(member(user, "npay"), "c") ?? 0;
            if (_state.ContainsKey("npayWinner"))
                offer["b"] = _state["npayWinner"];
            return offer;
        }

        /// <summary>A payment: "bw" with the factor when it is the winning one, else the offer goes on ("ia").</summary>
        private JsonData countNPayment(Request r)
        {
            JsonData user = this.user(r.uid), npay = member(user, "npay");
            int count = (int)(value(npay, "c") ?? 0) + 1;
            var answer = obj();
            if (count < NPAY_PAYMENTS)
            {
                npay["c"] = count;
                answer["ia"] = true;
                return response(answer);
            }
            npay["c"] = 0;
            answer["bw"] = obj();
            answer["bw"]["c"] = NPAY_FACTOR;
            JsonData u = value(progress(user), "u");
            var winner = obj();
            winner["i"] = value(u, "ni") ?? "";
            winner["n"] = value(u, "nn") ?? "";
            _state["npayWinner"] = winner;
            return response(answer);
        }

        // lottery -------------------------------------------------------------------------

        /// <summary>
        /// "l": the user's lottery round, LOTTERY_DAYS long (the next starts when it ran out unused),
        /// status 2 while its ticket is held; its fish as the user's synchronised progress counts them.
        /// </summary>
        private static JsonData lottery(JsonData user)
        {
            JsonData round = member(user, "lottery");
            if (!round.ContainsKey("end") || ((int)round["end"] <= now() && (int)round["s"] == 0))
                nextRound(round);
            var l = obj();
            l["i"] = round["i"];
            l["s"] = round["s"];
            l["at"] = Math.Max(0, (int)round["end"] - now());
            l["ls"] = LOTTERY_FROM_LEVEL;
            l["le"] = LOTTERY_TO_LEVEL;
            l["ne"] = LOTTERY_FISH;
            JsonData fish = value(value(value(progress(user), "common"), "l"), "c");
            l["c"] = (int)round["s"] == 2 ? LOTTERY_FISH : fish == null ? 0 : (int)fish;
            return l;
        }

        private static void nextRound(JsonData round)
        {
            round["i"] = (int)(value(round, "i") ?? 0) + 1;
            round["s"] = 0;
            round["end"] = now() + LOTTERY_DAYS * DAY;
        }

        /// <summary>The fish are exchanged for the round's ticket; refused while a ticket is held.</summary>
        private JsonData exchangeFish(Request r)
        {
            JsonData round = member(user(r.uid), "lottery");
            if (!round.ContainsKey("i"))
                nextRound(round);
            else if ((int)round["s"] == 2)
                return error(REFUSED);
            round["s"] = 2;
            return response(status(1));
        }

        /// <summary>
        /// The ticket is used: "bk" with the bank factor won (one of the lottery's factors, by chance)
        /// and its seconds; the next round starts. Refused without a ticket.
        /// </summary>
        private JsonData useTicket(Request r)
        {
            JsonData round = member(user(r.uid), "lottery");
            if ((int)(value(round, "s") ?? 0) != 2)
                return error(REFUSED);
            nextRound(round);
            XmlNodeList factors = xml("xml/specialOffers").SelectNodes("//lottery/cohorts/cohort[1]/rewards/reward");
            var answer = obj();
            answer["bk"] = obj();
            answer["bk"]["c"] = double.Parse(factors[_random.Next(factors.Count)].Attributes["coefficient"].Value, System.Globalization.CultureInfo.InvariantCulture);
            answer["bk"]["at"] = DAY;
            return response(answer);
        }

        // viral quest ---------------------------------------------------------------------

        /// <summary>The quest's reward, once, when the user's synchronised quest is complete (status 1).</summary>
        private JsonData viralReward(Request r)
        {
            JsonData user = this.user(r.uid), viral = member(user, "viral");
            JsonData quest = value(value(progress(user), "u"), "vq");
            JsonData status = value(quest, "s");
            if (viral.ContainsKey("paid") || status == null || (int)status != 1)
                return error(REFUSED);
            viral["paid"] = now();
            var answer = obj();
            answer["r"] = obj();
            answer["r"]["money"] = VIRAL_MONEY;
            return response(answer);
        }

        // shop sale -----------------------------------------------------------------------

        /// <summary>"ss": the sale of each kitchen (map id).</summary>
        private JsonData shopSales(Request r)
        {
            JsonData bought = member(user(r.uid), "sales");
            var sales = obj();
            foreach (XmlElement map in xml("xml/game").SelectNodes("/game/maps/map"))
                sales[map.GetAttribute("id")] = sale(map.GetAttribute("id"), bought);
            var answer = obj();
            answer["ss"] = sales;
            return response(answer);
        }

        /// <summary>
        /// A kitchen's sale: one of the devices xml/game prices in money, at SALE_PRICE of its price,
        /// SALE_STOCK of them for all users; "b" once the user bought it, "a" how many are left.
        /// </summary>
        private JsonData sale(string mapId, JsonData bought)
        {
            XmlNodeList devices = xml("xml/game").SelectNodes("/game/items/item[@money and @isTechnic]");
            var device = (XmlElement)devices[int.Parse(mapId) % devices.Count];
            int price = int.Parse(device.GetAttribute("money"));
            var sale = obj();
            sale["i"] = int.Parse(device.GetAttribute("id"));
            sale["op"] = price;
            sale["p"] = (int)Math.Ceiling(price * SALE_PRICE);
            sale["a"] = value(member(_state, "saleStock"), mapId) ?? SALE_STOCK;
            sale["b"] = bought.ContainsKey(mapId);
            return sale;
        }

        /// <summary>"status": true when the user had not bought the kitchen's sale and some is left.</summary>
        private JsonData buySale(Request r)
        {
            JsonData bought = member(user(r.uid), "sales");
            JsonData sale = this.sale(r["i"], bought);
            bool sold = !(bool)sale["b"] && (int)sale["a"] > 0;
            if (sold)
            {
                bought[r["i"]] = now();
                member(_state, "saleStock")[r["i"]] = (int)sale["a"] - 1;
            }
            var answer = obj();
            answer["status"] = sold;
            return response(answer);
        }

        // tournament ----------------------------------------------------------------------

        private static XmlElement tournament()
        {
            return xml("xml/tournament").DocumentElement;
        }

        /// <summary>The rewards of the tournament's places, first place first; a place is its reward's range id.</summary>
        private static int[] tournamentRewards()
        {
            return tournament().SelectNodes("reward").Cast<XmlElement>().OrderBy(x => int.Parse(x.GetAttribute("place")))
                .Select(x => int.Parse(x.GetAttribute("value"))).ToArray();
        }

        /// <summary>
        /// The running tournament's players, which the asking user enters ("to", empty when none
        /// runs); their ended tournament is kept until its results went out, and its unclaimed
        /// reward until it is claimed.
        /// </summary>
        private JsonData tournamentList(Request r)
        {
            XmlElement running = tournament();
            int start = int.Parse(running.GetAttribute("start_time")), end = int.Parse(running.GetAttribute("end_time"));
            var answer = obj();
            answer["to"] = array();
            if (now() < start || now() > end)
                return response(answer);
            JsonData user = this.user(r.uid), entered = value(user, "tournament");
            if (entered == null || entered.ContainsKey("reported"))
            {
                JsonData reward = value(entered, "reward");
                entered = user["tournament"] = obj();
                entered["i"] = start;
                entered["end"] = end;
                if (reward != null)
                    entered["reward"] = reward;
            }
            if ((int)entered["i"] == start)
                answer["to"] = players(start);
            return response(answer);
        }

        /// <summary>A tournament's players, best first, placed by the tournament points of their synchronised progress.</summary>
        private JsonData players(int tournament)
        {
            var list = new List<JsonData>();
            JsonData users = member(_state, "users");
            foreach (string uid in users.Keys)
            {
                JsonData entered = value(users[uid], "tournament");
                if (entered == null || (int)entered["i"] != tournament)
                    continue;
                JsonData u = value(progress(users[uid]), "u");
                var player = obj();
                player["u"] = uid;
                player["n"] = value(u, "nn") ?? "";
                player["i"] = value(u, "ni") ?? "";
                player["s"] = value(u, "tr") ?? 0;
                list.Add(player);
            }
            var players = array();
            foreach (JsonData player in list.OrderByDescending(p => (int)p["s"]))
            {
                player["p"] = players.Count + 1;
                players.Add(player);
            }
            return players;
        }

        /// <summary>
        /// "to" and "uto" (none: an empty list, null): once a tournament the user scored in has ended,
        /// its players and the user's place, with the end notice, which holds the range id of the
        /// place's reward ("d.t.i") when it has one.
        /// </summary>
        private void tournamentResults(string uid, JsonData auth)
        {
            auth["to"] = array();
            auth["uto"] = null;
            JsonData entered = value(user(uid), "tournament");
            if (entered == null || entered.ContainsKey("reported") || (int)entered["end"] >= now())
                return;
            entered["reported"] = now();
            JsonData players = this.players((int)entered["i"]);
            JsonData me = players.Cast<JsonData>().Single(p => (string)p["u"] == uid);
            if ((int)me["s"] == 0)
                return;
            auth["to"] = players;
            auth["uto"] = obj();
            auth["uto"]["p"] = me["p"];
            var notice = obj();
            notice["i"] = "t" + entered["i"];
            notice["o"] = TOURNAMENT_END;
            notice["d"] = obj();
            notice["d"]["t"] = obj();
            notice["d"]["t"]["p"] = me["p"];
            if ((int)me["p"] <= tournamentRewards().Length)
                notice["d"]["t"]["i"] = entered["reward"] = me["p"];
            if (!auth.ContainsKey("m"))
                auth["m"] = array();
            auth["m"].Add(notice);
        }

        /// <summary>"r": the gold of the ended tournament's reward whose range id the request names, once.</summary>
        private JsonData tournamentReward(Request r)
        {
            JsonData entered = value(user(r.uid), "tournament");
            JsonData range = value(entered, "reward");
            if (range == null || range.ToString() != r["i"])
                return error(REFUSED);
            entered.Remove("reward");
            var answer = obj();
            answer["r"] = obj();
            answer["r"]["gold"] = tournamentRewards()[(int)range - 1];
            return response(answer);
        }
    }
}
