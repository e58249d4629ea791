/*
 * Drives the in-game booster buttons. It keeps each booster's count and enabled flag in properties
 * that raise OnChanged for bound views, and it sends a button press to purchase when the count is
 * zero and to use otherwise. Start subscribes to the count changes of each configured in-game
 * item, and OnDestroy detaches those handlers and clears the static kitchen flags. Using a booster
 * pauses the game and kitchen, shows a bonus animation window, and applies the effect when that
 * window closes. For instant cook, a per-second timer reports progress, and Update pauses and
 * resumes that timer along with the kitchen pause.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Models;
using Net;
using Engine;
using Engine.Localization;
using utils;
using Engine.Bindings;
using buy;
using app;
using System.Collections;
using Engine.Time;
using UnityEngine;
using Zenject;

public class IngameBoosterPanel : MonoBehaviour, IObservable, ISourceProvider
{
	public BoosterTooltip tooltipInstantDish;
	public BoosterTooltip tooltipInstantCook;
	public BoosterTooltip tooltipHeartBlast;

	/// <summary>
	/// Holds the running hide coroutine so a new tooltip can stop the previous one; the three
	/// tooltips are then deactivated directly instead.
	/// </summary>
	private Coroutine _hideTooltipCoroutine;

	[SerializeField]
	private GameObject _firstTutorMask;
	[SerializeField]
	private GameObject _secondTutorMask;
	[SerializeField]
	private GameObject _thirdTutorMask;
	
	[Inject]
	private IMUser _user;
	[Inject]
    private IUIManager _uiManager;
	[Inject]
	private Xmls.GameXmlWrapper _gameXml;
	[Inject]
	private ILog _log;
	[Inject]
    private ILocalization _localization;
	[Inject]
    private IServerFacade _serverFacade;
	[Inject]
	private ITimersManager _timersManager;
	[Inject]
	private DiContainer _container;

	/// <summary>
	/// Filled in Start so OnDestroy can detach the same handlers from the same item objects.
	/// </summary>
	private List<MItem> _subscribedItems;

	/// <summary>
	/// Instant-cook countdown; it is later replaced by the 10-tick tutorial delay timer, so
	/// pausePanelHandler then acts on that one.
	/// </summary>
	private Timer _timer;
	/// <summary>
	/// Tick count read from the booster's "time" attribute; it is both the timer's repeat count and
	/// the progress divisor.
	/// </summary>
	private int _instantCookDuration;

	#region IObservable implementation

    /// <summary>
    /// Raised by the property setters with the field_ name constants, old value and new value.
    /// </summary>
    public Action<string, object, object> OnChanged
    {
        get;
        set;
    }

    #endregion

    #region Starters

    public const string field_isInstantCookActive = "isInstantCookActive";
    private bool _isInstantCookActive;
    public const string field_instantCookProgress = "instantCookProgress";
    private float _instantCookProgress;
    public const string field_instantDishCount = "instantDishCount";
    private int _instantDishCount;
    public const string field_instantCookCount = "instantCookCount";
    private int _instantCookCount;
    public const string field_heartBlastCount = "heartBlastCount";
    private int _heartBlastCount;
    private bool _instantDishEnabled;
    private bool _instantCookEnabled;
    private bool _heartBlastEnabled;

    #endregion
	
	#region Unity handlers
	/// <summary>
	/// Refreshes the buttons once before subscribing, so counts are correct before any item
	/// changes.
	/// </summary>
	public void Start(){
		checkBoosterButtons();
		_subscribedItems = new List<MItem>();
		XmlDataAdapter.foreachChild(_gameXml["ingameItems"], delegate(XmlNode item) {
			MItem m_item = _user.items.find(XmlDataAdapter.attrAsInt(item, "id"));
			_subscribedItems.Add(m_item);
			m_item.OnChanged += itemCountChanged;
		});
	}

	/// <summary>
	/// The instant flags are static on kitchen and device types and outlive this panel, so they are
	/// cleared here; oneTutorOnly goes back to true.
	/// </summary>
	public void OnDestroy(){
		for(int i = 0; i < _subscribedItems.Count; i++){
			MItem item = _subscribedItems[i];
			item.OnChanged -= itemCountChanged;
		}
		itemsLib.TItemDevice.instantCook = false;
		if(kitchenLib.TKitchen.instance != null)
			kitchenLib.TKitchen.instance.instantDish = false;
		oneTutorOnly = true;
	}

	/// <summary>
	/// Only "count" changes refresh the buttons; other item fields are ignored.
	/// </summary>
	private void itemCountChanged(string field, object oldVal, object newVal){
		if(field == "count")
			checkBoosterButtons();
	}
	
	private void Update(){
		pausePanelHandler();
	}
	#endregion

	#region View callbacks
	/// <summary>
	/// Runs every frame. The timer is paused only if it has started and is running, and it is
	/// resumed when the kitchen is no longer paused.
	/// </summary>
	private void pausePanelHandler(){
		if(kitchenLib.TKitchen.instance == null) return;
		
		if (kitchenLib.TKitchen.instance.paused) {
			if(_timer != null && _timer.isStarted && !_timer.isPaused)
				_timer.pause();
		} else {
			if(_timer != null && _timer.isPaused)
				_timer.resume();
		}

	}
	
	/// <summary>
	/// Unknown names map to -1 and are dropped after boosterIdFromName logs an error.
	/// </summary>
	public void ingameBoosterPressed(string boosterName){
		int index = boosterIdFromName(boosterName);
		if(index >= 0){
			MItem boost = _user.items.find(index);
			
			if(boost.count == 0) 
				ingameBoosterBuy(boost);
			else
				ingameBoosterUse(boost);
		}
	}
	
	private void ingameBoosterUse(MItem boost){
		_log.log("Use booster: " + boost.code);
		
		// Codes other than these three do nothing beyond the log line.
		switch(boost.code){
			case 30204:
				useInstantCook(boost);
				break;
				
			case 30205:
				useInstantDish(boost);
				break;
				
			case 30203:
				useHeartBlast(boost);
				break;
		}
	}

	/// <summary>
	/// Does nothing while lovedYou is set. The game stays paused until the animation window closes,
	/// which happens after the server responds; only then are HP filled, the local count reduced
	/// and play resumed.
	/// </summary>
	private void useHeartBlast(MItem boost){
		if(kitchenLib.TKitchen.instance.lovedYou)
			return;
		
		setPause(true);
		_serverFacade.itemsUse(delegate(object res) {
			oneTutorOnly = false;
			_uiManager.showWindow(typeof(Kitchen.BonusElementAnimationWindow), -1, delegate(Window sender, object res2) {
				kitchenLib.TKitchen.instance.hpMax();
				boost.count--;
				setPause(false);
			}).setData(new object[]{new XmlNode[]{boost.xml}});
		}, null, boost.code.ToString());
	}
	
	/// <summary>
	/// Gated by the item's "level" attribute, and works as a toggle. A second press cancels the
	/// mode: it unpauses and re-enables item input. Turning it on pauses, sets the kitchen flag
	/// and, after the animation, deselects every current guest, drops them from the queue and
	/// disables mouse input on items. No server call or count change happens here.
	/// </summary>
	private void useInstantDish(MItem boost){
		if(_user.maxOpenLevelId < XmlDataAdapter.attrAsInt(boost.xml, "level"))
			return;
		kitchenLib.TKitchen kitchen = kitchenLib.TKitchen.instance;
		if(kitchen.instantDish){
			setPause(false);
			kitchenLib.TKitchen.instance.instantDish = false;
			SetKitchenMouseStatus(true);
		}
		else
		{
			setPause(true);
			oneTutorOnly = false;
			kitchen.instantDish = true;
			_uiManager.showWindow(typeof(Kitchen.BonusElementAnimationWindow), -1, delegate(Window sender, object res2) {
				List<kitchenLib.TGuest> guestsFree = kitchenLib.TGuest.guestsNow;
				for(int i = 0; i < guestsFree.Count; i++)
				{
					guestsFree[i].select = false;
					kitchen.RemoveItemFromMyPersQueue(guestsFree[i]);
				}
				SetKitchenMouseStatus(false);
			}).setData(new object[]{new XmlNode[]{boost.xml}});

		}

	}

	/// <summary>
	/// Each child under the kitchen clip's items is handled as an ItemView if it has one and as an
	/// ItemDeviceView otherwise.
	/// </summary>
	private void SetKitchenMouseStatus(bool status)
	{
		Kitchen.MainGameView clip = kitchenLib.TKitchen.instance.clip;
		int count = kitchenLib.TKitchen.instance.clip.itemsCount();
		for (int i = 0; i < count; i++) 
		{
			itemsLib.ItemView item1 = clip.items_getChild(i).GetComponent<itemsLib.ItemView> ();
			if (item1 != null) {
				item1.mouseEnabled = status;
			} else {
				ItemDeviceView device1 = clip.items_getChild(i).GetComponent<ItemDeviceView> ();
				device1.mouseEnabled = status;
			}
		}
	}
	
	private void useInstantCook(MItem boost)
	{
		// Skipped while instant cook is already running or when maxOpenLevelId is below 7.
		if(itemsLib.TItemDevice.instantCook || _user.maxOpenLevelId < 7)
			return;
		
		setPause(true);
		_serverFacade.itemsUse(delegate(object res) {
			oneTutorOnly = false;
			_uiManager.showWindow(typeof(Kitchen.BonusElementAnimationWindow), -1, delegate(Window sender, object res2) {
				onInstantCook(boost);
			}).setData(new object[]{new XmlNode[]{boost.xml}});
		}, null, boost.code.ToString());
	}

	/// <summary>
	/// Called when the animation window closes. The count is not reduced when both the user level
	/// and the kitchen location id equal 7.
	/// </summary>
	private void onInstantCook(MItem boost)
	{
		itemsLib.TItemDevice.instantCook = true;
		if(app.Game.instance.user.level != 7 || kitchenLib.TKitchen.instance.loc.id != 7)
			boost.count--;
		setPause(false);
		
		isInstantCookActive = true;
		instantCookProgress = 1;
		_instantCookDuration = XmlDataAdapter.attrAsInt(boost.xml, "time");
		// Ticks every 1000 and repeats _instantCookDuration times.
		_timer = _timersManager.createTimer(1000, _instantCookDuration);
		_timer.onTimer += delegate(TimerEvent evt) {
			// Progress falls from 1 to 0; with a duration of 20, after 5 ticks it is 1 - 5/20 =
			// 0.75.
			instantCookProgress = 1f - (float)(_timer.currentCount) / _instantCookDuration;
		};
		
		// At the end both flags are cleared. In the level 7 / location 7 case, unless
		// tutorialState "q1" is the integer 1, a 10-tick timer starts that sets
		// instantCookShowTutorial.
		_timer.onTimerComplete += delegate(TimerEvent evt) {
			isInstantCookActive = false;
			itemsLib.TItemDevice.instantCook = false;
			//--- tutor
			if(_user.level == 7 && kitchenLib.TKitchen.instance.loc.id == 7)
				if(!JsonDataAdapter.hasOwnProperty(_user.tutorialState, "q1") || !_user.tutorialState["q1"].IsInt || (int)_user.tutorialState["q1"] != 1){
					_timer = _timersManager.createTimer(1000, 10);
					_timer.onTimerComplete += delegate(TimerEvent evt2) {
						itemsLib.TItemDevice.instantCookShowTutorial = true;
					};
					_timer.start();
				}
		};
		
		_timer.start();
	}
	
	/// <summary>
	/// Unlike setGameStatus, this does not check the kitchen instance for null.
	/// </summary>
	private void setPause(bool pause){
		app.Game.instance.paused = pause;
		kitchenLib.TKitchen.instance.paused = pause;
	}
	
	#endregion
	
	#region private functions
	/// <summary>
	/// Maps button names to item codes; this mapping matches the codes handled in ingameBoosterUse,
	/// refreshBoosterButtons and showCantBuyItemTooltip.
	/// </summary>
	private int boosterIdFromName(string boosterName){
		switch(boosterName){
			case "instantCook":
				return 30204;
			case "instantDish":
				return 30205;
			case "heartBlast":
				return 30203;
			default:
				_log.logErrorFormat("unknown booster name: name={0}", boosterName);
				return -1;
		}
	}
	
	/// <summary>
	/// If the booster's unlock level is above maxOpenLevelId, only the tooltip is shown. Otherwise
	/// the game is paused during the purchase. Success unpauses and refreshes the buttons; failure
	/// only unpauses.
	/// </summary>
	private void ingameBoosterBuy(MItem boostM)
	{
		if(_user.maxOpenLevelId < XmlDataAdapter.attrAsInt(boostM.xml, "level")){
			cantBuy(boostM); 
		} else {
			setGameStatus(true);
			itemsLib.ItemData itemData = new itemsLib.ItemData(_gameXml.getIngameItem(boostM.code), _localization, "pack");
            itemData.item = boostM;

            // Buy is resolved from the container on each purchase instead of being injected once.
            Buy buy = _container.Resolve<Buy>();
			buy.item(itemData, delegate() {
				setGameStatus(false);
				checkBoosterButtons();
			}, delegate() {
				setGameStatus(false);
			});
		}
	}

	private void setGameStatus(bool status)
	{
		if(kitchenLib.TKitchen.instance != null)
            kitchenLib.TKitchen.instance.paused = status;
		app.Game.instance.paused = status;
	}
	
	/// <summary>
	/// Walks the same "ingameItems" list that Start subscribes to.
	/// </summary>
	private void checkBoosterButtons()
	{
		XmlDataAdapter.foreachChild(_gameXml["ingameItems"], delegate(XmlNode item) {
			refreshBoosterButtons(XmlDataAdapter.attrAsInt(item, "id"));
		});
	}

    /// <summary>
    /// A booster is enabled when maxOpenLevelId is at least its "level" attribute; for example,
    /// level 5 with maxOpenLevelId 4 gives false. Ids other than the three codes change nothing.
    /// </summary>
    private void refreshBoosterButtons(int id)
    {
        MItem item = _user.items.find(id);
        int count = item.count;
        bool enabled = _user.maxOpenLevelId >= XmlDataAdapter.attrAsInt(item.xml, "level");
        switch (id)
        {
            case 30203:
                heartBlastCount = count;
                _heartBlastEnabled = enabled;
                break;
            case 30205:
                instantDishCount = count;
                _instantDishEnabled = enabled;
                break;
            case 30204:
                instantCookCount = count;
                _instantCookEnabled = enabled;
                break;
        }
    }

	private void cantBuy(MItem boostM){
		showCantBuyItemTooltip(boostM);
	}
	#endregion
	#region Additional
    /// <summary>
    /// Returns early if the chosen tooltip is already visible, so repeated presses don't restart
    /// its timer. Otherwise it sets the open level, hides all three and starts the two-second show.
    /// </summary>
    private void showCantBuyItemTooltip(MItem item)
    {
        BoosterTooltip tooltip = null;
        switch (item.code)
        {
            case 30205:
                tooltip = tooltipInstantDish;
                break;
            case 30204:
                tooltip = tooltipInstantCook;
                break;
            case 30203:
                tooltip = tooltipHeartBlast;
                break;
        }
        if (tooltip.gameObject.activeSelf)
            return;
        tooltip.boosterOpenLevel = XmlDataAdapter.attrAsInt(item.xml, "level");
        if (_hideTooltipCoroutine != null)
            StopCoroutine(_hideTooltipCoroutine);
        tooltipInstantDish.gameObject.SetActive(false);
        tooltipInstantCook.gameObject.SetActive(false);
        tooltipHeartBlast.gameObject.SetActive(false);
        _hideTooltipCoroutine = StartCoroutine(showTooltip(tooltip));
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, so the two seconds stretch if Time.timeScale is lowered.
    /// </summary>
    private IEnumerator showTooltip(BoosterTooltip tooltip)
    {
        tooltip.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        tooltip.gameObject.SetActive(false);
        _hideTooltipCoroutine = null;
    }
    #endregion


    #region public properties

    /// <summary>
    /// Each of these setters stores the value and raises OnChanged only when the value actually
    /// differs; floats are compared exactly.
    /// </summary>
    public bool isInstantCookActive
    {
        get
        {
            return _isInstantCookActive;
        }
        set
        {
            if(_isInstantCookActive != value)
            {
                var oldValue = _isInstantCookActive;
                _isInstantCookActive = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_isInstantCookActive, oldValue, _isInstantCookActive);
            }
        }
    }

    public float instantCookProgress
    {
        get
        {
            return _instantCookProgress;
        }
        set
        {
            if(_instantCookProgress != value)
            {
                var oldValue = _instantCookProgress;
                _instantCookProgress = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_instantCookProgress, oldValue, _instantCookProgress);
            }
        }
    }

    public int instantDishCount
    {
        get
        {
            return _instantDishCount;
        }
        set
        {
            if(_instantDishCount != value)
            {
                var oldValue = _instantDishCount;
                _instantDishCount = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_instantDishCount, oldValue, _instantDishCount);
            }
        }
    }

    public int instantCookCount
    {
        get
        {
            return _instantCookCount;
        }
        set
        {
            if(_instantCookCount != value)
            {
                var oldValue = _instantCookCount;
                _instantCookCount = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_instantCookCount, oldValue, _instantCookCount);
            }
        }
    }
    public int heartBlastCount
    {
        get
        {
            return _heartBlastCount;
        }
        set
        {
            if(_heartBlastCount != value)
            {
                var oldValue = _heartBlastCount;
                _heartBlastCount = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_heartBlastCount, oldValue, _heartBlastCount);
            }
        }
    }

    /// <summary>
    /// The enabled flags are read-only and raise no OnChanged; they are set only through
    /// refreshBoosterButtons.
    /// </summary>
    public bool instantDishEnabled
    {
        get
        {
            return _instantDishEnabled;

        }
    }

    public bool instantCookEnabled
    {
        get
        {
            return _instantCookEnabled;
        }
    }

    public bool heartBlastEnabled
    {
        get
        {
            return _heartBlastEnabled;
        }
    }

    public GameObject firstTutorMask
    {
        get
        {
            return _firstTutorMask;
        }
    }

    public GameObject secondTutorMask
    {
        get
        {
            return _secondTutorMask;
        }
    }

    public GameObject thirdTutorMask
    {
        get
        {
            return _thirdTutorMask;
        }
    }

    /// <summary>
    /// Static, so it is shared by all panels. It is set to false when a booster takes effect and
    /// reset to true in OnDestroy.
    /// </summary>
    public static bool oneTutorOnly = true;

    #endregion
    
    #region Engine.Bindings.ISourceProvider

    /// <summary>
    /// Bindings get this panel for "self" and null for any other name.
    /// </summary>
    public object getSource(string name)
    {
        if (name == "self")
            return this;
        return null;
    }

    #endregion
}
