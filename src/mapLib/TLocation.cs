/*
 * Holds the observable display state of one map door, for either a regular level or a bonus level,
 * and turns a press on it into moving the character and starting the game. Zenject builds it with
 * its map, id and bonus flag and then calls init. init resolves the MLocation model, picks the
 * door type, sets the label or countdown, and derives lock, door and star state through
 * updateContent. Each property setter raises OnChanged with its field name and its old and new
 * values. Bonus doors run a timer that refreshes the countdown and hides the door when time runs
 * out, and free stops that timer.
 */
using Models;
using Zenject;
using System;
using Engine.Time;
using UnityEngine;
using LitJson;
using Debug = UnityEngine.Debug;
using Kitchen;
using utils;
using app;
using Engine.Localization;
using advertising;
using Engine;

namespace mapLib
{
    public class TLocation : IObservable
    {
        #region CONSTANTS

        public static string NAME = nameof(TLocation);

        /// <summary>
        /// The owning map. Its playerZone moves the character to this door, and it is passed to
        /// startGame.
        /// </summary>
        public readonly TMap map;

        /// <summary>
        /// Zero-based level index. The label shows id + 1, and for regular doors this value is
        /// compared against the user's level limits in updateContent.
        /// </summary>
        public int id { get; private set; } //ID

        /// <summary>
        /// doorState values, assigned by updateContent.
        /// </summary>
        public const int CLOSED_STATE = 1; //is closed state

        public const int OPEN_STATE = 2; //is opened state

        /// <summary>
        /// Receives (field name, old value, new value) from every setter in this class, invoked
        /// through WindowModelHelper.safeCall.
        /// </summary>
        public Action<string, object, object> OnChanged { get; set; }

        #endregion

        [Inject]
        IMUser _user;

        [Inject]
        MLocationFactory _locationFactory;

        [Inject]
        IUIManager _uiManager;

        [Inject] private readonly tutorialLib.Tutorial _tutorial;
        [Inject] private readonly ILanguageSource _languageSource;
        [Inject] private readonly ITimersManager _timersManager;
        [Inject] private readonly ILocalization _localization;
        [Inject] private readonly AdsViewController _adsViewController;
        [Inject] private readonly IGame _game;
        [Inject] private readonly ILog _log;


        public bool isLocked => _isLocked;
        public bool isBonusLevel => _isBonusLevel;


        /// <summary>
        /// The model behind this door. For bonus doors it is created by the factory from the user's
        /// bonus data; otherwise it is the user's map entry with the same id. activedDate drives
        /// the countdown, xml drives the door type and stars drives the star flags.
        /// </summary>
        public MLocation location;

        /// <summary>
        /// Non-null only while a countdown runs. free clears it and detaches the language handler
        /// only when it was set.
        /// </summary>
        Timer _timer;

        bool _isLocked = false;
        bool _isBonusLevel;

        /// <summary>
        /// Only stores the arguments. The injected services exist only once Zenject calls init, so
        /// nothing else is computed here.
        /// </summary>
        public TLocation(TMap map, int id, bool isBonusLevel)
        {
            this.map = map;
            this.id = id;
            _isBonusLevel = isBonusLevel;
        }

        /// <summary>
        /// Runs after injection. location must be resolved first, because setDoorType reads its xml
        /// and updateContent reads its stars.
        /// </summary>
        [Inject]
        public void init()
        {
            // Fetched for every door but used only by bonus doors. It seeds the factory-made
            // model, and when null it marks a bonus door as locked in updateContent.
            var o = _user.getBonusLevelData(id);

            location = (isBonusLevel) ? _locationFactory.Create(id, o, true) : _user.map.findLocation(id);

            setDoorType();

            if (!isBonusLevel)
            {
                // The label is one-based, so id 0 shows "1".
                levelNumber = (id + 1).ToString();
            }
            else
            {
                levelNumber = string.Empty;

                // Remaining time in server-time units. Example: activedDate 5000 and serverTime
                // 2000 give 3000, which is formatted into text and starts the timer.
                var time = location.activedDate - _game.serverTime;

                if (o != null && time > 0)
                {
                    timerText = createTimerText(time);
                    timerVisible = true;
                    // Each timer event calls timerHandler, which rebuilds the text or hides the
                    // door.
                    _timer = _timersManager.createTimer(60000, 0);
                    _timer.onTimer += timerHandler;
                    _timer.start();
                }
                else
                {
                    // With no bonus data or no time left, the door is hidden and no timer runs.
                    visible = false;
                }
            }

            updateContent(o);

            // Attached for every bonus door so the countdown text can be rebuilt in a newly chosen
            // language.
            if (isBonusLevel)
                _languageSource.OnChanged += OnLanguageChange;
        }

