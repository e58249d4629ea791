/*
 * Registers the game's services with the Zenject container when the installer runs, so each class
 * that asks for an interface or type receives the implementation named here. Most services are
 * singletons shared by the whole app, while model, shop and character types are transient so every
 * request gets a fresh object. Values passed through WithArguments are constructor inputs the
 * container cannot resolve itself, mostly config file paths. Private helper methods group the
 * loader, adapter, log and purchase bindings.
 */
using System;
using System.Xml;
using advertising;
using analytics;
using app;
using buy;
using Engine;
using Engine.Bindings;
using Engine.Cache;
using Engine.DataUpdater;
using Engine.FileSystem;
using Engine.Guid;
using Engine.Localization;
using Engine.Net;
using Engine.Time;
using LogSupport;
using LogSupport.Logs;
using itemsLib;
using kitchenLib;
using Kitchen;
using LitJson;
using mapLib;
using Models;
using Net;
using Payments;
using PopupManagers;
using Purchases;
using Purchases.Validators;
using Server;
using sound;
using Social;
using stat;
using UnityEngine;
using Xmls;
using Zenject;
using Logger = LogSupport.Logger;
using notifications;
using shop;
using tutorialLib;
using ui;
using utils;

public class ProjectInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        //server
        Container.Bind<ICoroutineHost>().To<CoroutineHost>().FromNewComponentOn(gameObject).AsSingle();
        Container.Bind<ISocialManager>().To<SocialManager>().AsSingle();
        Container.Bind<ISyncProgressManager>().To<SyncProgressManager>().AsSingle();
        Container.Bind<ICheckConnectionHelper>().To<CheckConnectionHelper>().AsSingle();
        Container.Bind<IBaseSocialNetwork>().To<BaseSocialNetwork>().AsSingle();
        Container.Bind<ITFriends>().To<TFriends>().AsSingle();

        //logs
        Container.Bind<ILog>().To<Log>().AsSingle();
        bindLoaders();
        // ResourceManager gets a config file path and the asset-bundle root folder as constructor
        // arguments; Library and other consumers load their data through this one shared instance.
        Container.Bind<IResourceManager>().To<ResourceManager>().AsSingle().WithArguments("config/resourceManager.json", "Assets/ResourcesForAssetBundles/");

        //ui
        Container.Bind<ISceneLoader>().To<SceneLoader>().AsSingle();
        Container.Bind<ISceneManager>().To<SceneManager>().AsSingle().WithArguments("config/sceneManager.json");
        // FromComponentInNewPrefabResource instantiates the prefab at this Resources path once and
        // serves its component as IUIView; the sound, purchases and log managers are created the
        // same way.
        Container.Bind<IUIView>().FromComponentInNewPrefabResource("UI/UIView").AsSingle();
        Container.Bind<IUIManager>().To<UIManager>().AsSingle();
        Container.Bind<UIBinder>().AsSingle().WithArguments("config/ui.json");
        Container.Bind<TutorialManager>().AsSingle();
        Container.Bind<Tutorial>().AsSingle();
        Container.Bind<TOfferBuyAgain>().AsSingle();

        //file system
        Container.Bind<IFileSystem>().To<StdFileSystem>().AsSingle();
        Container.Bind<ILanguageSource>().To<LanguageSource>().AsSingle();
        Container.Bind<IFileCache>().To<FileCache>().AsSingle().WithArguments(string.Empty);
        Container.Bind<ILocalization>().To<Localization>().AsSingle().WithArguments("config/");

        //random
        Container.Bind<IRandom>().To<Engine.Random>().AsSingle();

        //network
        Container.Bind<NetConfig>().AsSingle().WithArguments("config/networkConfiguration.json");
        Container.Bind<IReachability>().To<Reachability>().AsSingle();
        Container.Bind<IDataUpdater>().To<DataUpdater>().AsSingle().WithArguments("config/updatableFiles.json");
        Container.Bind<FlashVars>().AsSingle();

        bindAdapters();

        Container.Bind<IUserGuidProvider>().To<UserGuidProvider>().AsSingle();
        Container.Bind<IAdvertisingIdentifierProvider>().To<AdvertisingIdentifierProvider>().AsSingle();
        Container.Bind<IURLRequestExecutor>().To<URLRequestExecutor>().AsSingle().WithArguments(true);
        Container.Bind<IURLLoader>().To<URLLoader>().AsSingle();
        Container.Bind<IHTTPService>().To<HTTPService>().AsSingle();
        Container.Bind<IServerFacade>().To<ServerFacade>().AsSingle();
        Container.Bind<ILocalServer>().To<LocalServer>().AsSingle();
        Container.Bind<IDownloadManager>().To<DownloadManager>().AsSingle();

        // BindInterfacesTo registers Game under every interface it implements, all resolving to
        // one shared instance; the concrete Game type itself is not bound, so consumers must ask
        // for an interface.
        Container.BindInterfacesTo<Game>().AsSingle();
        Container.Bind<ITime>().To<Engine.Time.Time>().AsSingle();
        Container.Bind<ITimersManager>().To<TimersManager>().AsSingle();

        Container.Bind<GameXmlWrapper>().AsSingle();
        Container.Bind<OffersXmlWrapper>().AsSingle();
        Container.Bind<ActionsXmlWrapper>().AsSingle();
        Container.Bind<TournamentXmlWrapper>().AsSingle();
        Container.Bind<BannersXmlWrapper>().AsSingle();
        Container.Bind<PaymentsXmlWrapper>().AsSingle();
        Container.Bind<SpecialOffersWrapper>().AsSingle();
        Container.Bind<LangsXmlWrapper>().AsSingle();
        Container.Bind<AdvertismentXmlWrapper>().AsSingle();
        Container.Bind<IShowPopupManager>().To<ShowPopupManager>().AsSingle();
        Container.Bind<FakeOpeningItemUtil>().AsSingle();
        // The 17 is handed to TMapNavigator's constructor as an argument rather than resolved from
        // the container.
        Container.Bind<TMapNavigator>().AsSingle().WithArguments(17);
        Container.Bind<TBuildingNavigation>().AsSingle();
        // In each BindFactory the leading type parameters are the Create arguments, the next is
        // the product and the last is the factory; for example TMapFactory.Create(int) builds a
        // TMap with its other dependencies injected.
        Container.BindFactory<int, TMap, TMapFactory>();
        Container.BindFactory<TMap, int, bool, TLocation, TLocationFactory>();
        Container.BindFactory<int, XmlNode, Post, PostFactory>();
        Container.BindFactory<JsonData, MMap, MMapFactory>();
        Container.BindFactory<int, JsonData, bool, MLocation, MLocationFactory>();
        // The map-view factory is exposed only through ITMapViewFactory, so consumers depend on
        // the interface while MapViewViewFactory builds a TMapView from an int.
        Container.BindFactoryCustomInterface<int, TMapView, MapViewViewFactory, ITMapViewFactory>();
        Container.BindFactory<TPlayerZonesController, TMap, int, TFloor, TFloorFactory>();
        // Transient bindings create a new object on each injection, so items, devices, kitchens,
        // characters, shops and buy flows each keep their own state instead of sharing one.
        Container.Bind<TItem>().AsTransient();
        Container.Bind<TItemDevice>().AsTransient();
        Container.Bind<IPosts>().To<Posts>().AsSingle();
        Container.Bind<IUnlocksAll>().To<UnlocksAll>().AsSingle();

        // Library's configName parameter receives the library config path, while its
        // IResourceManager and ILog come from the singletons bound above, so the item map is read
        // through the same ResourceManager.
        Container.Bind<ILibrary>().To<Library>().AsSingle().WithArguments("config/library.json");
        // TPlayerZonesController is transient and is also a TFloorFactory argument, so a caller
        // creating a floor passes the specific controller it holds.
        Container.Bind<TPlayerZonesController>().AsTransient();
        Container.Bind<IMUser>().To<MUser>().AsSingle();
        Container.Bind<TSounds>().AsSingle();
        Container.Bind<SoundController>().AsSingle();
        Container.Bind<ISoundManager>().FromComponentInNewPrefabResource("Sound/SoundManager").AsSingle();
        Container.Bind<AdsViewController>().AsSingle();
        Container.Bind<StatisticsManagerBriviRio>().AsSingle();
        Container.Bind<mwUtils>().AsSingle();
        Container.Bind<TKitchen>().AsTransient();
        Container.Bind<TPlayer>().AsSingle();
        Container.Bind<TMyPers>().AsTransient();
        Container.Bind<TGuest>().AsTransient();
        Container.Bind<UnlockLocation>().AsTransient();
        Container.Bind<Buy>().AsTransient();
        Container.Bind<StartWindowsStack>().AsSingle();
        Container.Bind<OfferLoader>().AsSingle();
        Container.Bind<TNewShop>().AsTransient();
        Container.Bind<TShopDevice>().AsTransient();
        Container.Bind<ProgressTransfer>().AsSingle();
        Container.Bind<InstallController>().AsSingle();
        Container.Bind<CookBookDataModel>().AsSingle();
        Container.Bind<IPushNotificationManager>().To<PushNotificationManager>().AsSingle();
        bindLogSystem();
        bindPurchases();
    }

    private void bindPurchases()
    {
        // The purchases manager is a component on a prefab loaded from the payments/aip resource
        // path, created once.
        Container.Bind<IPurchasesManager>().FromComponentInNewPrefabResource("payments/aip").AsSingle();
        Container.Bind<IPurchaseResponsesManager>().To<PurchaseResponsesManager>().AsSingle();
        Container.Bind<IValidationQueue>().To<ValidationQueue>().AsSingle().WithArguments(string.Empty);
        Container.Bind<IValidationQueueProcessor>().To<ValidationQueueProcessor>().AsSingle();

        // Four RewardParser bindings share one contract, so each carries an id; consumers must
        // inject with the matching id, because a RewardParser request without an id matches none
        // of them.
        Container.Bind<RewardParser>().WithId("offers").To<OffersRewardParser>().AsSingle();
        Container.Bind<RewardParser>().WithId("actions").To<ActionsRewardParser>().AsSingle();
        Container.Bind<RewardParser>().WithId("game").To<ChestsRewardParser>().AsSingle();
        Container.Bind<RewardParser>().WithId("purchase").To<PurchaseRewardParser>().AsSingle();
        
        // The validator and sandbox detector types are held in Type variables and bound with the
        // non-generic To(Type); AndroidPurchaseValidator and SandboxDetectorIDFABased are used on
        // every platform.
        Type validatorType = typeof(AndroidPurchaseValidator);
        Type sandboxDetectorType = typeof(SandboxDetectorIDFABased);

        Container.Bind<IPurchaseValidator>().To(validatorType).AsSingle();
        Container.Bind<SandboxDetector>().To(sandboxDetectorType).AsSingle();   
    }

    private void bindLogSystem()
    {
        Container.Bind<LogManager>().FromComponentInNewPrefabResource("logManager").AsSingle();
        // The two Logger bindings are told apart by id and get "logs" or "resLogs" as a
        // constructor argument; being transient, each injection point receives its own Logger.
        Container.Bind<Logger>().WithId("fullLogsLogger").To<Logger>().AsTransient().WithArguments("logs");
        Container.Bind<Logger>().WithId("resLogsLogger").To<Logger>().AsTransient().WithArguments("resLogs");

        // The codec is chosen once, when bindings install, from the running player's platform:
        // iPhone and Android players get LogCodecZ, anything else, such as the editor, gets
        // LogCodecText.
        Type logCodecType = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ?
            typeof(LogCodecZ) : typeof(LogCodecText);
        Container.Bind<LogCodec>().To(logCodecType).AsTransient();
        Container.Bind<SendLogController>().To<SendLogController>().AsSingle();
        Container.Bind<IResourcesAccruingController>().To<ResourcesAccruingController>().AsSingle();
    }

    private void bindAdapters()
    {
        // Every ISocialNetwork request is served by the single FacebookAdapter instance.
        Container.Bind<ISocialNetwork>().To<FacebookAdapter>().AsSingle();
    }

    private void bindLoaders()
    {
        Container.Bind<IResourceLoader>().To<ResourceLoader>().AsSingle();
        Container.Bind<IBundleLoader>().To<BundleLoader>().AsSingle();
    }
}
