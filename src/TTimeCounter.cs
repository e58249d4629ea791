/*
 * HUD counter for a kitchen level. setLevelType works out the level's time limit and which
 * indicators show, start launches a timer for timed levels, and each tick adds unpaused elapsed
 * time until the limit is reached and finished is set. The static win points at the live instance:
 * Awake sets it, OnDestroy clears it, and otherwise it is looked up under TKitchen's clip. Pausing
 * or resuming the application pauses or resumes all timers and can open the pause window.
 */
using Engine;
using Engine.Time;
using mapLib;
using kitchenLib;
using ModestTree;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using app;
using Kitchen;
using utils;

public class TTimeCounter : MonoBehaviour {
    public GameObject visitorsIcon;
    public GameObject timeIcon;
    public GameObject dishHolder;
    public GameObject clockClip;
    public Text timerText;
    public Text menText;
    public Text menLostText;
    public Image progress;
    public Image essentialDishImage;
    public bool finished;
    /// <summary>
    /// Limit taken from the location's time attribute plus TKitchen.addTime, compared against
    /// timeLeft divided by 1000.
    /// </summary>
    public int time;
    static TTimeCounter _win;
    /// <summary>
    /// Despite the name this accumulates elapsed time, in thousandths of the unit used by time.
    /// </summary>
    public int timeLeft;
    DoorType _type;
    Timer _timer;
    int _lastTime;

    int _pauseStart;
    /// <summary>
    /// Subtracted from the next unpaused tick's elapsed time, then reset to zero.
    /// </summary>
    int _pauseTime;

    [Inject]
    private ILog _log;
    [Inject]
    private ITimersManager _timersManager;
    [Inject]
    private ILibrary _library;
    [Inject]
    private IUIManager _uiManager;

    /// <summary>
    /// Falls back to searching TKitchen's clip when no instance has registered itself in Awake.
    /// </summary>
    public static TTimeCounter win {
        get {
            if (_win == null) {
                _win = TKitchen.instance.clip.GetComponentInChildren<TTimeCounter>();
            }
            return _win;
        }
    }

    public void Awake() {
        _win = this;
    }

    public void OnDestroy() {
        if (_timer != null) {
            _timer.stop();
        }
        _win = null;
    }

    /// <summary>
    /// Clears finished and the elapsed time so the counter can be reused for a new level.
    /// </summary>
    public void setLevelType(DoorType type) {
        _type = type;
        finished = false;
        time = TKitchen.instance.loc.location.xml.attrAsInt("time") + TKitchen.instance.addTime;
        timeLeft = 0;
        // A bonus level acts as a timed level when the location's time attribute is positive, and
        // as an essential level otherwise.
        if (type == DoorType.bonus) {
            _type = TKitchen.instance.locXML.attrAsInt("time") > 0 ? DoorType.time : DoorType.essential;
        }
        switch (_type) {
            case DoorType.time:
                visitorsIcon.SetActive(false);
                menText.gameObject.SetActive(false);
                menLostText.gameObject.SetActive(false);
                timerText.gameObject.SetActive(true);
                timeIcon.SetActive(true);
                progress.gameObject.SetActive(true);
                // The dish holder shows only when a positive essentialDishId is set.
                SetDishHolderData(TKitchen.instance.essentialDishId > 0);
                break;
            case DoorType.conventional:
                visitorsIcon.SetActive(true);
                // The plain visitor text shows when possibleToLose is zero, and the lost-visitors
                // text when it is positive.
                menText.gameObject.SetActive(TKitchen.instance.possibleToLose == 0);
                menLostText.gameObject.SetActive(TKitchen.instance.possibleToLose > 0);
                timerText.gameObject.SetActive(false);
                timeIcon.SetActive(false);
                progress.gameObject.SetActive(false);
                SetDishHolderData(TKitchen.instance.essentialDishId > 0);
                break;
            case DoorType.lostClients:
                visitorsIcon.SetActive(true);
                menText.gameObject.SetActive(false);
                menLostText.gameObject.SetActive(true);
                timerText.gameObject.SetActive(false);
                timeIcon.SetActive(false);
                progress.gameObject.SetActive(false);
                SetDishHolderData(TKitchen.instance.essentialDishId > 0);
                break;
            case DoorType.essential:
                // Essential levels show the timer when the location has a time attribute, and the
                // visitor counters otherwise; the dish holder is always shown.
                bool levelHostsTime = TKitchen.instance.loc.location.xml.attrAsInt("time") > 0;
                visitorsIcon.SetActive(!levelHostsTime);
                menText.gameObject.SetActive(!levelHostsTime && (TKitchen.instance.possibleToLose == 0));
                menLostText.gameObject.SetActive(!levelHostsTime && (TKitchen.instance.possibleToLose > 0));
                timerText.gameObject.SetActive(levelHostsTime);
                timeIcon.SetActive(levelHostsTime);
                progress.gameObject.SetActive(levelHostsTime);
                SetDishHolderData(true);
                break;

        }
    }