        /// <summary>
        /// Only an activeLanguage change is handled. It reruns timerHandler to rebuild the
        /// countdown in the new language, and only while a timer exists.
        /// </summary>
        private void OnLanguageChange(string fieldName, object arg2, object arg3)
        {
            switch (fieldName)
            {
                case "activeLanguage":
                    if (_timer != null)
                    {
                        timerHandler(TimerEvent.TIMER);
                    }

                    break;
            }
        }

        /// <summary>
        /// A bonus door is locked only when data is null. A regular door is locked when id exceeds
        /// the smallest of level, postBlockLevel and unlockBlockLevel. Example: with 10, 8 and 12
        /// the limit is 8, so id 9 is locked and id 8 is not.
        /// </summary>
        void updateContent(JsonData data)
        {
            _isLocked =
                isBonusLevel ? data == null : id > Mathf.Min(_user.level, _user.postBlockLevel, _user.unlockBlockLevel);

            // Only the user's current level, or any unlocked bonus door, shows open with stars
            // hidden. All other doors stay closed and show their stars.
            if (_isLocked == false && (id == _user.level || isBonusLevel))
            {
                doorState = OPEN_STATE;
                starsVisible = false;
            }
            else
            {
                doorState = CLOSED_STATE;
                starsVisible = true;
            }

            lockVisible = _isLocked;

            updateStars(location.stars);
        }

        /// <summary>
        /// Applies fresh bonus data. Null is ignored. Otherwise the door becomes visible, the model
        /// is updated, and any running timer is replaced.
        /// </summary>
        public void update(JsonData data)
        {
            if (data == null) return;
            visible = true;

            location.update(data);
            // Called before the new timer is created so the old timer is stopped and both handlers
            // are detached, which prevents handlers from being attached twice.
            free();
            _timer = _timersManager.createTimer(60000, 0);
            _timer.onTimer += timerHandler;
            _timer.start();

            if (isBonusLevel)
                _languageSource.OnChanged += OnLanguageChange;

            updateContent(data);
            // An immediate tick shows the countdown without waiting for the first timer event. It
            // also hides the door at once if the time is already up.
            timerHandler(TimerEvent.TIMER);
        }

        /// <summary>
        /// Locked doors are skipped. When the remaining time reaches zero or below, the door is
        /// hidden and free stops the timer.
        /// </summary>
        void timerHandler(TimerEvent evt)
        {
            if (_isLocked) return;

            var time = location.activedDate - _game.serverTime;

            if (time <= 0)
            {
                visible = false;
                free();
                return;
            }

            timerText = createTimerText(time);
            timerVisible = true;
        }

        /// <summary>
        /// DateFormater returns the duration parts joined by '^'. Splitting them gives the
        /// arguments for the localized format, and a format with more placeholders than parts makes
        /// string.Format throw FormatException.
        /// </summary>
        string createTimerText(long time)
        {
            var text = _localization["BONUS_DOOR_TIMER_FORMAT"];
            var str = DateFormater.getFormatedDuration(time, "^");

            var args = str.Split('^');

            return string.Format(text, args);
        }

        /// <summary>
        /// A second call does nothing, because _timer is already null after the first.
        /// </summary>
        public void free()
        {
            if (_timer != null)
            {
                _timer.stop();
                _timer.onTimer -= timerHandler;
                _timer = null;

                if (isBonusLevel)
                    _languageSource.OnChanged -= OnLanguageChange;
            }
        }

        /// <summary>
        /// Follows the same path as a real press, including the lock check.
        /// </summary>
        public void fakePressOnLocation()
        {
            onPress();
        }

        /// <summary>
        /// Passes no completion callback, so arriving at the door starts nothing.
        /// </summary>
        public void MoveCharacterInBackground()
        {
            map.playerZone.gotoLevel(this, null);
        }

