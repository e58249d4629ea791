/*
 * Answers game network requests locally from the data in LocalDataManager. init must run first: it
 * publishes the instance, binds and resolves the progress and user services and the XML wrappers,
 * and subscribes to progress sync. call takes the route from the request URL, once the base URL is
 * stripped, and hands the request and the completion callback to a per-route executer. The
 * authorization route instead builds its answer here and caches the user, progress, items, tasks,
 * actions, offers and vq sections for the other Server classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Net;
using Engine.Time;
using externalLib;
using LitJson;
using Social;
using utils;
using Xmls;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Server
{
    public class LocalServer : ILocalServer
    {

        /// <summary>
        /// Assigned in init; SBaseTask reads properties and tasks through it, so it is null until
        /// init has run.
        /// </summary>
        public static LocalServer instance;
        private DiContainer _container;

        private ISProgress _progress;
        private ISUser _user;
        /// <summary>
        /// These fields are filled by Zenject injection, not by init; unixTime and the
        /// authorization route depend on them.
        /// </summary>
        [Inject] readonly ITime _time;
        [Inject] readonly ISocialManager _socManager;
        private ISItem _item;
        private JsonData _items;
        private ISTask _task;

        /// <summary>
        /// Each of these stays null until the "/a/i" route runs, and stays null if its key is
        /// missing from the response.
        /// </summary>
        private JsonData _tasks;
        private JsonData _activeActions;
        private JsonData _offers;
        private JsonData _vq;

        private GameXmlWrapper _gameXML;
        private OffersXmlWrapper _offersXML;
        private ActionsXmlWrapper _actionsXML;
        private TournamentXmlWrapper _tourXML;

        /// <summary>
        /// Holds working data keyed by short field names; SBaseTask keeps the task list under "t".
        /// init replaces the dictionary, and progress updates pass it to PropModifyHelper.
        /// </summary>
        public Dictionary<string, object> properties { get; set; }
        public ISProgress progress { get { return _progress; } }
        public ISUser user { get { return _user; } }
        public JsonData items { get { return _items; } }
        public JsonData tasks { get { return _tasks; } }
        public JsonData activeActions { get { return _activeActions; } }
        public JsonData offers { get { return _offers; } }
        public JsonData vq { get { return _vq; } }
        public GameXmlWrapper gameXML { get { return _gameXML; } }
        public OffersXmlWrapper offersXML { get { return _offersXML; } }
        public ActionsXmlWrapper actionsXML { get { return _actionsXML; } }
        public TournamentXmlWrapper tourXML { get { return _tourXML; } }
        public int unixTime { get { return _time.unixTimeStamp(); } }


        /// <summary>
        /// Both bindings must come before the ISProgress and ISUser resolves below. Each init call
        /// adds one more onProgressUpdate handler.
        /// </summary>
        public void init(DiContainer container)
        {
            instance = this;
            properties = new Dictionary<string, object>();
            SyncProgressManager.onProgressUpdate += onProgressUpdate;

            _container = container;
            _container.Bind<ISProgress>().To<SProgress>().AsSingle();
            _container.Bind<ISUser>().To<SUser>().AsSingle();

            _gameXML = _container.Resolve<GameXmlWrapper>();
            _offersXML = _container.Resolve<OffersXmlWrapper>();
            _actionsXML = _container.Resolve<ActionsXmlWrapper>();
            _tourXML = _container.Resolve<TournamentXmlWrapper>();

            _progress = _container.Resolve<ISProgress>();
            _user = _container.Resolve<ISUser>();
        }

        private void onProgressUpdate(bool needViewUpdate)
        {
            // The properties are handed to PropModifyHelper only when the sync asks for a view
            // update.
            if (!needViewUpdate)
                return;

            PropModifyHelper.modify(properties);
        }

        public void call(URLRequest request, Action<object,URLRequest> completeHandler)
        {
            // Passing isOrigin true keeps the slashes, so a URL ending in "/l/s" matches "/l/s".
            // An unlisted route matches no case, and completeHandler is never called.
            switch (LocalDataManager.getRequestPrefix(request.url, true)) {
                case "/a/i":
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.AUTORIZE);
                    var aiRaw = LocalDataManager.getAIResponce(request);
                    var responce = Json.ToObject(aiRaw);
                        // getData rewrites g and m to plain ints inside this parsed tree, so the
                        // JSON passed to completeHandler carries numbers even when the prefs hold
                        // them encrypted; the prefs themselves are not rewritten here.
                        _user.userObject = getData(responce, "u");
                        _progress.progressObject = getData(responce, "p");
                        _items = getData(responce, "i");
                        _tasks = getData(responce, "t");
                        _activeActions = getData(responce, "aa");
                        _offers = getData(responce, "of");
                        _vq = getData(responce, "vq");

                    // The daily bonus field is only filled when the social network reports no
                    // login.
                    if(!_socManager.socialNetwork.isLoggedIn())
                        updateDailyBonus(responce);

                    updateFirstOffer(responce);

                    // The re-serialized JSON includes the da and fe edits and the decoded g and m
                    // values.
                    aiRaw = Json.ToJson(responce);
                    completeHandler(aiRaw, request);

                    // The balance is logged after completeHandler has returned.
                    LocalDataManager.logResource(logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);

                    break;
                case "/l/s":
                    // The start routes log the balance and the level start before the executer
                    // runs; the completion routes log the level end after it runs.
                    LocalDataManager.logResource(logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_START);
                    LevelStartExecuter.execute(request,completeHandler);
                    break;
                case "/l/c":
                    LevelCompleteExecuter.execute(request,completeHandler);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_END);
                    break;
                case "/bl/s":
                    LocalDataManager.logResource(logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_START);
                    BonusLevelStartExecuter.execute(request, completeHandler);
                    break;
                case "/bl/c":
                    BonusLevelCompleteExecuter.execute(request, completeHandler);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_END);
                    break;
                case "/i/b":
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.ITEMS_BUY);
                    ItemsBuyExecuter.execute(request,completeHandler);
                    break;
                case "/i/u":
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.ITEMS_USE);
                    ItemsUseExecuter.execute(request, completeHandler);
                    break;
                case "/l/b":
                    PostOpenExecuter.execute(request, completeHandler);
                    break;
                case "/r/g":
                    TaskRewardGiveExecuter.execute(request, completeHandler);
                    break;
                case "/r/c":
                    GetChestRewardExecuter.execute(request, completeHandler);
                    break;
                case "/r/h":
                    GetChiefRewardExecuter.execute(request, completeHandler);
                    break;
                case "/o/b":
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.BUY_SECOND_OFFER);
                    BuyOfferExecuter.execute(request,completeHandler);
                    break;
                case "/o/a":
                    GetActiveOffersExecuter.execute(request, completeHandler);
                    break;
                case "/o/i":
                    OfferInitExecuter.execute(request, completeHandler);
                    break;
                case "/p/e":
                    UpdateProductsTimerExecuter.execute(request, completeHandler);
                    break;
                case "/i/o":
                    SaveFakeOpeningExecuter.execute(request, completeHandler);
                    break;
                case "/p/t":
                    TutorialUpdateExecuter.execute(request, completeHandler);
                    break;
                case "/v/p":
                    ViralQuestControllerExecuter.execute(request, completeHandler);
                    break;
            }
        }

        /// <summary>
        /// Takes a snapshot of the live user with the same short keys as the user JSON: g, m, k, e
        /// and et.
        /// </summary>
        private object logUserBalance()
        {
            return new Dictionary<string, object>()
            {
                {"g", app.Game.instance.user.gold},
                {"m", app.Game.instance.user.money},
                {"k", app.Game.instance.user.starKeys},
                {"e", app.Game.instance.user.energy},
                { "et", app.Game.instance.user.energyTime}
            };
        }

        /// <summary>
        /// Sets response.da to {"d": the day the offline bonus pays} when no daily reward has been
        /// received yet, else to false.
        /// </summary>
        private void updateDailyBonus(JsonData aiData)
        {
            var dbc = new JsonData();
            var ploc = new SDailyLocation();
            // checkBonus runs before both the receive count and the offline day are read.
            ploc.checkBonus();
            if (user.getDailyReceive() == 0) {
                dbc.SetJsonType(JsonType.Object);
                dbc["d"] = ploc.getOfflineDay();
            } else {
                dbc.SetJsonType(JsonType.Boolean);
                dbc = false;
            }
            aiData["response"]["da"] = dbc;
        }

        /// <summary>
        /// The parameter is reassigned only locally. The write goes into the caller's tree, so the
        /// "/a/i" route sees fe set before it re-serializes.
        /// </summary>
        private void updateFirstOffer(JsonData response)
        {
            var sLogic = new SNewFirstOfferLogic();
            var needToShowFirstOffer = sLogic.needToShowFirstOffer();
            response = response["response"];
            if (response.hasOwnProperty("fe")) {
                response["fe"] = needToShowFirstOffer;
            } else {
                var jsonDataObject = new JsonData(needToShowFirstOffer);
                response["fe"] = jsonDataObject;
            }
        }

        /// <summary>
        /// For "u", every '-' is removed from g and m. Text left with only digits is parsed
        /// directly, for example "2200" becomes 2200; any other text is decrypted with
        /// SecureData.DecryptRijndael and then parsed. The returned object is the same node as in
        /// the response, so these writes change the tree.
        /// </summary>
        private JsonData getData(JsonData response, string key)
        {
            switch (key)
            {
                case "u":
                    JsonData data = response["response"][key];
                    var encryptedCoinsStr = data["g"].ToString().Replace("-", string.Empty);
                    var encryptedDiamondsStr = data["m"].ToString().Replace("-", string.Empty);

                    data["g"] = encryptedCoinsStr.All(char.IsDigit) ? int.Parse(encryptedCoinsStr): int.Parse(Security.SecureData.DecryptRijndael(encryptedCoinsStr));
                    data["m"] = encryptedDiamondsStr.All(char.IsDigit) ? int.Parse(encryptedDiamondsStr) : int.Parse(Security.SecureData.DecryptRijndael(encryptedDiamondsStr));

                    return data;
                default:
                    var fieldData = response["response"];

                    if (fieldData.hasOwnProperty(key))
                    {
                        return fieldData[key];
                    }
                    
                    // A missing key logs a warning and yields null, which leaves the matching
                    // cached field null.
                    Debug.LogWarning("LOCAL SERVER :: not found key " + key);                    
                    return null;
            }
        }
    }
}
