/*
 * Runs the whole client session: the constructor resolves its services from the Zenject container
 * and hooks static social, sync-progress and HTTP events, and start() begins a connection watcher
 * and two endless coroutines. One coroutine updates timers every frame. The other, gameProcess,
 * boots the game: intro scene, data-file update, log upload, authorization. It then loops over a
 * first-in-first-out queue of command objects. Public entry points and each screen's coroutine add
 * commands such as a menu load, a level popup, a kitchen run, a shop or a result window, and the
 * loop dispatches each one by runtime type. The shared state is _user, set on authorization,
 * together with the flash variables, the online flag and the server-time baseline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using analytics;
using Engine;
using Engine.DataUpdater;
using Engine.Localization;
using Engine.Net;
using Engine.Time;
using externalLib;
using kitchenLib;
using Kitchen;
using LitJson;
using mapLib;
using Models;
using Net;
using notifications;
using Payments;
using PopupManagers;
using Purchases;
using Server;
using shop;
using Social;
using sound;
using tutorialLib;
using ui;
using UnityEngine;
using UnityEngine.Purchasing;
using utils;
using Xmls;
using Zenject;
using buy;
using LogSupport;
using itemsLib;
using advertising;

namespace app
{
    /// <summary>
    /// Publishes itself through the static instance field when constructed; nearly all work runs in
    /// coroutines started on _coroutineHost, and screens move forward by adding command objects
    /// that gameProcess consumes one at a time.
    /// </summary>
    public class Game : IGame, ITickable
    {
        /// <summary>
        /// These services are pulled from the container by hand in the constructor, not injected,
        /// so the order of the Resolve calls there is the order in which they are created.
        /// </summary>
        private readonly ISceneManager _sceneManager;
        private readonly ISyncProgressManager _syncProgressManager;

        /// <summary>
        /// Left writable because it is resolved in initConnectionChecker when start() runs, not in
        /// the constructor.
        /// </summary>
        private ICheckConnectionHelper _checkConnectionHelper;
        private readonly DiContainer _container;
        private readonly ICoroutineHost _coroutineHost;
        private readonly IUIManager _uiManager;
        private readonly ILog _log;
        private readonly IHTTPService _httpService;
        private readonly IServerFacade _serverFacade;
        private readonly FlashVars _flashVars;
        private readonly ITime _time;
        /// <summary>
        /// The XML wrappers are loaded in updateData after the data files are refreshed; until then
        /// the public properties below return wrappers whose content is not loaded.
        /// </summary>
        private readonly GameXmlWrapper _gameXML;
        private readonly OffersXmlWrapper _offersXML;
        private readonly ActionsXmlWrapper _actionsXML;
        private readonly TournamentXmlWrapper _tourXML;
        private readonly SpecialOffersWrapper _specialOffersXML;
        private readonly BannersXmlWrapper _bannersXML;
        private readonly AdvertismentXmlWrapper _advertismentXmlXml;
        private readonly PaymentsXmlWrapper _paymentsXML;
        private readonly LangsXmlWrapper _langsXML;
        private readonly ISocialManager _sManager;
        private readonly IShowPopupManager _popupManager;
        private readonly TSounds _tSounds;
        private readonly IUnlocksAll _unlocksAll;
        private readonly IPurchasesManager _purchasesManager;
        private readonly IPushNotificationManager _pushNotificationManager;
        private readonly TutorialManager _tutorialManager;
        private readonly Tutorial _tutorial;
        private readonly SoundController _soundController;
        private readonly AdsViewController _adsViewController;
        private readonly ILanguageSource _languageSource;

        /// <summary>
        /// Assigned at the top of the constructor, so a second Game object would replace the first
        /// as the static instance.
        /// </summary>
        public static Game instance;

        /// <summary>
        /// Filled by Zenject field injection; showStartWindowClosed refreshes it with the highest
        /// map from the navigator.
        /// </summary>
        [Inject]
        public CookBookDataModel CookBook;

        /// <summary>
        /// Set by the purchases manager's init callback; initProducts returns early while it is
        /// true, so a successful store setup is not repeated on every reconnect, while a failed one
        /// is retried.
        /// </summary>
        private bool _productsInitilized;

        /// <summary>
        /// Null until authorizationSucceeded runs, so ShowAdditionalFBPopups, startShop, initUser
        /// and byePost only work after the first authorization.
        /// </summary>
        private IMUser _user;

        private ILocalization _localization;

        /// <summary>
        /// Becomes true in gameProcess right after the first authorization; onLoginHandler ignores
        /// social logins that arrive before that point.
        /// </summary>
        private bool _isInitializationPassed;

        /// <summary>
        /// Holds the challenged friend's id between sendNotification and giveFriendHandler, which
        /// has no id argument of its own and reads this field instead.
        /// </summary>
        private string _friendID;

        /// <summary>
        /// Observers get a field name plus up to two values through WindowModelHelper.safeCall;
        /// keys raised here include flashVarsUpdated, friendsProgressUpdate, INGAME_START,
        /// INGAME_END and EXIT_TRAINING_MODE.
        /// </summary>
        public Action<string, object, object> OnChanged
        {
            set;
            get;
        }

        /// <summary>
        /// Key raised on OnChanged by initFriendsProgress after friendsMapProgress is rebuilt.
        /// </summary>
        public const string field_friendsProgressUpdate = "friendsProgressUpdate";

        /// <summary>
        /// Command that loads the menu scene; processStartLoadMenu replaces ap with the menu
        /// scene's load process.
        /// </summary>
        private class StartMenuData
        {
            public AsyncProcess ap;
            public Kitchen.IIntroModel model;
        }

        /// <summary>
        /// Command that plays a level; introModel is only filled when showStartWindowClosed starts
        /// a level while the intro window is still open.
        /// </summary>
        private class StartGameData
        {
            public Kitchen.IIntroModel introModel;
            public StartKitchenData startKitchenData;
        }
        /// <summary>
        /// Command that opens the shop; its kitchen data carries isShop and, optionally, the level
        /// after which the shop opens.
        /// </summary>
        private class StartShopData
        {
            public StartKitchenData startKitchenData;
        }

        /// <summary>
        /// Win command; it keeps the level's start data and result so the finish window can show
        /// them.
        /// </summary>
        private class ShowWinWnd
        {
            public StartGameData startGameData;
            public KitchenResult kitchenResult;
        }

        /// <summary>
        /// Lose command; processLose uses the start data's map and location to build the replay
        /// request.
        /// </summary>
        private class ShowLoseWnd
        {
            public StartGameData startGameData;
            public KitchenResult kitchenResult;
        }

        /// <summary>
        /// Carries no data; only its type makes gameProcess call processLottery.
        /// </summary>
        private class ShowLottertWnd
        {
        }

        /// <summary>
        /// Queued by processKitchen when a needed item cannot be bought; onOk is optional and runs
        /// on any close result.
        /// </summary>
        private class ShowMessageBox
        {
            public string title;
            public string message;
            public Action onOk;
        }

        /// <summary>
        /// Taken from the data updater, falling back to Application.version, and overwritten from
        /// flash vars on each refetch; checkForToUpdateClient and the multisession handler compare
        /// it with Application.version.
        /// </summary>
        private string _activeClientVersion;

        /// <summary>
        /// Game XML items of type prod keyed by their id attribute; null until gameProcess finishes
        /// booting.
        /// </summary>
        public Dictionary<string, XmlNode> products { get; private set; }

        /// <summary>
        /// Each property returns the wrapper object itself; its content is only valid after
        /// updateData has loaded it.
        /// </summary>
        public GameXmlWrapper gameXML
        {
            get { return _gameXML; }
        }

        public OffersXmlWrapper offersXML
        {
            get { return _offersXML; }
        }

        public ActionsXmlWrapper actionsXML
        {
            get { return _actionsXML; }
        }

        public TournamentXmlWrapper tourXML
        {
            get { return _tourXML; }
        }

        public SpecialOffersWrapper specialOffersXML
        {
            get { return _specialOffersXML; }
        }

        public BannersXmlWrapper bannersXML
        {
            get { return _bannersXML; }
        }

        public LangsXmlWrapper langsXML
        {
            get { return _langsXML; }
        }

        public IMUser user
        {
            get { return _user; }
        }

        /// <summary>
        /// The log line appears only when the value changes, but the server facade is told the mode
        /// on every assignment, even a repeated one.
        /// </summary>
        public bool isOnline
        {
            get { return _isOnline; }
            set
            {
                if (_isOnline != value)
                {
                    Debug.Log("IS_ONLINE: " + value);
                }
                _isOnline = value;
                _serverFacade.setOnlineMode(_isOnline);

            }
        }

        /// <summary>
        /// Maps a level, as a string, to the app friends who are on it; rebuilt by
        /// initFriendsProgress.
        /// </summary>
        public Dictionary<string, List<BaseUser>> friendsMapProgress;
        /// <summary>
        /// Public backing field; writing it directly skips the setOnlineMode call that the isOnline
        /// setter makes.
        /// </summary>
        public bool _isOnline;
        private bool _paused;

        /// <summary>
        /// Comes straight from the social manager; gameProcess checks it once boot is done to
        /// replay a login that happened earlier.
        /// </summary>
        public bool isLoggedIn
        {
            get { return _sManager.isLoggedIn; }
        }

        public bool paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        /// <summary>
        /// Stored in player prefs as 1 or 0 under tutorialStatus; a missing key reads as 0, but the
        /// constructor seeds it with 1 on first launch.
        /// </summary>
        public bool enableTutorial
        {
            get
            {
                return PlayerPrefsModifyHelper.GetInt("tutorialStatus", 0) == 1;
            }
            set
            {
                // The setter stores the value first and then reads it back, so restart or stop
                // follows what was actually stored.
                PlayerPrefsModifyHelper.SetInt("tutorialStatus", value ? 1 : 0);
                if (enableTutorial)
                {
                    _tutorialManager.restart();
                }
                else
                {
                    _tutorialManager.stop();
                }
            }
        }

        public LitJson.JsonData[] dataRemarketing;

        //SYNC PROGRESS
        public const string field_updateMapsLocations = "updateMapsLocations";
        /// <summary>
        /// Server unix time in seconds at the moment applicationStartTime was taken; -1 until
        /// initializationAdapter or initFormAuth sets it.
        /// </summary>
        private long serverTimeVr = -1;
        /// <summary>
        /// _time.getTimer() divided by 1000 at the moment the server-time baseline was taken;
        /// serverTime adds the time elapsed since then.
        /// </summary>
        private long applicationStartTime = -1;

        //STATISTICS
        private int _firstAction = -1;

        //commands
        private List<object> _commands = new List<object>();

        public bool playGameAnimations = true;

        //autologin fb
        public bool AutoFBLogin = true;

        /// <summary>
        /// Construction order: record the install time, restore transferred progress, start the
        /// local server, subscribe to static events, resolve services, then fill TItem's static
        /// fields and seed the tutorial flag.
        /// </summary>
        public Game(DiContainer container)
        {
            instance = this;
            _container = container;
            friendsMapProgress = new Dictionary<string, List<BaseUser>>();

            // Writes the install time only on the first launch, before anything else reads it.
            updateInstallTime();
            ProgressTransfer pT = _container.Resolve<ProgressTransfer>();
            // Progress restore runs before the local server is given the container.
            pT.tryRestoreProgress();
	        _container.Resolve<Server.ILocalServer>().init(_container);
            IResourcesAccruingController logSupport = _container.Resolve<IResourcesAccruingController>();            
            // These are static events, so the handlers keep this Game object reachable for as long
            // as the subscriptions last.
            SocialManager.OnLogin += onLoginHandler;
            SocialManager.OnLoginError += onLoginErrorHandler;
            SocialManager.OnLogout += onLogoutHandler;

            _syncProgressManager = _container.Resolve<ISyncProgressManager>();
            _sManager = _container.Resolve<ISocialManager>();
            _sceneManager = _container.Resolve<ISceneManager>();
            _coroutineHost = _container.Resolve<ICoroutineHost>();
            _uiManager = _container.Resolve<IUIManager>();
            _log = _container.Resolve<ILog>();
            _httpService = _container.Resolve<IHTTPService>();
            _serverFacade = _container.Resolve<IServerFacade>();
            _flashVars = _container.Resolve<FlashVars>();
            _time = _container.Resolve<ITime>();
            _gameXML = _container.Resolve<GameXmlWrapper>();
            _offersXML = _container.Resolve<OffersXmlWrapper>();
            _actionsXML = _container.Resolve<ActionsXmlWrapper>();
            _tourXML = _container.Resolve<TournamentXmlWrapper>();
            _specialOffersXML = _container.Resolve<SpecialOffersWrapper>();
            _bannersXML = _container.Resolve<BannersXmlWrapper>();
            _advertismentXmlXml = _container.Resolve<AdvertismentXmlWrapper>();
            _paymentsXML = _container.Resolve<PaymentsXmlWrapper>();
            _langsXML = _container.Resolve<LangsXmlWrapper>();

            _localization = _container.Resolve<ILocalization>();
            _languageSource = _container.Resolve<ILanguageSource>();

            _tSounds = _container.Resolve<TSounds>();

            _unlocksAll = _container.Resolve<IUnlocksAll>();
            _tutorial = _container.Resolve<Tutorial>();

            _pushNotificationManager = _container.Resolve<IPushNotificationManager>();
            _soundController = _container.Resolve<SoundController>();
            _adsViewController = _container.Resolve<AdsViewController>();

            _popupManager = _container.Resolve<IShowPopupManager>();
            // The popup manager gets UI, XML and localization now; its user comes later through
            // InitUser in authorizationSucceeded.
            _popupManager.Init(_uiManager, _gameXML, _localization);

            // The next line casts to the concrete PurchasesManager to reach onInitManager; a
            // different binding for IPurchasesManager would make that cast throw
            // InvalidCastException.
            _purchasesManager = _container.Resolve<IPurchasesManager>();
            ((PurchasesManager) _purchasesManager).onInitManager += onPurchasesManagerInitHandler;
            // Resolved only so the container creates the object; the returned instance is not
            // kept.
            _container.Resolve<IPurchaseResponsesManager>();

            _tutorialManager = _container.Resolve<TutorialManager>();

            // Static sync events; onProgressUpdate reauthorizes and refreshes the view when a sync
            // asks for it.
            SyncProgressManager.onProgressUpdate += onProgressUpdate;
            SyncProgressManager.onError += onProgressUpdateError;

            _httpService.onError += onHttpServiceError;
            // TItem reads these static fields instead of being injected, so they must be set
            // before any TItem is used.
            TItem._gameXML = _gameXML;
            TItem._library = _container.Resolve<ILibrary>();
            TItem._log = _log;
            TItem.tSounds = _tSounds;
            TItem._container = _container;
            TItem._uiManager = _uiManager;

            // OnlineChecker is static; every later checkOnline call here depends on this init.
            OnlineChecker.init(_uiManager, _container.Resolve<IReachability>());

            // Seeds the flag only on first launch, so enableTutorial starts true for new installs
            // and keeps the player's later choice afterwards.
            if (!PlayerPrefsModifyHelper.HasKey("tutorialStatus"))
            {
                PlayerPrefsModifyHelper.SetInt("tutorialStatus", 1);
            }
        }

        /// <summary>
        /// A false result leaves the flag false, so the next initProducts call, for example after a
        /// reconnect, tries again.
        /// </summary>
        private void onPurchasesManagerInitHandler(bool isSuccess)
        {
            _productsInitilized = isSuccess;
        }

        /// <summary>
        /// Uses HasKey, so later launches keep the first recorded unix time.
        /// </summary>
        private void updateInstallTime()
        {
            if (!PlayerPrefsModifyHelper.HasKey(AppConstants.INSTALL_TIME))
            {
                PlayerPrefsModifyHelper.SetInt(AppConstants.INSTALL_TIME, Utils.unixTime());
            }
        }

        /// <summary>
        /// Called once during boot after logs are sent; the InstallController decides whether
        /// anything is sent.
        /// </summary>
        private void logInstall()
        {
            InstallController installController = _container.Resolve<InstallController>();
            installController.tryToSendData(_serverFacade);
        }

        /// <summary>
        /// Reads the attribute named by productID and uses that one id for Play Market, App Store
        /// and Unity alike. purchase_type c, nc and s give Consumable, NonConsumable and
        /// Subscription; a missing or empty type gives Consumable; any other value leaves type as
        /// ProductID sets it. For example purchase_id="gold_1" with purchase_type="nc" returns a
        /// NonConsumable product. An empty id returns null, and the caller then skips it.
        /// </summary>
        private ProductID GetProduct(string productID, XmlNode prodNode)
        {
            if (!String.IsNullOrEmpty(XmlDataAdapter.attrAsString(prodNode, productID)))
            {
                ProductID pID = new ProductID();
                pID.playMarketID = pID.appStoreID = pID.unityID = XmlDataAdapter.attrAsString(prodNode, productID);
                if (!String.IsNullOrEmpty(XmlDataAdapter.attrAsString(prodNode, "purchase_type")))
                {
                    switch (XmlDataAdapter.attrAsString(prodNode, "purchase_type"))
                    {
                        case "c":
                            pID.type = ProductType.Consumable;
                            break;
                        case "nc":
                            pID.type = ProductType.NonConsumable;
                            break;
                        case "s":
                            pID.type = ProductType.Subscription;
                            break;
                    }
                }
                else
                {
                    pID.type = ProductType.Consumable;
                }
                return pID;
            }

            return null;
        }

        /// <summary>
        /// Called from gameProcess when online and from the connection watcher whenever it reports
        /// online; returns at once after a successful init or when no payments XML is loaded.
        /// </summary>
        private void initProducts()
        {
            if (_productsInitilized || (_paymentsXML == null) || (_paymentsXML.getPayments() == null))
            {
                return;
            }
            List<XmlNode> payments = _paymentsXML.getPayments();
            List<ProductID> productsToBuy = new List<ProductID>();
            ProductID product = null;
            // Each payment node can give two products, its current purchase_id and an
            // old_purchase_id, so purchases under either id are registered.
            foreach (XmlNode prodNode in payments)
            {
                product = GetProduct("purchase_id", prodNode);
                if (product != null)
                {
                    productsToBuy.Add(product);    
                }
                product = GetProduct("old_purchase_id", prodNode);
                if (product != null)
                {
                    productsToBuy.Add(product);
                }
            }
            // The store is only set up when at least one id was found; the verification URL is
            // REQUEST_URL with /mo/vp appended.
            if (productsToBuy.Count > 0)
            {
                Debug.Log("Try init products... ");
                _purchasesManager.init(_flashVars.getVar(FlashVars.USER_ID).ToString(), productsToBuy.ToArray(), _flashVars.getVar(FlashVars.REQUEST_URL).ToString() + "/mo/vp");
            }
        }

        /// <summary>
        /// A social logout only shows the logout window; no session state is reset here.
        /// </summary>
        private void onLogoutHandler()
        {
            _log.log("[ Game :: onLogoutHandler ]");
            ShowLogOutFBPopup();
        }

        /// <summary>
        /// Logins before boot completes are ignored here, and gameProcess calls this handler itself
        /// once authorization is done.
        /// </summary>
        private void onLoginHandler()
        {
            if (!_isInitializationPassed)
            {
                return;
            }

            _log.log("[ Game ::onLoginHandler ]");

            TMapNavigator mapNav = _container.Resolve<TMapNavigator>();
            string loggedId = _flashVars.getVar(FlashVars.USER_ID).ToString();
            string toLoginId = _flashVars.getVar(FlashVars.OWNER_ID).ToString();

            // When the social login's user id differs from OWNER_ID, the session is torn down and
            // the app scene reloaded instead of continuing with the current owner's data.
            if (loggedId != toLoginId)
            {
                // StopAllCoroutines also ends gameProcess and updateTimers; reloading the app
                // scene is what starts the flow again.
                _coroutineHost.StopAllCoroutines();
                LocalDataManager.reset();
                _flashVars.reset();
                // flash vars are wiped, but the new user id is written back so the reloaded
                // session authorizes as that user.
                _flashVars.setVar(FlashVars.USER_ID, loggedId);
                mapNav.reset();
                _uiManager.closeAll();
                _sceneManager.loadScene("app");
                return;
            }

            // For the same user, flash vars are fetched again while online, and
            // onGetFlashVarsComplete then re-initializes the HTTP session and the server facade.
            OnlineChecker.checkOnline(() =>
            {
                _serverFacade.flashvarsGet(onGetFlashVarsComplete, onGetFlashVarsError, _flashVars.getVar(FlashVars.USER_ID).ToString(), LocalDataManager.getOneTimeOffersIds());
            });

            // With AutoFBLogin set, the extra connect and reward popups are skipped.
            if (AutoFBLogin)
            {
                return;
            }

            ShowAdditionalFBPopups();
        }

        /// <summary>
        /// The connect/disconnect window gets false here, while ShowAdditionalFBPopups passes true
        /// on a successful connect.
        /// </summary>
        private void onLoginErrorHandler()
        {
            ((TFBConnectDiscconectWindow) _uiManager.showWindow(typeof (TFBConnectDiscconectWindow), modal: UIModality.BACK_BLOCK)).setData(new object[] {false});
        }

        private void ShowLogOutFBPopup()
        {
            TFBLogOutWindow fbLogOutWindow = _uiManager.showWindow(typeof(TFBLogOutWindow), modal: UIModality.BACK_BLOCK) as TFBLogOutWindow;
        }

        /// <summary>
        /// Reads _user, so it must run after authorization; the first-connect reward window takes
        /// priority over the plain connect window.
        /// </summary>
        public void ShowAdditionalFBPopups()
        {
            if (_user.isFbRewardCanBeReceived)
            {
                _uiManager.showWindow(typeof (TFirstFBConnectWindow), modal: UIModality.BACK_BLOCK);
            }
            else
            {
                ((TFBConnectDiscconectWindow) _uiManager.showWindow(typeof (TFBConnectDiscconectWindow), modal: UIModality.BACK_BLOCK)).setData(new object[] {true});
            }
        }

        /// <summary>
        /// A null post reports false at once. Keys are compared with the price first; the analytics
        /// purchase event is sent before the server call, and keys are only deducted in the
        /// server's success callback. For example, with 5 keys and a price of 3 the server is
        /// asked, and on success 2 keys remain and the post is opened.
        /// </summary>
        public void byePost(Post postData, Action<bool> onResultCallback )
        {
            if (postData == null)
            {
                _log.logError("byePost error!");
                onResultCallback(false);
                return;
            }

            // Reads the user through the static instance, which is _user when this object is the
            // published instance.
            if (Game.instance.user.starKeys >= postData.GetPrice())
            {
                var items = new Dictionary <string, int> {{"keys", postData.GetPrice()}};

                string productName = "idBlockpost_" + postData.Id;

                DevToDevController.instance.inAppPurchase(productName, "posts", 1, items);

                _serverFacade.postOpen(result =>
                {
                    _user.starKeys -= postData.GetPrice();
                    _user.openPost();
                    onResultCallback(true);
                }, error =>
                {
                    onResultCallback(false);
                }, postData.Id);
            }

            else
            {
                onResultCallback(false);
                _log.log("Не хватает ключей!");
            }
        }

        /// <summary>
        /// Each change report carries the new state as its third argument, cast to bool; going
        /// online retries store setup. Subscribing before init means any report raised during init
        /// also reaches the handler.
        /// </summary>
        private void initConnectionChecker()
        {
            _checkConnectionHelper = _container.Resolve<ICheckConnectionHelper>();
            _checkConnectionHelper.OnChanged += (t, a, s) =>
            {
                isOnline = (bool)s;
                if(isOnline)
                {
                    initProducts();
                }
            };
            _checkConnectionHelper.init();
        }

        /// <summary>
        /// Meant to run once after construction: it starts the connection watcher, the timer loop
        /// and the boot coroutine, and plays a sound on every window show and close.
        /// </summary>
        public void start()
        {
            initConnectionChecker();
            _coroutineHost.StartCoroutine(updateTimers());
            _coroutineHost.StartCoroutine(gameProcess());
            _uiManager.onShowWindow += (window) =>
            {
                _tSounds.PlaySound(SoundConstants.POPUP_DOWN);
            };
            _uiManager.onCloseWindow += (window) =>
            {
                _tSounds.PlaySound(SoundConstants.POPUP_UP);
            };
        }

        /// <summary>
        /// A flashvar fetch failure is only logged; the previous flash vars stay in use.
        /// </summary>
        private void onGetFlashVarsError(string obj)
        {
            _log.logWarning("onGetFlashVarsError" + obj);
        }

        /// <summary>
        /// Applies fresh flash vars. If the client is out of date, the blocking update window is
        /// shown and nothing else is re-initialized; otherwise the server-time baseline is reset
        /// and the HTTP service and server facade are re-initialized with the new session and keys
        /// before observers hear flashVarsUpdated.
        /// </summary>
        private void onGetFlashVarsComplete(object obj)
        {
            bool res = _flashVars.update((LitJson.JsonData) obj);
            _activeClientVersion = _flashVars.getVar(FlashVars.ACTIVE_CLIENT_VERSION).ToString();
            if (checkForToUpdateClient())
            {
                return;
            }
            initializationAdapter();
            _httpService.init(_flashVars.getVar(FlashVars.SESSION).ToString());
            _serverFacade.initialization(_sManager.getUserId(), 
                                        _flashVars.getVar(FlashVars.AUTH_KEY).ToString(),
                                         _flashVars.getVar(FlashVars.REQUEST_URL).ToString(), 
                                         _flashVars.getVar(FlashVars.URL_FOR_LOGGING).ToString(),
                                         _flashVars.getVar(FlashVars.SESSION).ToString());

            WindowModelHelper.safeCall(OnChanged, field_flashVarsUpdated, res);               
        }

        /// <summary>
        /// Key raised on OnChanged after flash vars are applied; the value is the result of
        /// _flashVars.update.
        /// </summary>
        public const string field_flashVarsUpdated = "flashVarsUpdated";

        /// <summary>
        /// When a sync asks for a view update, the main menu's current map is dropped and
        /// viewLiteUpdate reauthorizes and rebuilds the map navigator.
        /// </summary>
        private void onProgressUpdate(bool needViewUpadate)
        {
            if (needViewUpadate)
            {
                Window wnd = _uiManager.findWindow(typeof(MainMenuWindow));
                if(wnd != null)
                {
                    (wnd.view as IMainMenuView).deleteCurrentMap();
                }
                
                viewLiteUpdate();
            }
        }

        private void onProgressUpdateError(string error)
        {

        }

        /// <summary>
        /// Code 112 closes any open viral quest window; if the client version is current, it shows
        /// a message box whose close refetches flash vars while online. With an outdated client
        /// nothing more is shown here. Every other code is only logged.
        /// </summary>
        private void onHttpServiceError(string error)
        {            
            int errorCode = parseErrorCode(error);

            //много клиентов – предложить перезайти в игру
            if (errorCode == 112)
            {
                _uiManager.findWindow(typeof(TViralQuest));
                Window wnd = (_uiManager.findWindow(typeof(TViralQuest)) as Window);
                if (wnd != null)
                {
                    _uiManager.closeWindow(wnd);
                }
                if (VersionComparer.isCurrentVersionActual(_activeClientVersion, Application.version))
                {
                    _uiManager.showWindow(typeof(TMessageBoxWindow), modal: UIModality.BACK_BLOCK, callback: 
                        (sender, res) =>
                        {
                            OnlineChecker.checkOnline(() =>
                            {
                                _serverFacade.flashvarsGet(onGetFlashVarsComplete,
                                onGetFlashVarsError, _flashVars.getVar(FlashVars.USER_ID).ToString(), LocalDataManager.getOneTimeOffersIds());
                            });
                        }
                    ).setData(new object[]{_localization["ERROR"] +": " + errorCode, _localization["MULTISESSION_MESSAGE"], _localization["MULTISESSION_BUTTON"]});
                }
            }
            else
            {
                _log.logErrorFormat("HTTP_SERVICE_ERROR: {0}", errorCode);
            }
        }

        /// <summary>
        /// Expects text such as "errorCode: 112", which gives 112. A message without that prefix
        /// parses the default "-1" and gives -1; a prefix followed by text that is not an integer,
        /// or by nothing, gives -2. A null message throws NullReferenceException at StartsWith.
        /// </summary>
        private int parseErrorCode(string errorMsg)
        {
            const string PATTERN = "errorCode: ";
            string res = "-1";
            if (errorMsg.StartsWith(PATTERN))
            {
                res = errorMsg.Substring(PATTERN.Length);
            }
            int code;
            if (!int.TryParse(res, out code))
            {
                code = -2;
            }
            return code;
        }

        /// <summary>
        /// Reauthorizes and then rebuilds the map navigator with defaultPage -1 before initUser
        /// runs on the newly loaded user.
        /// </summary>
        private void viewLiteUpdate()
        {
            _coroutineHost.StartCoroutine(authorizeClient(() =>
            {
                TMapNavigator nav = _container.Resolve<TMapNavigator>();

                nav.defaultPage = -1;
                nav.init();

                initUser();
            }));
        }

        /// <summary>
        /// Updates all timers once per frame for the life of the session; it stops only when
        /// StopAllCoroutines runs in onLoginHandler.
        /// </summary>
        private IEnumerator updateTimers()
        {
            ITimersManager timersManager = _container.Resolve<ITimersManager>();
            while (true)
            {
                timersManager.update();
                yield return null;
            }
        }

        /// <summary>
        /// Boot steps run strictly in order, each one waiting for the previous, then the method
        /// never returns: it consumes queued commands for the rest of the session.
        /// </summary>
        private IEnumerator gameProcess()
        {
            // Localization is loaded here for the intro and loaded again in updateData after the
            // data files are refreshed.
            _localization.load();
            AsyncProcess ap = _sceneManager.loadScene("intro");
            while (!ap.isDone)
            {
                yield return null;
            }
            Window introWnd = _uiManager.showWindow(typeof(IntroWindow), modal: UIModality.NONE);
            _tSounds.stopAllSounds();
            IIntroModel introModel = introWnd.model as IIntroModel;
            // The HTTP service and server facade are set up from the launch flash vars before any
            // server call; onGetFlashVarsComplete repeats this with newer values.
            _httpService.init(_flashVars.getVar(FlashVars.SESSION).ToString());
            _serverFacade.initialization(_sManager.getUserId(),
                                         _flashVars.getVar(FlashVars.AUTH_KEY).ToString(),
                                         _flashVars.getVar(FlashVars.REQUEST_URL).ToString(),
                                         _flashVars.getVar(FlashVars.URL_FOR_LOGGING).ToString(),
                                         _flashVars.getVar(FlashVars.SESSION).ToString());
            // configureUrls must come before updateData because it gives the data updater its
            // server URL.
            configureUrls();
            yield return _coroutineHost.StartCoroutine(updateData(introModel));
            if (isOnline)
            {
                initProducts();
            }
            yield return _coroutineHost.StartCoroutine(sendLogs(introModel));
            logInstall();
            initResoursesController();
            initDateFormatterLocalization();
            // Sets a server-time baseline from flash vars; initFormAuth replaces it if the
            // authorization reply carries a server time.
            initializationAdapter();
            // Waits until authorization succeeds; after a failure the error window is shown and
            // boot stays here.
            yield return _coroutineHost.StartCoroutine(authorizeClient());
            _isInitializationPassed = true;
            // A social login that happened during boot was ignored by onLoginHandler, so it is
            // replayed now.
            if (isLoggedIn)
            {
                onLoginHandler();
            }
          
            products = XmlDataAdapter.asDictionary(_gameXML.getItemsOfType("prod",false), "id");
            _gameXML.initMultishapeItems();

            // Progress sync starts only after the user exists and the products map is built.
            _syncProgressManager.init();

            // The first queued command opens the menu, reusing the intro window's model for
            // progress.
            addCommand(new StartMenuData() { ap = ap, model = introModel });

            // Commands are processed one at a time, first in first out; each command's coroutine
            // runs to completion before the next is taken, and an empty queue is polled once per
            // frame.
            while (true)
            {
                object command = null;
                while (command == null)
                {
                    yield return null;
                    command = getCommand();
                }
                // Dispatch tries each command type in turn; an object matching none of them is
                // dequeued and dropped.
                StartMenuData startMenuData = command as StartMenuData;
                if (startMenuData != null)
                {
                    yield return _coroutineHost.StartCoroutine(processStartLoadMenu(startMenuData, introModel));
                    continue;
                }
                StartKitchenData startKitchenData = command as StartKitchenData;
                if (startKitchenData != null)
                {
                    yield return _coroutineHost.StartCoroutine(processStartKitchenWindow(startKitchenData));

                    continue;
                }

                StartGameData startGameData = command as StartGameData;                
                if (startGameData != null)
                {
                    // A level with a recipe to try plays training sounds; any other level plays
                    // the normal in-game sounds.
                    SoundVO sData = startGameData.startKitchenData.tryRecipe != null
                        ? new SoundVO() { training = true }
                        : new SoundVO() { ingame = true };
                    WindowModelHelper.safeCall(OnChanged, "INGAME_START", sData);
                    DevToDevController.sendStartProgresstoDevToDev(startGameData.startKitchenData.location.id);
                    yield return _coroutineHost.StartCoroutine(processKitchen((StartGameData)startGameData));
                    continue;
                }

                StartShopData startShopData = command as StartShopData;
                if (startShopData != null)
                {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_START", new SoundVO() { shop = true });
                    yield return _coroutineHost.StartCoroutine(processShop(startShopData));
                    continue;
                }

                ShowWinWnd showWinWnd = command as ShowWinWnd;
                if (showWinWnd != null)
                {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    yield return _coroutineHost.StartCoroutine(processWin((ShowWinWnd)showWinWnd));
                    continue;
                }

                ShowLottertWnd showLotteryWnd = command as ShowLottertWnd;
                if (showLotteryWnd != null)
                {
                    yield return _coroutineHost.StartCoroutine(processLottery((ShowLottertWnd) showLotteryWnd));
                    continue;
                }

                ShowLoseWnd showLoseWnd = command as ShowLoseWnd;
                if (showLoseWnd != null)
                {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    yield return _coroutineHost.StartCoroutine(processLose((ShowLoseWnd)showLoseWnd));
                    continue;
                }

                ShowMessageBox showMessageBox = command as ShowMessageBox;
                if (showMessageBox != null)
                {
                    yield return _coroutineHost.StartCoroutine(processMessageBox((ShowMessageBox)showMessageBox));
                    continue;
                }
            }
        }

        /// <summary>
        /// Menu loading reports progress starting from the 0.66 mark. hero is read before initUser
        /// because initUser sets it to 2 for a new user; with hero 0 the start screen and agreement
        /// popup are skipped for that run. The version check runs last.
        /// </summary>
        private IEnumerator processStartLoadMenu(StartMenuData menuData, IIntroModel introModel)
        {
            menuData.ap = _sceneManager.loadScene("menu");
            while (!menuData.ap.isDone)
            {
                introModel.setProgressSource(menuData.ap, 0.66f, menuData.ap.progress);
                yield return null;
            }
            while (!menuData.ap.isDone)
            {
                yield return null;
            }
            bool needToStartWindowStack = _user.hero != 0;
            initUser();
            _tSounds.UpdateAudioPreferences();
            if (needToStartWindowStack)
            {
                _uiManager.showWindow(typeof(TStartScreenWindow));
                AgreementPopupWindow.show(_uiManager);
            }
            checkForToUpdateClient();
            yield return null;
        }

        /// <summary>
        /// For an outdated client, shows an update message box with closing disabled; both ok and
        /// cancel open the store page. Returns true so callers stop further setup.
        /// </summary>
        private bool checkForToUpdateClient()
        {
            if (!VersionComparer.isCurrentVersionActual(_activeClientVersion, Application.version))
            {
                Window wnd = _uiManager.showWindow(typeof (TMessageBoxWindow), modal:UIModality.BACK_BLOCK, callback:
                    (Window sender, object result) =>
                    {
                        if ("ok".Equals(result) || "cancel".Equals(result))
                        {
                            Application.OpenURL(AppConstants.STORE_PREFFIX + AppConstants.BUNDLE_ID);
                        }
                    }
                ).setData(new object[] {_localization["UPDATE_TITLE"], _localization["UPDATE_TEXT"], _localization["UPDATE_BUTTON"]});
                ((IMessageBoxModel)wnd.model).disableClose = true;                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Above level 7 it runs the start-window stack and closes the calling window, and at
        /// exactly level 8 it also moves the map to that level. At level 7 or below it requests the
        /// offerwall reward; with the tutorial off it runs the start windows and returns, and with
        /// it on it queues the current map's level at the user's level directly, without the level
        /// popup. Apart from that early return, the tutorial manager is initialized when enabled
        /// and the cookbook is refreshed.
        /// </summary>
        public void showStartWindowClosed(IWindowModel winModel)
        {
            if (_user.level > 7)
            {
                _coroutineHost.StartCoroutine(processStartWindows());
                if (winModel != null)
                {
                    _uiManager.closeWindow(winModel);
                }
                if (user.level == 8)
                {
                    TPlayerZonesController.goToLevel = instance.user.level;
                    updateMapsLocations(true);
                }

            }
            else
            {
                MonetizedAdsController.instance.getOfferWallRewadWithId();
                //если не активен туториал
                if (!enableTutorial)
                {
                    _coroutineHost.StartCoroutine(processStartWindows());
                    if (winModel != null)
                    {
                        _uiManager.closeWindow(winModel);
                    }
                    return;
                }

                // The intro model is passed on only if the intro window is still open; otherwise
                // it stays null.
                IIntroModel introModel = null;
                Window winIntro = _uiManager.findWindow(typeof(IntroWindow));
                if (winIntro != null)
                {
                    introModel = winIntro.model as IIntroModel;
                }

                TMapNavigator mapNav = _container.Resolve<TMapNavigator>();

                StartKitchenData startKitchenData = new StartKitchenData
                {
                    boosters = new XmlNode[0], map = mapNav.currentMap, mapId = mapNav.currentMapId, premium = new XmlNode[0], location = mapNav.currentMap.getLevel(_user.level)
                };
                addCommand(new StartGameData { startKitchenData = startKitchenData, introModel = introModel });
            }
            if (enableTutorial)
            {
                _tutorialManager.initialization();
            }
            CookBook.updateData(_container.Resolve<TMapNavigator>().maxMap);
        }

        /// <summary>
        /// Waits, frame by frame, for the start-window stack to report completion through its
        /// callback.
        /// </summary>
        private IEnumerator processStartWindows()
        {
            StartWindowsStack sws = _container.Resolve<StartWindowsStack>();
            bool finished = false;
            _coroutineHost.StartCoroutine(sws.start(() =>
            {
                finished = true;
            }));

            while (!finished)
            {
                yield return null;
            }
        }

        

        /// <summary>
        /// A user with hero 0 gets hero 2, two tutorial analytics steps and a selectHero call, and
        /// the birthday is only sent after the server replies. Any other hero sends the birthday
        /// directly. Analytics user data is updated in both cases.
        /// </summary>
        private void initUser()
        {
            if (_user.hero == 0)
            {
                _user.hero = 2;
                DevToDev.Analytics.Tutorial(1001);
                DevToDev.Analytics.Tutorial(1002);
                _serverFacade.selectHero(res =>
                {
                    sendBirthDayonFB();
                }, null, _user.hero.ToString());
            }
            else
            {
                sendBirthDayonFB();
            }
            DevToDevController.setUserData(_user);
        }

        /// <summary>
        /// Sends the local birthday only on the FB network, and only when the server has none and a
        /// local value exists.
        /// </summary>
        private void sendBirthDayonFB()
        {
            if (_flashVars.getVar("SOCIAL_NETWORK").ToString() == "FB" && String.IsNullOrEmpty(user.serverBirthDay) && !String.IsNullOrEmpty(user.birthday))
            {
                _serverFacade.sendBirthday(null, null, user.birthday);
            }
        }

        /// <summary>
        /// Yielding the window waits until it closes; onOk runs for any close result, not just ok.
        /// </summary>
        private IEnumerator processMessageBox(ShowMessageBox showMessageBoxData)
        {
            yield return _uiManager.showWindow(typeof(TMessageBoxWindow), callback:
                (Window sender, object result) =>
                {
                    if (showMessageBoxData.onOk != null)
                    {
                        showMessageBoxData.onOk();
                    }
                }
            ).setData(new object[] { showMessageBoxData.title, showMessageBoxData.message, null });
        }

        /// <summary>
        /// With shopAfterLocID 0 or more, the current level becomes that id plus one and the
        /// kitchen map is chosen again, so afterLocID 4 gives currentLevelId 5; the default -1
        /// leaves both unchanged. The game scene's main window gets the data, its close result ends
        /// the wait, and the scene then returns to the menu.
        /// </summary>
        private IEnumerator processShop(StartShopData startGameData)
        {
            //convert data
            if (startGameData.startKitchenData.shopAfterLocID >= 0)
            {
                _user.currentLevelId = startGameData.startKitchenData.shopAfterLocID + 1;
                startGameData.startKitchenData.mapId = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId);
            }

            KitchenResult kitchenResult = null;
            _log.logFormat("START SHOP: mapId={0}, locationId = {1}", startGameData.startKitchenData.mapId, _user.currentLevelId);
            AsyncProcess ap = _sceneManager.loadScene("game");
            while (!ap.isDone)
            {
                yield return null;
            }
            Window kitchenWindow = _uiManager.findWindow(typeof(MainGameWindow));
            ((IMainGameModel)kitchenWindow.model).startData = (StartKitchenData)startGameData.startKitchenData;
            kitchenWindow.onClosed += ((IChannelSender, result) =>
            {
                WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                kitchenResult = (KitchenResult)result;
                // onClosed is cleared after the first result so later closes cannot overwrite it.
                kitchenWindow.onClosed = null;
            });
            while (kitchenResult == null)
            {
                yield return null;
            }
            TNewShop.instance.free();

            ap = _sceneManager.loadScene("menu");
            while (!ap.isDone)
            {
                yield return null;
            }
        }

        public bool isTutorialVisible()
        {
            if (_tutorial != null) return _tutorial.Visible;
            return false;
        }

        /// <summary>
        /// Hides tutorial hints, loads the game scene, gives the kitchen a callback for mid-level
        /// events, and waits for the main window to close with a result. While waiting it closes
        /// any start screen that appears and handles item-purchase requests. The result then
        /// decides which command, if any, is queued next.
        /// </summary>
        private IEnumerator processKitchen(StartGameData startGameData)
        {
            KitchenResult kitchenResult = null;

            _log.logFormat("START KITCHEN: mapId={0}, locationId = {1}", startGameData.startKitchenData.map.id, startGameData.startKitchenData.location.id);

            //поверка надо ли убирать подсказки,стрелочки туториала
            if (_tutorial != null)
            {
                if (_tutorial.Visible)
                {
                    _tutorial.Visible = false;
                }
            }

            AsyncProcess ap = _sceneManager.loadScene("game");
            if (startGameData.introModel != null)
            {
                while (!ap.isDone)
                {
                    yield return ap.isDone;
                }
            }
            while (!ap.isDone)
            {
                yield return null;
            }

            KitchenResult kitchenEvent = null;
            // The kitchen reports events through this callback; the wait loop below handles them
            // one per frame.
            startGameData.startKitchenData.kitchenCallback = ((KitchenResult evt) =>
            {
                kitchenEvent = evt;
            });

            Window kitchenWindow = _uiManager.findWindow(typeof(MainGameWindow));
            ((IMainGameModel)kitchenWindow.model).startData = (StartKitchenData)startGameData.startKitchenData;
            kitchenWindow.onClosed += ((IChannelSender, result) =>
            {
                kitchenResult = (KitchenResult) result;
                kitchenWindow.onClosed = null;
            });
            while (kitchenResult == null)
            {
                if (kitchenEvent != null)
                {
                    switch (kitchenEvent.type)
                    {
                        case KitchenResult.RESULT_NEED_ITEM:
                            buy.Buy buyController = _container.Resolve<buy.Buy>();
                            // The event is copied and the field cleared so the same request is not
                            // handled again on the next frame.
                            KitchenResult eventCopy = kitchenEvent;
                            kitchenEvent = null;
                            buyController.item(
                                eventCopy.needItemData,
                                () =>
                                {
                                    TKitchen.instance.showNeedItems(eventCopy.needItemData.item);
                                    eventCopy = null;
                                }, () =>
                                {
                                    // Failing to buy the item ends the level as an exit: setting
                                    // kitchenResult ends the wait, clearing onClosed stops a later
                                    // close from replacing it, and a message box is queued after
                                    // the level.
                                    kitchenResult = new KitchenResult { type = KitchenResult.RESULT_EXIT };
                                    kitchenWindow.onClosed = null;
                                    addCommand(new ShowMessageBox()
                                    {
                                        title = _localization["NO_TECHNIK"],
                                        message = _localization["NEED_TECHNIK"] + eventCopy.needItemData.name,
                                        onOk = () =>
                                        {
                                            _log.logWarning("NOT IMPLEMENTED");
                                        }
                                    });
                                }, true, false
                                );
                            break;
                    }
                }             
                // Checked every frame because the start screen can appear while the kitchen is
                // running.
                Window startWindow = _uiManager.findWindow(typeof(TStartScreenWindow));
                if (startWindow != null)
                {
                    _uiManager.closeWindow(startWindow);
                }
                yield return null;
            }
            // The kitchen is freed with a flag that is true only for a loss.
            TKitchen.instance.free(kitchenResult != null && kitchenResult.type == KitchenResult.RESULT_LOSE);
            switch (kitchenResult.type)
            {
                case KitchenResult.RESULT_WIN:
                    // The win window is queued before any lottery window, so the lottery exchange
                    // shows after the results.
                    addCommand(new ShowWinWnd { startGameData = startGameData, kitchenResult = kitchenResult });
                    checkForLotteryWin();
                    break;
                case KitchenResult.RESULT_LOSE:
                    addCommand(new ShowLoseWnd { startGameData = startGameData, kitchenResult = kitchenResult });
                    checkForLotteryWin();
                    break;
                case KitchenResult.RESULT_EXIT:
                    WindowModelHelper.safeCall(OnChanged, "EXIT_TRAINING_MODE");
                    break;
                case KitchenResult.EXIT_FROM_LEVEL:
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    checkForLotteryWin();
                    break;
                case KitchenResult.RESULT_REPLAY:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;
                // At level 8 the player zone is reset to the previous level and the map moves to
                // the result's location after a 2-second pause with input blocked, followed by a
                // return to the menu. At other levels the next level is queued directly and yield
                // break skips the menu load.
                case KitchenResult.RESULT_WIN_AND_GO_TO_NEXT:
                    if (user.level == 8)
                    {                        
                        TPlayerZonesController.isTutorialLevelEnded = true;
                        TLocation location = kitchenResult.map.getLevel(user.level - 1);
                        kitchenResult.map.playerZone.playerFloorID = kitchenResult.map.playerZone.getFloorByLevel(location).id;
                        kitchenResult.map.playerZone.startLocation = location;
                        _coroutineHost.StartCoroutine(delayAfterLevel(2, () =>
                        {
                            TPlayerZonesController.goToLevel = kitchenResult.loc.id;
                            updateMapsLocations(true);
                        }));
                    }
                    else
                    {
                        StartKitchenData startKitchenData = new StartKitchenData
                        {
                            map = kitchenResult.map,
                            location = kitchenResult.loc,
                            tryRecipe = null,
                            boosters = new XmlNode[0],
                            premium = new XmlNode[0]
                        };
                        addCommand(new StartGameData { startKitchenData = startKitchenData });
                        yield break;
                    }
                    break;
            }
        
        
            // Every case except an immediate next level ends by returning to the menu scene.
            ap = _sceneManager.loadScene("menu");
            while (!ap.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Queued after the win or lose command, so the lottery window follows the result window.
        /// </summary>
        private void checkForLotteryWin()
        {
            if (user.lotteryModel.needExchange)
            {
                addCommand(new ShowLottertWnd());
            }
        }

        /// <summary>
        /// Input stays blocked through the wait and is unblocked before the callback runs.
        /// </summary>
        private IEnumerator delayAfterLevel(float delayTime, Action callback)
        {
            _tutorial.blockUserInput(true);
            yield return new WaitForSeconds(delayTime);
            _tutorial.blockUserInput(false);

            callback();
        }

        /// <summary>
        /// After a lose with check1010 set, the level popup appears only for replays. A plain
        /// cancel resolves immediately.
        /// </summary>
        private IEnumerator processStartKitchenWindow(StartKitchenData startKitchenData)
        {
            // popupResult stays null until the level window reports a result or the check path
            // decides on cancel; the loop below polls for it each frame. wnd is kept so the
            // challenge case can read the window's model.
            StartLevelModel.Result popupResult = null;
            Window wnd = null;

            if (startKitchenData.check1010)
            {
                checkAction1010(startKitchenData, () =>
                    {
                        if (startKitchenData.replay)
                        {
                            wnd =
                                _uiManager.showWindow(typeof(StartLevelWindow),
                                                      callback: (Window sender, object result) =>
                                                          {
                                                              popupResult = (StartLevelModel.Result)result;
                                                          }
                                ).setData(new object[] { startKitchenData });
                        }
                        else
                        {
                            popupResult = new StartLevelModel.Result(StartLevelModel.Result.CANCEL);
                        }
                    }
                );
            }
            else
            {
                wnd =
                    _uiManager.showWindow(typeof(StartLevelWindow), callback: (Window sender, object result) =>
                        {
                            popupResult = (StartLevelModel.Result)result;
                        }
                    ).setData(new object[] { startKitchenData });
            }
            while (popupResult == null)
            {
                yield return null;
            }
            // Both flags are cleared so this data, if queued again, does not go through the
            // post-loss check a second time.
            startKitchenData.check1010 = false;
            startKitchenData.afterLoose = false;

            switch (popupResult.type)
            {
                case StartLevelModel.Result.CANCEL:
                    break;

                // Play and try-recipe both copy the popup's recipe, boosters and premium items
                // into the data and queue the level; a non-null recipe later selects training
                // sounds.
                case StartLevelModel.Result.PLAY:
                case StartLevelModel.Result.TRY_RECIPE:

                    startKitchenData.tryRecipe = popupResult.item;
                    startKitchenData.boosters = popupResult.boosters;
                    startKitchenData.premium = popupResult.premium;
                    addCommand(new StartGameData { startKitchenData = startKitchenData });
                    break;

                case StartLevelModel.Result.BUY_PREMIUM:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;

                // Sends an energy-gift notification to the challenged uid while online;
                // giveFriendHandler then sends the gift itself.
                case StartLevelModel.Result.CHALLANGE:
                    OnlineChecker.checkOnline(() =>
                    {
                        StartLevelModel startLevelModel = wnd.model as StartLevelModel;
                        string[] socialIds = new[] {startLevelModel.challengeUid};
                        _friendID = startLevelModel.challengeUid;
                        _sManager.sendNotification(string.Empty, getText("FRIEND_ENERGY_GIFT"), socialIds,
                            string.Empty, giveFriendHandler);
                    });
                    break;

                // For a bonus level, the current level is taken from the location's openingLevel
                // attribute before the shop is queued.
                case StartLevelModel.Result.SHOP:
                    startKitchenData.isShop = true;
                    startKitchenData.mapId = startKitchenData.map.id;
                    if (startKitchenData.location.isBonusLevel)
                    {
                        _user.currentLevelId = XmlDataAdapter.attrAsInt(startKitchenData.location.location.xml, "openingLevel", false);
                    }
                    addCommand(new StartShopData() { startKitchenData = startKitchenData });
                    break;

                case StartLevelModel.Result.INVITE:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;
            }
        }

        /// <summary>
        /// The callback's arguments are not used. It builds [{"i": friend id, "t": 1}] and keeps
        /// the object in _giftData so the success handler can record it; for example, _friendID
        /// "123" sends [{"i":"123","t":1}].
        /// </summary>
        private void giveFriendHandler(string arg1, string[] arg2)
        {
            DevToDevController.postEvent("typeFbPost1");
            OnlineChecker.checkOnline(() =>
            {
                _giftData = new JsonData();
                _giftData.SetJsonType(JsonType.Object);
                _giftData["i"] = _friendID;
                _giftData["t"] = 1;
                JsonData[] jsonData = {_giftData};
                _serverFacade.sendGift(onSuccessGiftSendHandler, onFaultGiftSendHandler, Json.ToJson(jsonData, false, false));
            });
        }

        private void onFaultGiftSendHandler(string obj)
        {
            _log.logWarning("Gift send Error" + obj);
        }

        /// <summary>
        /// Records the sent gift in the user's list only after the server accepts it.
        /// </summary>
        private void onSuccessGiftSendHandler(object obj)
        {            
            user.sendGift.Add(_giftData);
        }

        private JsonData _giftData;
        
        /// <summary>
        /// Waits until the lottery exchange window's close callback runs, whatever its result.
        /// </summary>
        private IEnumerator processLottery(ShowLottertWnd lotteryData)
        {
            bool wndOpen = true;

            _uiManager.showWindow(typeof (LotteryExchangeWindow), callback: (sender, result) =>
                {
                    wndOpen = false;
                }
            );

            while (wndOpen)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A null result is treated as cancel. Yielding the window waits until it is closed, and the
        /// window's result is set by then.
        /// </summary>
        private IEnumerator processWin(ShowWinWnd winData)
        {
            // afterLoose is cleared and the rate-us popup is requested before the level data is
            // given to the window. NEXT on a normal level goes on to checkWallPosts; SHOP places
            // the player at the current level and queues the shop after the location id from the
            // popup.
            FinishLevelModel.Result popupResult = null;
            Window finishLevelWnd =
                _uiManager.showWindow(
                    typeof(FinishLevelWindow),
                    callback: (Window sender, object result) =>
                    {
                        popupResult = result as FinishLevelModel.Result;
                    }
                );

            IFinishLevelModel model = finishLevelWnd.model as IFinishLevelModel;
            StartKitchenData kData = winData.startGameData.startKitchenData;
            kData.afterLoose = false;
            showRateUsPopup(kData);

            model.setLevelData(kData, winData.kitchenResult);
            yield return finishLevelWnd;
            string type = popupResult != null ? popupResult.type : FinishLevelModel.Result.CANCEL;
            switch (type) 
            {
                case FinishLevelModel.Result.CANCEL:
                    break;
                case FinishLevelModel.Result.NEXT:
                    if (!kData.location.isBonusLevel)
                    {
                        checkWallPosts(kData.map);
                    }
                    break;

                case FinishLevelModel.Result.SHOP:
                    {
                        kData.map.playerZone.setStartPlayerPosition(kData.map.getLevel(_user.level));
                        startShop(popupResult.afterLocId);
                        break;
                    }
                case FinishLevelModel.Result.INVITE:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;

                case FinishLevelModel.Result.CHALLANGE:
                    OnlineChecker.checkOnline(() =>
                    {
                        string[] socialIds = new[] {model.challengeUid};
                        _friendID = model.challengeUid;
                        _sManager.sendNotification(string.Empty, getText("FRIEND_ENERGY_GIFT"), socialIds,
                            string.Empty, giveFriendHandler);
                    });
                    break;
            }
        }

        /// <summary>
        /// Passes the location id plus one, so id 9 gives 10.
        /// </summary>
        private void showRateUsPopup(StartKitchenData kData)
        {
            _popupManager.ShowRateUS(kData.location.id + 1);
        }

        /// <summary>
        /// Checks in order: an active block post at the highest open level, then an active unlock
        /// at that level, then a move to the next location. The move only happens for a normal
        /// level when the viral quest state is not 1 and no beginner kit offer is open; location
        /// code 11, for example, sets goToLevel and TMap.startLevel to 12.
        /// </summary>
        private void checkWallPosts(TMap map)
        {
            TLocation currntLocation = map.getLevel(_user.currentLevelId);
            int id = currntLocation.id;
            bool isBonus = currntLocation.isBonusLevel;

            bool isMaxLevel = (id == _user.maxOpenLevelId);
            bool tutorialPassed = false;
            JsonData questInfo = user.viralQuestInfo;
            // The quest state is read only from a non-array object that has an s field; anything
            // else counts as not passed.
            if (questInfo != null && !questInfo.IsArray && JsonDataAdapter.hasOwnProperty(questInfo, "s"))
            {
                if ((int)user.viralQuestInfo["s"] == 1)
                {
                    tutorialPassed = true;
                }
            }

            if (map.Posts.activePost != null && isMaxLevel)
            {
                OpenBlockPostWindow(map);
            }
            else if (_unlocksAll.activedUnlock != null && isMaxLevel)
            {
                OpenUnlockWindow(_unlocksAll.activedUnlock.id);
            }            
            else if (!isBonus && !tutorialPassed && _uiManager.findWindow(typeof(TOfferBeginnersKit)) == null)
            {
                TPlayerZonesController.goToLevel = (currntLocation.location.code + 1);
                TMap.startLevel = TPlayerZonesController.goToLevel;
                updateMapsLocations(true);
            }
        }

        /// <summary>
        /// The window's model gets the map's active post so it can offer the unlock.
        /// </summary>
        private void OpenBlockPostWindow(TMap map)
        {
            Window newWindow = _uiManager.showWindow(typeof (TStopBlockpostWindow));
            ((IStopBlockpostModel)newWindow.model).PostData = map.Posts.activePost;
        }

        /// <summary>
        /// The model gets the user's current level and the id of the active unlock.
        /// </summary>
        private void OpenUnlockWindow(int locationID)
        {
            Window newWindow = _uiManager.showWindow(typeof(UnlockEpisodeWindow));
            UnlockEpisodeModel model = (UnlockEpisodeModel) newWindow.model;
            model.idLevel = _user.currentLevelId;
            model.id = locationID;
        }

        /// <summary>
        /// Without a close action nothing happens beyond a warning. After a loss with current level
        /// above 8, the popup manager shows its popup and owns the close call; in every other case
        /// close runs at once, inside this call. For example, level 9 after a loss shows the popup,
        /// while level 8 continues immediately.
        /// </summary>
        private void checkAction1010(StartKitchenData startKitchenData, Action close)
        {
            if (close == null)
            {
                _log.logWarning("<-- Close Action must be set! -->");
                return;
            }
            if (startKitchenData.afterLoose)
            {
                if (_user.currentLevelId > 8)
                {
                    _popupManager.Show1010(startKitchenData, close);
                }
                else
                {
                    close();
                }
            }
            else
            {
                close();
            }
        }

        /// <summary>
        /// Waits for the fail window's result, then builds fresh start data holding only the map
        /// and location, with the post-loss flags set, so boosters, premium items and recipe are
        /// not carried into the retry.
        /// </summary>
        private IEnumerator processLose(ShowLoseWnd loseData)
        {
            FailLevelModel.Result popupResult = null;
            Window finishLevelWnd =
                _uiManager.showWindow(
                    typeof(FailLevelWindow),
                    callback: (Window sender, object result) =>
                    {
                        popupResult = (FailLevelModel.Result)result;
                    }
                );

            IFailLevelModel model = (IFailLevelModel)finishLevelWnd.model;
            model.setLevelData(loseData.startGameData.startKitchenData, loseData.kitchenResult);
            while (popupResult == null)
            {
                yield return null;
            }
            StartKitchenData data = new StartKitchenData
            {
                map = loseData.startGameData.startKitchenData.map,
                location = loseData.startGameData.startKitchenData.location,
                check1010 = true,
                afterLoose = true
            };
            switch (popupResult.type)
            {
                // Cancel still queues the data with replay off: the post-loss popup can appear,
                // and then the level popup is skipped.
                case FailLevelModel.Result.CANCEL:
                    data.replay = false;
                    addCommand(data);
                    break;

                // Replay queues the data with replay on, so the level popup opens after the
                // post-loss check.
                case FailLevelModel.Result.REPLAY:
                    data.replay = true;
                    addCommand(data);
                    break;

                case FailLevelModel.Result.TRY_RECIPE:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;

                case FailLevelModel.Result.CHALLANGE:
                    OnlineChecker.checkOnline(() =>
                    {
                        string[] socialIds = new[] {model.challengeUid};
                        _friendID = model.challengeUid;
                        _sManager.sendNotification(string.Empty, getText("FRIEND_ENERGY_GIFT"), socialIds,
                            string.Empty, giveFriendHandler);
                    });
                    break;

                case FailLevelModel.Result.SHOP:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;
                
                case FailLevelModel.Result.INVITE:
                    _log.logWarning("NOT IMPLEMENTED");
                    break;
            }
        }

        /// <summary>
        /// Sets the date formatter's words now and again whenever the active language changes.
        /// </summary>
        private void initDateFormatterLocalization()
        {
            updateDateFormatterLocalization();
            _languageSource.OnChanged += (fieldName, o, arg3) =>
            {
                switch (fieldName)
                {
                    case TLanguageSourceImpl.field_activeLanguage:
                        updateDateFormatterLocalization();
                        break;
                }
            };
        }

        /// <summary>
        /// Uses the localization keys SECONDS, MINETS, HOUR, DAY and YEAR as they stand.
        /// </summary>
        private void updateDateFormatterLocalization()
        {
            DateFormater.setStrings(
                _localization["SECONDS"],
                _localization["MINETS"],
                _localization["HOUR"],
                _localization["DAY"],
                _localization["YEAR"]
            );
        }

        /// <summary>
        /// The offer loader uses STAT_URL; the data updater uses REQUEST_URL with the
        /// files-versions prefix, which updateData needs.
        /// </summary>
        private void configureUrls()
        {
            string mapCachingUrl = _flashVars.getVar(FlashVars.STAT_URL).ToString();
            OfferLoader loader = _container.Resolve<OfferLoader>();
            loader.setServerUrl(mapCachingUrl);
            _container.Resolve<IDataUpdater>().setServerUrl(_flashVars.getVar(FlashVars.REQUEST_URL) + RequestPrefix.GET_FILES_VERSIONS);
        }

        /// <summary>
        /// Sends the full logs and reports progress from the 0.33 mark; halfway through, the
        /// progress argument is 0.33.
        /// </summary>
        private IEnumerator sendLogs(IIntroModel introModel)
        {
            LogManager logManager = _container.Resolve<LogManager>();
            AsyncProcess ap = logManager.sendLogs(SendLogController.SendLogType.FULL);
            while (!ap.isDone)
            {
                introModel.setProgressSource(ap, 0.33f, ap.progress * 0.66f);
                yield return null;
            }
            while (!ap.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Resolving the controller in the constructor only creates it; its init runs here, after
        /// authorization data is loaded.
        /// </summary>
        private void initResoursesController()
        {
            var resoursesController = _container.Resolve<IResourcesAccruingController>();
            resoursesController.init();
        }

        /// <summary>
        /// Refreshes data files with progress up to 0.33, then loads localization and every XML
        /// wrapper. A failed load logs the error, restores all files through the updater and tries
        /// once more, two attempts in all; after a second failure it carries on. The updater's
        /// URLs, signature key, client version and tester accounts are applied only when the update
        /// succeeded.
        /// </summary>
        private IEnumerator updateData(IIntroModel introModel)
        {
            IDataUpdater dataUpdater = _container.Resolve<IDataUpdater>();
            AsyncProcess ap = dataUpdater.update();
            while (!ap.isDone)
            {
                introModel.setProgressSource(ap, 0, ap.progress * 0.33f);
                yield return null;
            }
            while (!ap.isDone)
            {
                yield return null;
            }
            ILocalization localization = _container.Resolve<ILocalization>();
            const int ATTEMPT_COUNT = 2;
            for (int i = 0; i < ATTEMPT_COUNT; i++)
            {
                try
                {
                    localization.load();
                    _gameXML.load();
                    _paymentsXML.load();
                    _offersXML.load();
                    _specialOffersXML.load();
                    _actionsXML.load();
                    _tourXML.load();
                    _bannersXML.load();
                    _langsXML.load();
                    _advertismentXmlXml.load();
                    break;
                }
                catch (Exception ex)
                {
                    _log.logErrorFormat("cannot load model: {0}", i);
                    _log.logException(ex);
                    // restoreAll runs before the next attempt so the retry reads restored files.
                    dataUpdater.restoreAll();
                    continue;
                }
            }
            if (dataUpdater.succeeded)
            {
                _serverFacade.updateUrls(dataUpdater.logsUrl, dataUpdater.installsUrl);
                _httpService.updateSignature(dataUpdater.signatureKey);
                _purchasesManager.updateSignature(dataUpdater.signatureKey);
                _activeClientVersion = dataUpdater.activeClientVersion;
                string[] testerAccounts = dataUpdater.testerAccounts;
                _purchasesManager.setTesterAccounts(testerAccounts);
                _sManager.init();
            }
            else
            {
                // Without updater data the running version becomes the active one, so the version
                // check compares the running version with itself.
                _activeClientVersion = Application.version;
            }
            // Push notifications are initialized whether or not the update succeeded.
            _pushNotificationManager.init();
        }

        /// <summary>
        /// result becomes non-null only after authorizationSucceeded has run, so _user is ready
        /// before the succeeded callback; after a failure result stays null and the loop keeps
        /// waiting.
        /// </summary>
        private IEnumerator authorizeClient(System.Action succeeded = null)
        {
            object result = null;
            _serverFacade.authorize(res =>
                {
                    authorizationSucceeded(res);
                    result = res;
                }, 
                authorizationFailed, _flashVars.getVar(FlashVars.USER_ID).ToString());
            while (result == null)
            {
                yield return null;
            }
            if (succeeded != null)
            {
                succeeded();
            }
        }

        /// <summary>
        /// Sets the server-time baseline from the reply, builds the user, hands it to the popup
        /// manager, and applies any pending reward from the data updater exactly once by resetting
        /// it afterwards.
        /// </summary>
        private void authorizationSucceeded(object result)
        {
            JsonData resp = (JsonData)result;
            initFormAuth(resp);
            _user = _container.Resolve<IMUser>();
            _user.init(resp);
            _popupManager.InitUser(_user);
            IDataUpdater dataUpdater = _container.Resolve<IDataUpdater>();
            object userReward = dataUpdater.userReward;
            if (userReward != null)
            {
                setUserReward(userReward);
                dataUpdater.resetReward();
            }
        }

        /// <summary>
        /// An empty JSON array is logged and skipped; any other value, including a non-array, goes
        /// to the resources controller.
        /// </summary>
        private void setUserReward(object rewardData)
        {
            JsonData jData = (JsonData) rewardData;

            if (jData != null && jData.IsArray && jData.Count == 0)
            {
                Debug.LogError("User reward is empty!");
                return;
            }            

            var logSupport = _container.Resolve<IResourcesAccruingController>();
            logSupport.processResponse((JsonData) rewardData);
        }

        /// <summary>
        /// Uses the u.st value from the authorization reply as the server-time baseline, replacing
        /// the one from flash vars, and restarts the elapsed-time reference.
        /// </summary>
        private void initFormAuth(JsonData serverObj)
        {
            if (!JsonDataAdapter.hasOwnProperty(serverObj, "u"))
            {
                return;
            }
            JsonData userData = serverObj["u"];
            if (JsonDataAdapter.hasOwnProperty(userData, "st"))
            {
                serverTimeVr = (int)userData["st"];
                applicationStartTime = _time.getTimer() / 1000;
            }
        }

        /// <summary>
        /// The error window shows the raw error text.
        /// </summary>
        private void authorizationFailed(string error)
        {
            _log.logErrorFormat("AUTH_ERROR: {0}", error);
            _uiManager.showWindow(typeof(ErrorPopupWindow)).setData(new object[] { error });
        }

        /// <summary>
        /// Does nothing when no down panel view exists.
        /// </summary>
        public void updateTaskButton(int completedTaskCount)
        {
            if(TDownPanelView.instance == null)
            {
                return;
            }

            TDownPanelView.instance.updateTaskButton(completedTaskCount);
        }
        
        /// <summary>
        /// Queues the level popup for the given map and location; check1010 and replay are not set
        /// here.
        /// </summary>
        public void startGame(TMap map, TLocation location)
        {
            addCommand(new StartKitchenData() { map = map, location = location });
        }

        /// <summary>
        /// Reads _user, so it needs a completed authorization; the default -1 keeps the current
        /// level in processShop.
        /// </summary>
        public void startShop(int afterLocID = -1)
        {
            addCommand(
                new StartShopData()
                {
                    startKitchenData = new StartKitchenData
                    {
                        isShop = true,
                        shopAfterLocID = afterLocID,
                        mapId = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId),
                    }
                }
            );
        }

        public int getCommandCount { get { return _commands.Count; } }

        /// <summary>
        /// Commands run in the order they are added; several can be queued at once, for example a
        /// win window followed by a lottery.
        /// </summary>
        private void addCommand(object cmd)
        {
            _commands.Add(cmd);
        }

        /// <summary>
        /// Takes the oldest command, or returns null so gameProcess waits another frame.
        /// </summary>
        private object getCommand()
        {
            if (_commands.Count > 0)
            {
                object res = _commands[0];
                _commands.RemoveAt(0);
                return res;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string until localization has been resolved.
        /// </summary>
        public string getText(string name)
        {
            return _localization != null ? _localization[name] : string.Empty;
        }

        /// <summary>
        /// Only the first call with a value of 0 or more is stored and reported; -1 means nothing
        /// recorded yet. A first call with 3 stores 3, and later calls are ignored.
        /// </summary>
        public void firstAction(int firstAction_)
        {
            if (_firstAction >= 0)
            {
                return;
            }
            _firstAction = firstAction_;
            addStatistics("firstAction",new Dictionary<string, object>() { {"action", _firstAction}});
        }

        public void addStatistics(string evt,Dictionary<string , object> data = null, bool forseSend = false)
        {            
        }

        /// <summary>
        /// Friends are grouped by level as a string key, afresh at each call.
        /// </summary>
        public void initFriendsProgress()
        {
            // With no app friends list, the previous grouping is kept and no notification is
            // raised. Friends at levels 3, 3 and 5 give "3" with two entries and "5" with one.
            if (user.appFriends == null)
            {
                return;
            }
            friendsMapProgress.Clear();
            foreach (BaseUser baseUser in user.appFriends)
            {
                List<BaseUser> mapFriendsCount;               
                if (!friendsMapProgress.TryGetValue(baseUser.level.ToString(), out mapFriendsCount))
                {
                    friendsMapProgress.Add(baseUser.level.ToString(), new List<BaseUser>());
                    friendsMapProgress[baseUser.level.ToString()].Add(baseUser);
                }
                else
                {
                    friendsMapProgress[baseUser.level.ToString()].Add(baseUser);
                }
            }
            WindowModelHelper.safeCall(OnChanged, field_friendsProgressUpdate);
        }
        private void initializationAdapter()
        {
            // HTTP_SERVER_UNIXTIME defaults to 0; a positive value becomes the baseline, otherwise
            // local unix time is used. A non-numeric value makes int.Parse throw FormatException.
            int st = int.Parse(_flashVars.getVar(FlashVars.HTTP_SERVER_UNIXTIME, 0).ToString());
            
            serverTimeVr = (st > 0) ? st : _time.unixTimeStamp();
            applicationStartTime = _time.getTimer() / 1000;
        }

        /// <summary>
        /// Baseline plus seconds elapsed since it was taken: with a baseline of 1000000, a start
        /// timer of 5000 and a current timer of 65000, the result is 1000000 + 65 - 5 = 1000060.
        /// </summary>
        public int serverTime
        {
            get
            {
                return (int)(serverTimeVr + _time.getTimer() / 1000 - applicationStartTime);
            }
        }

        /// <summary>
        /// Delegates to the game XML wrapper, so it only works after updateData has loaded it.
        /// </summary>
        public XmlNode getLocation(string locationId, bool isBonusLevel = false)
        {
            return gameXML.getLocation(locationId, isBonusLevel);
        }
        #region update MAPS
        /// <summary>
        /// Passes false as the navigator's second argument.
        /// </summary>
        public void updateMapsLocations(bool levelComplete = false)
        {
            TMapNavigator nav = _container.Resolve<TMapNavigator>();
            nav.updateMapsLocations(levelComplete, false);
        }
        #endregion


        /// <summary>
        /// Opens the bank only when the online check passes; the flag tells the bank model whether
        /// gold is the missing currency.
        /// </summary>
        public void showNoValuteAlert(bool valuteIsGold = true)
        {
            OnlineChecker.checkOnline(() =>
            {
                Window newWindow = _uiManager.showWindow(typeof(TBank));
                ((IBankModel)newWindow.model).setData(valuteIsGold);           
            });
        }

        public void Tick()
        {
        }

        /// <summary>
        /// Offers 1008, 1015 and 1016 hide the start offer when one exists; any other id is
        /// ignored.
        /// </summary>
        public void updateOffersVisability(string offerId)
        {
            switch (offerId)
            {
                case "1008":
                case "1015":
                case "1016":
                    if (TStartOffer.instance)
                        TStartOffer.instance.hide();
                    break;
            }
        }
        
    }
}