        /// <summary>
        /// A locked door only logs. A location without xml shows the new-level message box. A bonus
        /// door moves straight to its door and starts on arrival. A regular door is refused when
        /// its code exceeds postBlockLevel; otherwise its code becomes the target and current level
        /// before the character moves.
        /// </summary>
        public void onPress()
        {
            if (_isLocked)
            {
                _log.log("LOCKED");
                return;
            }

            if (location.xml == null)
            {
                _uiManager.showWindow(typeof(TMessageBoxWindow), -1, null)
                    .setData(_localization["NEW_LEVEL_TITLE"], _localization["NEW_LEVEL"], null);
            }
            else
            {
                if (isBonusLevel)
                {
                    _log.log("KITCHEN START");
                    map.playerZone.gotoLevel(this, onMoveComplete);
                    return;
                }

                if (location.code > _user.postBlockLevel)
                {
                    _log.log("CODE");
                    return;
                }

                if (!isBonusLevel && TChestIcon.instance != null)
                {
                    TChestIcon.instance.updateState(location.code);
                }

                // Both values are set before the move begins, so they are in place when
                // onMoveComplete starts the game.
                TPlayerZonesController.goToLevel = location.code;
                _user.currentLevelId = location.code;

                WindowModelHelper.safeCall(Game.instance.OnChanged,
                    "CHECK_SHOP_BUTTON_ANIMATION", null, null);

                map.playerZone.gotoLevel(this, onMoveComplete);
            }
        }
        
        /// <summary>
        /// Arrival starts nothing unless exactly one window is open, the tutorial is hidden and no
        /// kitchen instance exists. For the user's current level above 13, the first arrival shows
        /// an offer-wall reward (when one is available and positive) or the cookbook, and the game
        /// starts from its callback. Once AutoShowedFirstTime is set, the game starts directly.
        /// </summary>
        void onMoveComplete()
        {
            if ( _uiManager.openCount != 1 || _tutorial.Visible || kitchenLib.TKitchen.instance != null)
               return;
           
            if (id == _user.level && _user.level > 13)
            {
                if (Game.instance.CookBook.AutoShowedFirstTime)
                {
                    _game.startGame(map, this);
                    return;
                }

                Debug.LogFormat("OW enable ={0}, reward = {1}", 
                    MonetizedAdsController.instance.isOfferWallRewardAvailable(), MonetizedAdsController.instance.offerWallReward());

                // The game starts from the reward window's callback, and offerWallGot is called
                // right after the window is shown.
                if (MonetizedAdsController.instance.isOfferWallRewardAvailable() &&
                    MonetizedAdsController.instance.offerWallReward() > 0)
                {
                    _adsViewController.showOfferWallReward(MonetizedAdsController.instance.offerWallReward(),
                        () => { _game.startGame(map, this); });
                    MonetizedAdsController.instance.offerWallGot();
                }
                else
                {
                    showCookBook();
                }
            }
            else
            {
                _game.startGame(map, this);
            }
        }

        /// <summary>
        /// The game starts from the cookbook window's callback. The flag is set at once so later
        /// arrivals skip the cookbook.
        /// </summary>
        private void showCookBook()
        {
            _uiManager.showWindow(typeof(CookBookWindow), -1,
                (w, o) => { _game.startGame(map, this); });
            Game.instance.CookBook.AutoShowedFirstTime = true;
        }
        

        /// <summary>
        /// The first matching rule wins: bonus, then lost clients in mans, then an essential
        /// recipe, then a time limit, otherwise conventional. Example: a level with mans lost 2 and
        /// time 60 is lostClients, because that check comes first.
        /// </summary>
        void setDoorType()
        {
            if (isBonusLevel)
                doorType = DoorType.bonus;
            else if (location.xml["mans"].attrAsInt("lost") > 0)
                doorType = DoorType.lostClients;
            else if (location.xml["recipes"].attrAsInt("essentialId") > 0)
                doorType = DoorType.essential;
            else if (location.xml.attrAsInt("time") > 0)
                doorType = DoorType.time;
            else
                doorType = DoorType.conventional;
        }

        #region INTERNAL FIELDS

