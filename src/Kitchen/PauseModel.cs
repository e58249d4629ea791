/*
 * Backs the in-kitchen pause window: it pauses the game and the kitchen when opened, keeps the
 * sound and music switches on TSounds, and sends exit and replay choices to the main game model as
 * KitchenResult values. It also copies the user's counts of three in-game boosters into
 * properties. Each of these raises OnChanged with the field name, old value and new value when a
 * count actually changes. Boosters are bought through a resolved buy.Buy job whose callback reads
 * the counts again. setData must run before gotoMap or replay, since both use the main game model
 * it stores.
 */
using Engine;
using Zenject;
using buy;
using System;
using Engine.Localization;
using itemsLib;
using Models;
using utils;
using Xmls;
using kitchenLib;
using app;

namespace Kitchen
{
    public class PauseModel : IPauseModel
    {
        private readonly IUIManager _uiManager;
        private readonly IMUser _user;
        private readonly GameXmlWrapper _gameXml;
        private readonly ILog _log;
        private readonly ILocalization _localization;
        private readonly DiContainer _container;
        private readonly TSounds _tSounds;
        /// <summary>
        /// Set only through setData, never by the constructor, so it is null until then.
        /// </summary>
        private IMainGameModel _mainGameModel;

        /// <summary>
        /// The field_ constants are the first argument passed to OnChanged, letting a listener tell
        /// which property changed.
        /// </summary>
        public const string field_cantBuyItem = "cantBuyItem";
        /// <summary>
        /// Item the user tried to buy before unlocking it; it stays non-null only briefly, because
        /// PausePresenter resets it to null after showing the tooltip.
        /// </summary>
        private MItem _cantBuyItem;

        public const string field_instantDishCount = "instantDishCount";
        private int _instantDishCount;

        public const string field_instantCookCount = "instantCookCount";
        private int _instantCookCount;

        public const string field_heartBlastCount = "heartBlastCount";
        private int _heartBlastCount;

        public PauseModel(IUIManager uiManager, IMUser user, GameXmlWrapper gameXML, ILog log, ILocalization localization,
            TSounds tsounds, DiContainer container)
        {
            _uiManager = uiManager;
            _user = user;
            _gameXml = gameXML;
            _log = log;
            _localization = localization;
            _tSounds = tsounds;
            _container = container;
        }