    /// <summary>
    /// The icon is set whenever the XML item exists, even while the holder is hidden.
    /// </summary>
    private void SetDishHolderData(bool isDishAvailable)
    {
        dishHolder.SetActive(isDishAvailable);
        int dishId = TKitchen.instance.essentialDishId;
        var item = Game.instance.gameXML.getItem(dishId);
        if (item != null)
        {
            essentialDishImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(item.attrAsString("pic")));
        }
    }

    /// <summary>
    /// Must follow setLevelType, which sets _type. Conventional and lostClients levels start no
    /// timer.
    /// </summary>
    public void start() {
        switch (_type) {
            case DoorType.essential:
                if (TKitchen.instance.loc.location.xml.attrAsInt("time") > 0) {
                    startLevelTimer();
                }
                break;
            case DoorType.time:
            case DoorType.bonus:
                startLevelTimer();
                break;
            case DoorType.conventional:
                break;
        }
    }

    void startLevelTimer() {
        _timer = _timersManager.createTimer(time, 0);
        _timer.onTimer += onTimer;
        _timer.start();
        // Baseline for the first tick's elapsed time.
        _lastTime = _timersManager.getTime();
    }

    void onTimer(TimerEvent type) {
        if (TKitchen.instance != null && !TKitchen.instance.paused) {
            // Time only counts while the kitchen exists and is not paused. Since _lastTime still
            // advances during a pause, paused time is never added.
            timeLeft += _timersManager.getTime() - _lastTime - _pauseTime;
            _pauseTime = 0;
        }
        _lastTime = _timersManager.getTime();
        int left = timeLeft / 1000;
        // With time 60, the timer stops once timeLeft reaches 60000, because 60000 / 1000 = 60 and
        // 60 - 60 = 0.
        if (time - left <= 0) {
            _timer.stop();
            finished = true;
        }
    }

    public void OnApplicationPause(bool pause) {
        // Does nothing when no counter instance can be found.
        if (win == null) {
            return;
        }
        Debug.LogFormat("OnApplicationPause - pause = {0}, _pauseStart = {1}", pause, _pauseStart);
        executePauseAction(pause);
    }

    void executePauseAction(bool pause) {
        var continuationWindow = _uiManager.findWindow(typeof(TContinuationWindow));
        // While a continuation window is open, timers are neither paused nor resumed.
        if(continuationWindow != null){
            return;
        }
        if(pause) {
            _timersManager.pauseAllTimers();
        } else {
            _timersManager.resumeAllTimers();
        }
        var kutchen = TKitchen.instance;
        if (kutchen != null) {
            kutchen.paused = true;
        }
        // The pause window opens only on pause, when none is already open and no tutorial is
        // visible.
        if(pause && kutchen != null && _uiManager.findWindow(typeof(PauseWindow)) == null && !Game.instance.isTutorialVisible()) {
            _uiManager.showWindow(typeof(PauseWindow));
        }
    }
}