        /// <summary>
        /// Field names sent as the first OnChanged argument by the matching setters.
        /// </summary>
        public const string field_doorState = "doorState";
        int _doorState;

        private const string field_doorType = "doorType";
        private DoorType _doorType;

        public const string field_visible = "visible";
        public const string field_lockVisible = "lockVisible";
        public const string field_levelNumber = "levelNumber";
        public const string field_timerVisible = "timerVisible";
        public const string field_timerText = "timerText";
        public const string field_starsVisible = "starsVisible";
        public const string field_star0 = "star0";
        public const string field_star1 = "star1";
        public const string field_star2 = "star2";

        /// <summary>
        /// Like every setter below, this raises OnChanged even when the value is unchanged.
        /// </summary>
        public int doorState
        {
            get { return _doorState; }
            set
            {
                var oldVal = _doorState;
                _doorState = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_doorState, oldVal, _doorState);
            }
        }

        public DoorType doorType
        {
            get { return _doorType; }
            set
            {
                var oldVal = _doorType;
                _doorType = value;
                WindowModelHelper.safeCall(OnChanged, field_doorType, oldVal, _doorType);
            }
        }

        /// <summary>
        /// Starts true, so a door stays shown until init or timerHandler hides it.
        /// </summary>
        private bool _visible = true;

        public bool visible
        {
            get { return _visible; }
            set
            {
                bool oldVal = _visible;
                _visible = value;
                WindowModelHelper.safeCall(OnChanged, field_visible, oldVal, _visible);
            }
        }

        private bool _lockVisible = true;

        public bool lockVisible
        {
            get { return _lockVisible; }
            set
            {
                bool oldVal = _lockVisible;
                _lockVisible = value;
                WindowModelHelper.safeCall(OnChanged, field_lockVisible, oldVal, _lockVisible);
            }
        }

        string _levelNumber;

        public string levelNumber
        {
            get { return _levelNumber; }
            set
            {
                string oldVal = _levelNumber;
                _levelNumber = value;
                WindowModelHelper.safeCall(OnChanged, field_levelNumber, oldVal, _levelNumber);
            }
        }

        private bool _timerVisible;

        public bool timerVisible
        {
            get { return _timerVisible; }
            set
            {
                bool oldVal = _timerVisible;
                _timerVisible = value;
                WindowModelHelper.safeCall(OnChanged, field_timerVisible, oldVal, _timerVisible);
            }
        }

        private string _timerText;

        public string timerText
        {
            get { return _timerText; }
            set
            {
                string oldVal = _timerText;
                _timerText = value;
                WindowModelHelper.safeCall(OnChanged, field_timerText, oldVal, _timerText);
            }
        }


        private bool _starsVisible = true;

        public bool starsVisible
        {
            get { return _starsVisible; }
            set
            {
                var oldVal = _starsVisible;
                _starsVisible = value;
                WindowModelHelper.safeCall(OnChanged, field_starsVisible, oldVal, _starsVisible);
            }
        }

        /// <summary>
        /// Turns a count into three flags. 2 sets star0 and star1 and clears star2; 0 or less
        /// clears all three; more than 3 sets all three.
        /// </summary>
        void updateStars(int count)
        {
            star0 = count >= 1;
            star1 = count >= 2;
            star2 = count >= 3;
        }

        /// <summary>
        /// Reads the model directly, not the star flags.
        /// </summary>
        public int getStars()
        {
            return location.stars;
        }

        private bool _star0;

        public bool star0
        {
            get { return _star0; }
            set
            {
                bool oldVal = _star0;
                _star0 = value;
                WindowModelHelper.safeCall(OnChanged, field_star0, oldVal, _star0);
            }
        }

        private bool _star1;

        public bool star1
        {
            get { return _star1; }
            set
            {
                bool oldVal = _star1;
                _star1 = value;
                WindowModelHelper.safeCall(OnChanged, field_star1, oldVal, _star1);
            }
        }

        private bool _star2;

        public bool star2
        {
            get { return _star2; }
            set
            {
                bool oldVal = _star2;
                _star2 = value;
                WindowModelHelper.safeCall(OnChanged, field_star2, oldVal, _star2);
            }
        }

        #endregion
    }
}