        public int level { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void setData(IMainGameModel mainGameModel)
        {
            _mainGameModel = mainGameModel;
        }

        /// <summary>
        /// Exit to the map is offered only above user level 7; for example level 8 enables it while
        /// level 7 does not.
        /// </summary>
        public bool isExitEnabled => _user.level > 7;

        public bool GetSoundPrefs()
        {
            return _tSounds.soundsOn;
        }

        public bool GetMusicPrefs()
        {
            return _tSounds.musicOn;
        }

        public void ToggleMuteSounds()
        {
            _tSounds.soundsOn = !_tSounds.soundsOn;
        }

        public void ToggleMuteMusic()
        {
            _tSounds.musicOn = !_tSounds.musicOn;
        }

        /// <summary>
        /// The running kitchen, if there is one, is told the location failed before the main game
        /// model is told the player left the level.
        /// </summary>
        public void gotoMap()
        {
            if (TKitchen.instance != null)
            {
                TKitchen.instance.locationFailed();
            }

            _mainGameModel.kitchenFinished(new KitchenResult {type = "EXIT_FROM_LEVEL"});
        }

        public void replay()
        {
            _mainGameModel.kitchenFinished(new KitchenResult {type = "RESULT_REPLAY"});
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        /// <summary>
        /// stateOn is not read: Music and Sound flip whatever the current setting is, and the
        /// animation and fullscreen options do nothing here.
        /// </summary>
        public void optionChanged(Option option, bool stateOn)
        {
            switch (option)
            {
                case Option.AnimationLevel:
                    break;
                case Option.AnimationMap:
                    break;
                case Option.Fullscreen:
                    break;
                case Option.Music:
                    ToggleMuteMusic();
                    break;
                case Option.Sound:
                    ToggleMuteSounds();
                    break;
            }
        }

        /// <summary>
        /// Booster counts are refreshed before pausing, so the view gets current values as soon as
        /// the window opens.
        /// </summary>
        public void init()
        {
            checkBoosterButtons();
            Game.instance.paused = true;
            TKitchen.instance.paused = true;
        }

        /// <summary>
        /// While the kitchen reports instantDish, nothing is unpaused and both Game and the kitchen
        /// stay paused; with no kitchen instance, only Game is unpaused.
        /// </summary>
        public void destroy()
        {
            if (TKitchen.instance != null)
            {
                if (TKitchen.instance.instantDish)
                {
                    return;
                }

                TKitchen.instance.paused = false;
            }

            Game.instance.paused = false;
        }

        public void ingameBoosterBuy(int boosterId)
        {
            var mItem = _user.items.find(boosterId);
            // A booster whose xml level is above the user's highest opened level is not bought;
            // for example level 12 with maxOpenLevelId 10 sets cantBuyItem and returns.
            if (_user.maxOpenLevelId < mItem.xml.attrAsInt("level"))
            {
                cantBuyItem = mItem;
                return;
            }

            // The in-game item xml is wrapped in an ItemData tagged "pack" and bound to the user's
            // item, then handed to a freshly resolved Buy job that calls checkBoosterButtons when
            // it finishes.
            var item = _gameXml.getIngameItem(boosterId);
            var itemData = new ItemData(item, _localization, "pack");
            itemData.item = mItem;

            var buyJob = _container.Resolve<buy.Buy>();
            buyJob.item(itemData, checkBoosterButtons);
        }

        private void checkBoosterButtons()
        {
            // Visits every child of the ingameItems node and refreshes the count for its id.
            _gameXml["ingameItems"].foreachChild(item => { refreshBoosterButtons(item.attrAsInt("id")); });
        }

        /// <summary>
        /// Copies the user's count for one booster into its property; any id other than the three
        /// listed is ignored, so no setter runs and no OnChanged is raised.
        /// </summary>
        private void refreshBoosterButtons(int id)
        {
            var item = _user.items.find(id);
            int count = item.count;
            switch (id)
            {
                case 30203:
                {
                    heartBlastCount = count;
                    break;
                }

                case 30205:
                {
                    instantDishCount = count;
                    break;
                }
                
                case 30204:
                {
                    instantCookCount = count;
                    break;
                }
            }
        }

        /// <summary>
        /// This setter and the three below raise OnChanged only when the value differs, passing old
        /// then new value; setting the same value twice gives one notification.
        /// </summary>
        public MItem cantBuyItem
        {
            get => _cantBuyItem;
            set
            {
                if (_cantBuyItem != value)
                {
                    var oldValue = _cantBuyItem;
                    _cantBuyItem = value;
                    WindowModelHelper.safeCall(OnChanged, field_cantBuyItem, oldValue, _cantBuyItem);
                }
            }
        }

        public int instantDishCount
        {
            get => _instantDishCount;
            set
            {
                if (_instantDishCount != value)
                {
                    var oldValue = _instantDishCount;
                    _instantDishCount = value;
                    WindowModelHelper.safeCall(OnChanged, field_instantDishCount, oldValue, _instantDishCount);
                }
            }
        }

        public int instantCookCount
        {
            get => _instantCookCount;
            set
            {
                if (_instantCookCount != value)
                {
                    var oldValue = _instantCookCount;
                    _instantCookCount = value;
                    WindowModelHelper.safeCall(OnChanged, field_instantCookCount, oldValue, _instantCookCount);
                }
            }
        }

        public int heartBlastCount
        {
            get => _heartBlastCount;
            set
            {
                if (_heartBlastCount != value)
                {
                    var oldValue = _heartBlastCount;
                    _heartBlastCount = value;
                    WindowModelHelper.safeCall(OnChanged, field_heartBlastCount, oldValue, _heartBlastCount);
                }
            }
        }
    }
}
