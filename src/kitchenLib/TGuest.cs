/*
 * Runs one restaurant guest from arrival to departure: it takes a free seat, fades in after a
 * start delay, shows the dish or dishes it wants, loses hearts on a timer and finally leaves
 * unhappy or is served and pays out a reward. Guests share static state: the seat table
 * placesMask, the live list guestsNow, the global _pause and gloomMode flags, the seat layout
 * mansXML and the arrival counter _count. Instances come from the DI container and need init
 * before anything else. After that, one Timer drives the sequence show, showRecepies, then
 * showHPTime repeatedly, and each step swaps the timer's handler. The guest ends in hideGuest/hide
 * or serveGuest/hideMan and then free, which releases the seat and calls showGuestsList to spawn
 * replacements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Engine;
using Engine.Time;
using app;
using itemsLib;
using Kitchen;
using kitchenLib.uiLib;
using mapLib;
using rewardLib;
using sound;
using tutorialLib;
using UnityEngine;
using utils;
using Zenject;

namespace kitchenLib
{
	/// <summary>
	/// Overrides movieClip with a container built in init, so the base class's press and selection
	/// handling, and layer parenting, act on the whole group: the guest view, the order bubble and
	/// the speech words.
	/// </summary>
	public class TGuest : TInteractiveObject
	{
		/// <summary>
		/// Services are resolved once in the constructor. _container is also kept because later
		/// steps resolve further TGuest and TItem instances from it.
		/// </summary>
		private readonly DiContainer _container;
		private readonly ILibrary _library;
		private readonly ITimersManager _timersManager;
		private readonly TSounds _tSounds;
		private readonly ILog _log;
		private readonly IUIManager _uiManager;
		private readonly IRandom _random;
		private readonly mwUtils _mwutils;
		private readonly ICoroutineHost _coroutineHost;
		private readonly Tutorial _tutorial;

		private MainGameView _kitchenView;
        public const int MAX_HP = 5;
        public const int HAPPY_GUEST = 6;
        public const int TUXEDO_TIPS_MULTIPLIER = 5;
        public const int JAPANESE_TIPS_MULTIPLIER = 10;
        public const int CHIEF_TIPS_MULTIPLIER = 3;
        public const int UNKNOWN_TIPS_MULTIPLIER = 5;
        /// <summary>
        /// Used only when the kitchen is in loved mode and the guest has specialTips: it raises the
        /// gold attribute of each served item, truncating the result.
        /// </summary>
        public const float LOVE_AND_SPECIAL_MULTIPLIER = 1.5f;
        /// <summary>
        /// showGuestsList invokes this when no guest is left, or in stay mode with a lostClients
        /// door once losses reach possibleToLose.
        /// </summary>
        public static Action onComplete;
        /// <summary>
        /// Seat table indexed by seat number. init creates it lazily with JAPANESE_TIPS_MULTIPLIER
        /// (10) slots and only fills indices 1 to 9. A guest holds its slot until free clears it.
        /// </summary>
        public static TGuest[] placesMask;
        /// <summary>
        /// Every guest from init until free. allGuestsPause and checkMonster walk this list.
        /// </summary>
        public static List<TGuest> guestsNow = new List<TGuest>();
        /// <summary>
        /// When above zero, show drops the order delay to 0 and showRecepies starts hpTime at this
        /// value instead of full hearts.
        /// </summary>
        public static int newGuestHP = 0;
        public TReward reward;
        public static List<TRewardChest> rewardChests = new List<TRewardChest>();
        public TRewardChest rewardChest;
        /// <summary>
        /// Seat layout with placeNX/placeNY attributes, chosen once while the static is null and
        /// reused by every later guest.
        /// </summary>
        public static XmlNode mansXML;
        /// <summary>
        /// Global pause shared by all guests: any guest's pause() sets it, init reads it before
        /// starting its timer, and simpleTween freezes time while it is set.
        /// </summary>
        private static bool _pause = false;
        /// <summary>
        /// The one running fade or slide coroutine. free stops it so no completion callback runs
        /// after the container is destroyed.
        /// </summary>
        private Coroutine tween;
        private Sprite itemRecepies;
        /// <summary>
        /// Hearts lost so far. The bubble shows 5 - hpTime hearts, and the guest leaves once hpTime
        /// goes above 5.
        /// </summary>
        private int hpTime;
        private XmlNode _xml = null;
        private List<XmlNode> _xmlClientSound = null;
        private List<XmlNode> itemXML = new List<XmlNode>();
        /// <summary>
        /// A single timer reused for the start delay, the order delay, each heart loss and the
        /// monster exit. stop() clears all subscribers, so each step re-arms it with exactly one
        /// handler.
        /// </summary>
        private Timer timer;
        private Timer unknownRecipeTimer;
        private ClientProgress needResipies;
        private ClientWords clientWords;
        /// <summary>
        /// -1 before any order is shown, 0 once showRecepies has run, 1 after showNeedResipies.
        /// </summary>
        private int _recipeButtonState = -1;
        private bool showBingo;
        /// <summary>
        /// Seat index taken in init, or -1 when no seat was free. free only clears the slot when
        /// this is 0 or more.
        /// </summary>
        private int place;
        private Transform _clientContainer;
        private GuestView _clientClip;
        private bool _lovedMode;
        /// <summary>
        /// Dish ids still owed. Duplicates are allowed for "multiple" orders, and serveGuest
        /// removes one matching entry per served item.
        /// </summary>
        private List<int> neededDishId = new List<int>();
        private SpecialGuestInfo _specialGuest;
        /// <summary>
        /// Running total of the prices of earlier dishes in a multi-dish order. The final dish adds
        /// its own price before tips are worked out.
        /// </summary>
        private int _payment;
        /// <summary>
        /// Last state index passed to showRecipePanel (0, 1 or 2). Gloom and magician code treat
        /// values above 0 as a guest whose order is on display.
        /// </summary>
        private int recipeState = -1;
        private List<itemsLib.TItem> _items = new List<itemsLib.TItem>();
        /// <summary>
        /// _count grows by one per init. _id keeps the value at creation, so the first guest of a
        /// session is 1, which is matched against unknownAt and monsterAt. resetGuestsCounter sets
        /// it back to 0.
        /// </summary>
        private static int _count = 0;
        private int _id;
        /// <summary>
        /// Set in free when the first man node has pic -1. showGuestsList then uses man index 1
        /// wherever index 0 would be picked.
        /// </summary>
        public static bool withoutOldJapanese;
        /// <summary>
        /// Shared flag switched by checkGloomMode and salvationWithBoost. While it is set, affected
        /// guests lose hearts on guestOneHeartTimeoutFast.
        /// </summary>
        public static bool gloomMode;
        /// <summary>
        /// Static and never reset here, so only the first unknown guest with showFirst="true"
        /// briefly shows its real dish icon.
        /// </summary>
        public static bool showUnknownRecipe;
        private const float GLOOM_MODE_DECREMENT = 4f;
        private const float PATIENT_GUESTS_MULTIPLIER = 1.25f;
        /// <summary>
        /// Seconds per lost heart, read from XML in init and scaled in patient mode. The Fast copy
        /// equals it except while gloom is active.
        /// </summary>
        private float guestOneHeartTimeout;
        private float guestOneHeartTimeoutFast;

        /// <summary>
        /// Result of checkSpecialGuestAtThisId. At most one of isUnknown and isMonster is set when
        /// it is built, and checkMonster may later clear isMonster.
        /// </summary>
        private class SpecialGuestInfo
        {
            public XmlNode guestXML;
            public bool isUnknown;
            public int unknownIndex;
            public bool unknownShowFirst;
            public bool isMonster;
            public int monsterIndex;
        }

        /// <summary>
        /// Only resolves services. The guest has no view, seat or timer until init runs.
        /// </summary>
        public TGuest(
            DiContainer container)
        {
            this._container = container;
            this._log = this._container.Resolve<ILog>();
            this._tSounds = this._container.Resolve<TSounds>();
            this._library = this._container.Resolve<ILibrary>();
            this._timersManager = this._container.Resolve<ITimersManager>();
            this._uiManager = this._container.Resolve<IUIManager>();
            this._random = this._container.Resolve<IRandom>();
            this._mwutils = this._container.Resolve<mwUtils>();
            this._coroutineHost = this._container.Resolve<ICoroutineHost>();
            this._tutorial = this._container.Resolve<Tutorial>();
        }

        public GuestView View
		{
			get
			{
				return this._clientClip;
			}
		}
		
		/// <summary>
		/// The container returned here is what gets added to the guests layer and positioned at a
		/// seat.
		/// </summary>
		public override Transform movieClip
		{
			get
			{
				return this._clientContainer;
			}
		}
		
		/// <summary>
		/// Builds the guest in a required order: id first, because special-guest detection matches
		/// on it, then the view, the seat, the order bubble and the timer, and finally the needed
		/// dish list.
		/// </summary>
		public void init(MainGameView kitchenView, XmlNode xml, Action<object> onPress = null, List<XmlNode> xmlSound = null)
		{
			this._kitchenView = kitchenView;

			_count++;
			_id = _count;
			this._xml = xml;
			this._xmlClientSound = xmlSound;
			this._onPress = onPress;
			this._lovedMode = TKitchen.instance.lovedYou;
			// The layout is picked only while mansXML is null: "mans_5" when the location's mans
			// count is above 4, otherwise "mans".
			if (mansXML == null)
			{
				mansXML = XmlDataAdapter.attrAsInt(TKitchen.instance.locXML["mans"], "count") > 4
					? Game.instance.gameXML["mans_5"].Clone()
					: Game.instance.gameXML["mans"].Clone();
			}
			if (placesMask == null)
			{
				placesMask = new TGuest[TGuest.JAPANESE_TIPS_MULTIPLIER];
			}
			this._specialGuest = this.checkSpecialGuestAtThisId();
			// A monster always uses the Client11 view. Unknown and normal guests use "Client"+pic
			// when that asset exists, else a random Client0 to Client3. Special timeouts are read
			// as int, normal ones as float.
			if (this._specialGuest.isMonster)
			{
				this._clientClip = this._library.createMovieClip("Client11").GetComponent<GuestView>();
                guestOneHeartTimeout = XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "timeout");
			}
			else if (this._specialGuest.isUnknown)
			{
				this._clientClip = (this._library.isPathAvailable("Client" + XmlDataAdapter.attrAsString(this._specialGuest.guestXML, "pic")) ? this._library.createMovieClip("Client" + XmlDataAdapter.attrAsString(this._specialGuest.guestXML, "pic")).GetComponent<GuestView>() : this.getRandomClientView(0, 4));
                guestOneHeartTimeout = XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "timeout");
            }
			else
			{
				this._clientClip = (this._library.isPathAvailable("Client" + XmlDataAdapter.attrAsString(this._xml, "pic")) ? this._library.createMovieClip("Client" + XmlDataAdapter.attrAsString(this._xml, "pic")).GetComponent<GuestView>() : this.getRandomClientView(0, 4));
                guestOneHeartTimeout = XmlDataAdapter.attrAsFloat(this._xml, "timeout");
			}
			// Starts on frame 5, which is the full-hearts pose. showHPTime steps the frame down as
			// hearts are lost.
			this.gotoAnimation(5, true);
			GameObject containerObject = new GameObject("client");
			this._clientContainer = containerObject.transform;
			UnityAdapter.addChild(this._clientContainer, this._clientClip.transform, false);
			this.init(this._clientContainer, onPress);
			this._clientClip.connect(this);
			this._checkShift = new Vector2(0f, -10f);
			this.place = -1;

            // Takes the first empty seat from 1 to 9 that mansXML defines coordinates for. If none
            // is free, place stays -1 and the guest is never added to the guests layer.
            for (int i = 1; i < TGuest.JAPANESE_TIPS_MULTIPLIER; i++)
			{
				if (mansXML != null && XmlDataAdapter.hasOwnProperty(mansXML, "place" + i + "X"))
				{
					if (TGuest.placesMask[i] == null)
					{
						this.place = i;
						TGuest.placesMask[this.place] = this;
						break;
					}
				}
			}
			if (this.place > 0)
			{
				if (TKitchen.instance != null)
				{
					UnityAdapter.addChild(this._kitchenView.guestsLayer, this.movieClip, false);
				}
				// The x value is used as is, while y goes through
				// FlashCoordinatesAdapter.yToUnity.
				this.position = new Vector2(XmlDataAdapter.attrAsFloat(mansXML, "place" + this.place + "X"), FlashCoordinatesAdapter.yToUnity(XmlDataAdapter.attrAsFloat(mansXML, "place" + this.place + "Y")));
			}
			// Re-adds the guests in seats 5, 3, 1, 2 and 4 in that fixed sequence after every
			// arrival, so their order among the layer's children follows seat, not arrival time.
			if (TGuest.placesMask[5] != null && TGuest.placesMask[5].movieClip != null)
			{
				UnityAdapter.addChild(this._kitchenView.guestsLayer, TGuest.placesMask[5].movieClip, false);
			}
			if (TGuest.placesMask[3] != null && TGuest.placesMask[3].movieClip != null)
			{
				UnityAdapter.addChild(this._kitchenView.guestsLayer, TGuest.placesMask[3].movieClip, false);
			}
			if (TGuest.placesMask[1] != null && TGuest.placesMask[1].movieClip != null)
			{
				UnityAdapter.addChild(this._kitchenView.guestsLayer, TGuest.placesMask[1].movieClip, false);
			}
			if (TGuest.placesMask[2] != null && TGuest.placesMask[2].movieClip != null)
			{
				UnityAdapter.addChild(this._kitchenView.guestsLayer, TGuest.placesMask[2].movieClip, false);
			}
			if (TGuest.placesMask[4] != null && TGuest.placesMask[4].movieClip != null)
			{
				UnityAdapter.addChild(this._kitchenView.guestsLayer, TGuest.placesMask[4].movieClip, false);
			}
			// The order bubble and the speech words both sit at the view's recipe point. The words
			// stay hidden until hideMan shows them on a happy exit.
			this.needResipies = this._library.createMovieClip("PicGuestNeed").GetComponent<ClientProgress>();
			this.needResipies.onClick += this.showNeedResipies;
			UnityAdapter.visible(this.needResipies.lovedMode, false);
			this.showRecipePanel(0);
			UnityAdapter.addChild(this._clientContainer, this.needResipies.transform, false);
			this.needResipies.transform.position = this._clientClip.getRecipePoint();
			this.clientWords = this._library.createMovieClip("guestWords").GetComponent<ClientWords>();
			UnityAdapter.addChild(this._clientContainer, this.clientWords.transform, false);
			this.clientWords.transform.position = this._clientClip.getRecipePoint();
			this.clientWords.gameObject.SetActive(false);
			this.showBingo = false;
			// Patient mode multiplies the heart timeout by 1.25, so 8 s becomes 10 s, and it
			// switches the bubble to the booster hearts clip.
			if (TKitchen.instance.patientGuestsMode)
			{
                guestOneHeartTimeout *= PATIENT_GUESTS_MULTIPLIER;
				this.needResipies.hpClip = this.needResipies.boosterHearts;
			}
			else
			{
				this.needResipies.hpClip = this.needResipies.usualHearts;
			}
            // The fast timeout starts equal to the normal one. Only joiningIntoGloomMode shortens
            // it.
            guestOneHeartTimeoutFast = this.guestOneHeartTimeout;
			UnityAdapter.visible(this.needResipies.hpClip, false);
			this.needResipies.hp_mc_gotoAndStop(5);
			// The start delay is in milliseconds: the first guest (_id 1) always waits 1000 ms,
			// and any other waits starttime × 1000, so 2.5 gives 2500 ms.
			int startDelay = (int)(1000f * ((this._id == 1) ? 1f : XmlDataAdapter.attrAsFloat(this._xml, "starttime")));
			this.timer = _timersManager.createTimer(startDelay);
			this.timer.onTimer += this.show;
			// While globally paused the timer is created but not started. pause(false) later
			// starts it through its isStarted check.
			if (!_pause)
			{
				this.timer.start();
			}
			// The guest stays hidden, transparent and unclickable until show fades it in.
			this.enabledClient = false;
			UnityAdapter.visible(this.needResipies.gameObject, false);
			this._clientClip.gameObject.SetActive(false);
			this._clientClip.setAlpha(0f);
			TGuest.guestsNow.Add(this);
			// A special guest wants exactly one dish, taken from its special XML. The early return
			// skips the "add" and "multiple" attributes.
			if (this._specialGuest.isMonster)
			{
				this.neededDishId.Add(XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "id"));
				return;
			}
			if (this._specialGuest.isUnknown)
			{
				this.neededDishId.Add(XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "id"));
				return;
			}
			int dishId = XmlDataAdapter.attrAsInt(this._xml, "id");
			this.neededDishId.Add(dishId);
			int extraDishId = XmlDataAdapter.attrAsInt(this._xml, "add");
			if (extraDishId > 0)
			{
				this.neededDishId.Add(extraDishId);
			}
			// The loop starts at 1 because one copy was already added, so "multiple" 3 gives the
			// id three times in total. Values 0 and 1 give one copy.
			int copyCount = XmlDataAdapter.attrAsInt(this._xml, "multiple");
			if (copyCount > 0)
			{
				for (int i = 1; i < copyCount; i++)
				{
					this.neededDishId.Add(dishId);
				}
			}
		}
		
		/// <summary>
		/// Range with int arguments excludes max, so (0, 4) yields Client0 to Client3.
		/// </summary>
		private GuestView getRandomClientView(int min, int max)
		{
			return this._library.createMovieClip("Client" + UnityEngine.Random.Range(min, max)).GetComponent<GuestView>();
		}
		
		/// <summary>
		/// The checkmark is created once, under the container, on the first selection. Later calls
		/// only toggle it.
		/// </summary>
		protected override void OnSelect(bool selected)
		{
			if (this.movieClip == null)
			{
				return;
			}
			if (this._checkMark == null)
			{
				this._checkMark = _library.createMovieClip("checkmark");
				UnityAdapter.addChild(this.movieClip, this._checkMark, true);
			}
			this._checkMark.gameObject.SetActive(selected);
		}
		
		/// <summary>
		/// Empties every seat but keeps the array and leaves the guests in guestsNow. It does
		/// nothing while the table has not been created.
		/// </summary>
		public static void clearPlacesMask()
		{
			int seatCount = (TGuest.placesMask != null) ? TGuest.placesMask.Length : 0;
			for (int i = 0; i < seatCount; i++)
			{
				TGuest.placesMask[i] = null;
			}
		}
		
		/// <summary>
		/// Timers and the coroutine are stopped first so no callback touches the destroyed view.
		/// The seat is released before showGuestsList runs, so a replacement can take it. Passing
		/// true keeps the reward: this is the value the reward's own completion callback passes.
		/// </summary>
		public override void free(object e = null)
		{
			if (this.tween != null)
			{
				this._coroutineHost.StopCoroutine(this.tween);
				this.tween = null;
			}
			if (this.timer != null)
			{
				this.timer.stop();
			}
			if (this.unknownRecipeTimer != null)
			{
				this.unknownRecipeTimer.stop();
			}
			TGuest.guestsNow.Remove(this);
			if (this.place >= 0)
			{
				TGuest.placesMask[this.place] = null;
			}
			if (TKitchen.instance != null && TKitchen.instance.myPers != null && !TKitchen.instance.trainingRecipe)
			{
				XmlElement mansElement = TKitchen.instance.locXML["mans"];
				// The first man node of the location's list decides the withoutOldJapanese flag
				// used by showGuestsList.
				if (XmlDataAdapter.attrAsInt(XmlDataAdapter.getChildrenOfType(mansElement, "man")[0], "pic") == -1)
				{
					TGuest.withoutOldJapanese = true;
				}
				// Skipped during recipe training, so a training guest that leaves does not spawn
				// another.
				TGuest.showGuestsList(this._kitchenView, TKitchen.instance.locXML["mans"], this._onPress, false, "TGuest.free", _container);
			}
			bool keepReward = e != null && e is bool && (bool)e;
			if (!keepReward && this.reward != null)
			{
				this.reward.free();
			}
			this._onPress = null;
			UnityEngine.Object.Destroy(this._clientContainer.gameObject);
			base.free(null);
		}
		
		public GuestView clientClip
		{
			get
			{
				return this._clientClip;
			}
		}
		
		/// <summary>
		/// Unknown guests never open the recipe panel. Otherwise the panel shows the first dish
		/// still owed, and the button state becomes 1.
		/// </summary>
		public void showNeedResipies()
		{
			if (this._specialGuest.isUnknown)
			{
				return;
			}
			if (this.neededDishId != null && this.neededDishId.Count > 0)
			{
				TKitchen.instance.currentFood = Game.instance.gameXML.getItem(this.neededDishId[0]).Clone();
				TKitchen.instance.clip.recipePanel.show();
			}
			this._recipeButtonState = 1;
		}
		
		/// <summary>
		/// Even though the _pause flag is global, each guest pauses its own timer. While paused, a
		/// guest whose tween runs during a visible tutorial keeps its timer going. On resume, a
		/// paused timer is resumed, and one never started, such as after init under pause, is
		/// started.
		/// </summary>
		public void pause(bool paused)
		{
			TGuest._pause = paused;
			this.startAndStopAnimation(!paused);
			if (paused)
			{
				if (this.tween != null && this._tutorial.Visible)
				{
					return;
				}
				if (this.timer != null)
				{
					this.timer.pause();
					return;
				}
			}
			else
			{
				if (this.timer != null)
				{
					if (this.timer.isPaused)
					{
						this.timer.resume();
						return;
					}
					if (!this.timer.isStarted)
					{
						this.timer.start();
					}
				}
			}
		}
		
		public int recipeButtonState
		{
			get
			{
				return this._recipeButtonState;
			}
		}
		
		/// <summary>
		/// The argument is not read. All onTimer subscribers are cleared whatever is passed, which
		/// lets callers re-arm the shared timer with one handler.
		/// </summary>
		private void stop(Timer.OnTimerEvent timerHandler)
		{
			if (this.timer != null)
			{
				this.timer.onTimer = null;
				this.timer.stop();
			}
		}
		
		/// <summary>
		/// Start-delay callback. The guest only appears while the time counter is running and
		/// unfinished, in a location with time 0 (a guest-count level), or in training. Otherwise
		/// it is counted as lost at once through hideGuest.
		/// </summary>
		public void show(TimerEvent timerEvent)
		{
			this.stop(new Timer.OnTimerEvent(this.show));
			if ((TTimeCounter.win != null && !TTimeCounter.win.finished) || XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") == 0 || TKitchen.instance.trainingRecipe)
			{
                this.checkGloomMode(true, this);
                // Fades in over 0.5 s. The view is activated on the first progress step so it
                // never shows at full alpha.
                this.tween = this._coroutineHost.StartCoroutine(this.simpleTween(0f, 1f, 0.5f, delegate (float progress)
				{
					this._clientClip.setAlpha(progress);
					if (!this._clientClip.gameObject.activeSelf)
					{
						this._clientClip.gameObject.SetActive(true);
					}
				}, delegate
				{
					this._clientClip.setAlpha(1f);
					UnityAdapter.visible(this.needResipies.gameObject, true);
					this.tween = null;
					this.enabledClient = true;
					// Order delay in milliseconds from the "time" attribute, or 0 when newGuestHP
					// is set. When it fires it chains into showRecepies.
					int delay = (int)(1000f * ((newGuestHP > 0) ? 0f : XmlDataAdapter.attrAsFloat(this._xml, "time")));
					this.timer.setDelay(delay);
					this.timer.onTimer += this.showRecepies;
					this.timer.start();
				}));
				this.checkGuestsSound("soundApp");
				return;
			}
			this.hideGuest(null);
		}
		
		/// <summary>
		/// Builds the order icons, sets the kitchen's current food and starts the heart countdown.
		/// The calling order matters: the shared timer is cleared first, then gloom may apply, and
		/// then the panel is shown.
		/// </summary>
		public void showRecepies(TimerEvent evt = TimerEvent.TIMER)
		{
			if (TKitchen.instance == null)
			{
				return;
			}
			this.stop(new Timer.OnTimerEvent(this.showRecepies));
			if (TGuest.gloomMode)
			{
                this.joiningIntoGloomMode(this);
			}
			this._lovedMode = TKitchen.instance.lovedYou;
			this.showRecipePanel(1);
			UnityAdapter.visible(this.needResipies.hpClip, true);
			// The "+" and "xN" labels only appear for normal guests; special guests ignore the add
			// and multiple attributes.
			if (XmlDataAdapter.attrAsInt(this._xml, "add") > 0 && !this._specialGuest.isMonster && !this._specialGuest.isUnknown)
			{
				this.needResipies.plus_text = "+";
			}
			if (XmlDataAdapter.attrAsInt(this._xml, "multiple") > 0 && !this._specialGuest.isMonster && !this._specialGuest.isUnknown)
			{
				this.needResipies.multiple_text = "x" + XmlDataAdapter.attrAsString(this._xml, "multiple");
			}
			List<XmlNode> prodItems = Game.instance.gameXML.getItemsOfType("prod", true);
			// Unknown guests show a single icon and break. Two-dish "add" orders fill one slot per
			// dish. Any other order shows one icon and breaks, so a "multiple" order shows its
			// dish once beside the xN label.
			for (int i = 0; i < this.neededDishId.Count; i++)
			{
				XmlNode dishXml = prodItems.Find((XmlNode x) => XmlDataAdapter.attrAsInt(x, "id") == this.neededDishId[i]).Clone();
				this.itemXML.Add(dishXml);
				if (this._specialGuest.isUnknown)
				{
					// The first unknown guest with showFirst="true" shows its real dish for 1000
					// ms, then changeToUnknownRecipe swaps in the "unknown" icon.
					if (this._specialGuest.unknownShowFirst && !TGuest.showUnknownRecipe)
					{
						this.itemRecepies = ItemIcon.getIcon(this._library.createObject<Sprite>(XmlDataAdapter.attrAsString(dishXml, "pic")));
						TGuest.showUnknownRecipe = true;
						this.unknownRecipeTimer = this._timersManager.createTimer(1000);
						this.unknownRecipeTimer.onTimer += this.changeToUnknownRecipe;
						this.unknownRecipeTimer.start();
					}
					else
					{
						this.itemRecepies = ItemIcon.getIcon(this._library.createObject<Sprite>("unknown"));
					}
					this.needResipies.setItemImage(this.itemRecepies);
					break;
				}
				if (this.neededDishId.Count > 1 && XmlDataAdapter.attrAsInt(this._xml, "add") > 0)
				{
					this.itemRecepies = ItemIcon.getIcon(this._library.createObject<Sprite>(XmlDataAdapter.attrAsString(dishXml, "pic")));
					this.needResipies.setItemImage(i, this.itemRecepies);
				}
				else
				{
					this.itemRecepies = ItemIcon.getIcon(this._library.createObject<Sprite>(XmlDataAdapter.attrAsString(dishXml, "pic")));
					this.needResipies.setItemImage(this.itemRecepies);
					break;
				}
				// Only reached for two-dish "add" orders. The icon is named after the dish id,
				// which serveGuest compares against the served item through getItemName.
				this.itemRecepies.name = XmlDataAdapter.attrAsString(dishXml, "id");
			}
			if (!this._specialGuest.isUnknown && this.neededDishId.Count > 0)
			{
				TKitchen.instance.currentFood = prodItems.Find((XmlNode x) => XmlDataAdapter.attrAsInt(x, "id") == this.neededDishId[0]).Clone();
				TKitchen.instance.clip.recipePanel.show();
			}
			// The call below runs one heart step at once. From full hearts the bubble shows 5 and
			// hpTime becomes 1, so the guest leaves on the fifth timer tick after this: 40 s with
			// an 8 s timeout.
			this.hpTime = TGuest.newGuestHP;
			this.showHPTime(TimerEvent.TIMER);
			this._recipeButtonState = 0;
		}
		
		/// <summary>
		/// Freezes the guest on full hearts. The timer is not stopped here, but the next showHPTime
		/// tick returns early because of _lovedMode and does not re-arm. salvationWithBoost then
		/// lifts gloom from everyone.
		/// </summary>
		public void loveYou()
		{
			this._lovedMode = true;
			this.hpTime = 0;
			this.needResipies.hp_mc_gotoAndStop(5);
			this.gotoAnimation(5, true);
			if (UnityAdapter.isVisible(this.needResipies.state[2]) && this._lovedMode)
			{
				this.showRecipePanel(1);
			}
			if (UnityAdapter.isVisible(this.needResipies.state[1]))
			{
				UnityAdapter.visible(this.needResipies.lovedMode, TKitchen.instance.lovedYou);
			}
			if (this.enabledClient)
			{
				TAddAnimation.addAnimations(this._mwutils, "picHeartGuest", TKitchen.instance.clip.heart_progress_mc_heart, this.needResipies.hpClip.transform, 5, TKitchen.instance.clip.UI, null);
			}
			this.salvationWithBoost();
		}
		
		/// <summary>
		/// True only once the fade-in has reached full alpha, so a guest that is fading in or out
		/// counts as not visible.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return !(this._clientClip == null) && this._clientClip.color.a == 1f;
			}
		}
		
		public bool activeClient
		{
			get
			{
				return this.enabledClient;
			}
		}
		
		/// <summary>
		/// Shows exactly one of the three bubble states. The matching colour overlay shows only
		/// while gloomMode is on, and never for a guest whose pic is 25.
		/// </summary>
		private void showRecipePanel(int state)
		{
			this.recipeState = state;
			for (int i = 0; i < 3; i++)
			{
				bool stateVisible = state == i;
				bool colorVisible = TGuest.gloomMode && state == i;
				if (XmlDataAdapter.attrAsInt(this._xml, "pic") == 25)
				{
					colorVisible = false;
				}
				UnityAdapter.visible(this.needResipies.state[i], stateVisible);
				UnityAdapter.visible(this.needResipies.color[i], colorVisible);
			}
			if (state == 1)
			{
				UnityAdapter.visible(this.needResipies.lovedMode, TKitchen.instance.lovedYou);
			}
		}
		
		public int getRecipeState
		{
			get
			{
				return this.recipeState;
			}
		}
		
		/// <summary>
		/// Outside the tutorial, each call shows 5 - hpTime hearts, then adds one to hpTime and
		/// re-arms the timer with the normal or the gloom timeout. In the tutorial it re-arms
		/// without losing hearts, only redrawing when newGuestHP is set.
		/// </summary>
		private void showHPTime(TimerEvent e = TimerEvent.TIMER)
		{
			if (this._tutorial.Visible)
			{
				int delay = (int)(1000f * this.guestOneHeartTimeout);
				if (this.timer != null && this.timer.isStarted)
				{
					this.timer.onTimer = null;
					this.timer.stop();
				}
				this.timer.setDelay(delay);
				this.timer.onTimer += this.showHPTime;
				this.timer.start();
				if (TGuest.newGuestHP > 0)
				{
					this.needResipies.hp_mc_gotoAndStop(5 - this.hpTime);
					this.gotoAnimation((5 - this.hpTime + 1 > 5) ? 5 : (5 - this.hpTime + 1), true);
				}
				return;
			}
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			if (this._lovedMode)
			{
				return;
			}
			if (this.needResipies != null)
			{
				this.needResipies.hp_mc_gotoAndStop(5 - this.hpTime);
			}
			// Once past 5 the guest leaves unhappy, a monster may send another guest away, and the
			// loser count rises.
			this.hpTime++;
			if (this.hpTime > 5)
			{
				this.hideGuest(null);
				this.checkMonster();
				TKitchen.progress.loserClients++;
				return;
			}
			this._tSounds.PlaySound(SoundConstants.STIRRING, 0, true, 1f);
			// The leaving-state bubble (state 2) appears when one heart remains, at hpTime 5.
			if (this.hpTime > 4)
			{
				this.showRecipePanel(2);
			}
			this.gotoAnimation(5 - this.hpTime + 1, true);
			// Delay in milliseconds. In gloom mode the shortened timeout applies, for example 4000
			// ms instead of 8000 ms.
			int heartLossDelay = (int)(1000f * (TGuest.gloomMode ? this.guestOneHeartTimeoutFast : this.guestOneHeartTimeout));
			this.timer.setDelay(heartLossDelay);
			this.timer.onTimer += this.showHPTime;
			this.timer.start();
		}
		
		/// <summary>
		/// When a monster guest runs out of hearts and its _id matches its monsterAt entry, it
		/// sends away the first other active guest that is not a monster. The flag is cleared
		/// either way, so this happens at most once.
		/// </summary>
		private void checkMonster()
		{
			if (!this._specialGuest.isMonster)
			{
				return;
			}
			if (this._id == TKitchen.instance.monsterAt[this._specialGuest.monsterIndex])
			{
				for (int i = 0; i < TGuest.guestsNow.Count; i++)
				{
					TGuest otherGuest = TGuest.guestsNow[i];
					if (otherGuest != null && otherGuest.activeClient && otherGuest != this)
					{
						if (!this.isMonster(otherGuest._id))
						{
							otherGuest.hideWithMonster();
							this._specialGuest.isMonster = false;
							break;
						}
					}
				}
				if (this._specialGuest.isMonster)
				{
					this._specialGuest.isMonster = false;
				}
			}
		}
		
		/// <summary>
		/// The frame numbers map to heart poses: 5 is full, lower frames mean fewer hearts, 1 is
		/// used when leaving unhappy and 6 by the happy exit in hideMan.
		/// </summary>
		private void gotoAnimation(int clipId, bool animationStart = true)
		{
			this._clientClip.gotoAndStop(clipId, null);
			this.startAndStopAnimation(animationStart);
		}
		
		/// <summary>
		/// In a time-0 location the men counter animates when a served guest leaves and
		/// possibleToLose is 0, or an unserved one leaves and it is not 0. The continuation window
		/// opens once losses reach the limit outside stay mode.
		/// </summary>
		private void hideMan(Action tweenHandler = null)
		{
			this.enabledClient = false;
			if (TKitchen.instance != null && XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") == 0)
			{
				TKitchen.instance.mansCount--;
				if (TKitchen.instance.possibleToLose == 0 && this.neededDishId.Count <= 0)
				{
					TKitchen.instance.startMenCounterAnimation();
				}
				else if (TKitchen.instance.possibleToLose != 0 && this.neededDishId.Count > 0)
				{
					TKitchen.instance.startMenCounterAnimation();
				}
			}
			if (TKitchen.instance != null && TKitchen.instance.possibleToLose != 0 && TKitchen.instance.visitorsLost == TKitchen.instance.possibleToLose && !TKitchen.instance.stay)
			{
				Window window = this._uiManager.showWindow(typeof(TContinuationWindow));
				((ITContinuationModel)window.model).setData(false);
			}
			this.checkGloomMode(false, this, (this.neededDishId.Count <= 0));
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			this.needResipies.gameObject.SetActive(false);
			// An unserved guest simply fades out over 0.5 s. tweenHandler, which is free when
			// called from hide, runs after the fade.
			if (this.neededDishId.Count > 0)
			{
				this.tween = this._coroutineHost.StartCoroutine(this.simpleTween(1f, 0f, 0.5f, delegate (float progress)
				{
					this._clientClip.setAlpha(progress);
				}, delegate
				{
					if (this._clientClip != null)
					{
						this._clientClip.gameObject.SetActive(false);
					}
					if (tweenHandler != null)
					{
						tweenHandler();
					}
				}));
				return;
			}
			// A served guest speaks when it kept most hearts (hpTime below 3) or got a bingo, then
			// plays frame 6 and fades out together with its words.
			if (this.hpTime < 3 || this.showBingo)
			{
				this.clientWords.gameObject.SetActive(true);
				this.clientWords.Init(this.showBingo);
			}
			this._clientClip.gotoAndStop(6, delegate
			{
				this.tween = this._coroutineHost.StartCoroutine(this.simpleTween(1f, 0f, 0.5f, delegate (float progress)
				{
					this._clientClip.setAlpha(progress);
					if (this.clientWords != null)
					{
						this.clientWords.SetAlpha(progress);
					}
				}, delegate
				{
					if (this._clientClip != null)
					{
						this._clientClip.gameObject.SetActive(false);
					}
					if (tweenHandler != null)
					{
						tweenHandler();
					}
				}));
			});
		}
		
		/// <summary>
		/// The bool check on the view is Unity's destroyed-object test, so the getter returns false
		/// after the view is destroyed instead of throwing.
		/// </summary>
		public bool enabledClient
		{
			get
			{
				return !(!this._clientClip) && this._clientClip.mouseEnabled;
			}
			set
			{
				this._clientClip.mouseEnabled = value;
			}
		}
		
		private void hide(object e = null)
		{
			this.enabledClient = false;
			this.hideMan(delegate
			{
				this.free(null);
			});
		}
		
		/// <summary>
		/// The loss counter never passes possibleToLose here. The bad sound and frame 1 play before
		/// the fade-out and free.
		/// </summary>
		private void hideGuest(object e = null)
		{
			this.enabledClient = false;
			if (TKitchen.instance != null && TKitchen.instance.visitorsLost < TKitchen.instance.possibleToLose)
			{
				TKitchen.instance.visitorsLost++;
			}
			this.itemRecepies = null;
			this.showRecipePanel(2);
			this.checkGuestsSound("soundBad");
			this.gotoAnimation(1, true);
			this.hide(null);
		}
		
		/// <summary>
		/// A monster matches only its special dish id. "add" orders match any id still owed. Every
		/// other order, including "multiple" ones, matches the XML "id" attribute.
		/// </summary>
		private bool compareItemIds(int itemId)
		{
			if (this._specialGuest.isMonster)
			{
				return itemId == XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "id");
			}
			if (XmlDataAdapter.attrAsInt(this._xml, "add") > 0)
			{
				return this.neededDishId.IndexOf(itemId) != -1;
			}
			return itemId == XmlDataAdapter.attrAsInt(this._xml, "id");
		}

        /// <summary>
        /// Returns true when the item was used. If the guest is inactive, the item is null, no icon
        /// is set or the item does not match, there are two fallbacks: an item with "recovery"
        /// restores hearts, and an unknown guest accepts a non-matching item unless it is ingame 0
        /// with no recipes, or a dish with gold 0. In that case execution falls through to
        /// serveGuest.
        /// </summary>
        public bool getRecepies(itemsLib.TItem item)
        {
            if (!this.enabledClient || item == null || itemRecepies == null || !this.compareItemIds(item.itemId))
            {
                if (item != null && XmlDataAdapter.attrAsInt(item.itemXML, "recovery") > 0)
                {
                    this.heartsRecovery(item);
                    return true;
                }
                else if (item != null && !compareItemIds(item.itemId) && _specialGuest.isUnknown)
                { //an unknown guest also accepts other items
                    if (XmlDataAdapter.attrAsInt(item.itemXML, "ingame") == 0)
                    {
                        if (item.itemXML["recipes"] == null || item.itemXML["recipes"].ChildNodes.Count == 0)
                        {
                            return false;
                        }
                    }
                    if (item.itsDish() && XmlDataAdapter.attrAsInt(item.itemXML, "gold") == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            this.serveGuest(item);
            return true;
        }

        /// <summary>
        /// Serves one item. Training levels finish straight away through a window. In a multi-dish
        /// order, every dish before the last adds its price and restores hearts. The last dish
        /// turns the remaining hearts into kitchen HP and tips, then starts the exit and places the
        /// reward.
        /// </summary>
        private void serveGuest(itemsLib.TItem item)
		{
            this._tSounds.PlaySound(SoundConstants.SERVE, 0, true, 1f);
            gotoAnimation(5, true);
			if (TKitchen.instance.trainingRecipe)
			{
				TKitchen.trainingComplete.Add(TKitchen.instance.trainingRecipeId);
				this.hide(null);
				this._uiManager.showWindow(typeof(TutorialCompleteWindow), -1, delegate(Window sender, object res)
				{
					TutorialCompleteModel.Result result = (TutorialCompleteModel.Result)res;
					string type = result.type;
					if (type != null)
					{
						if (!(type == "RESULT_CANCEL"))
						{
							if (type == "RESULT_RETRY")
							{
								WindowModelHelper.safeCall(Game.instance.OnChanged, "RETRY_RECIPE", null, null);
								TKitchen.instance.restartTrainingRecipe();
							}
						}
						else
						{
							this._kitchenView.kitchenFinished(new KitchenResult
							{
								type = "RESULT_EXIT"
							});
						}
					}
				}).setData(new object[]
				{
					item
				});
				return;
			}

			// The price is the "ingame" value when it is positive, otherwise "gold".
			int itemPrice = (XmlDataAdapter.attrAsInt(item.itemXML, "ingame") > 0) ? XmlDataAdapter.attrAsInt(item.itemXML, "ingame") : XmlDataAdapter.attrAsInt(item.itemXML, "gold");
			if (this.needResipies.itemHasImage(0) && this.needResipies.getItemName(0) == XmlDataAdapter.attrAsString(item.itemXML, "id"))
			{
				UnityAdapter.setAlpha(this.needResipies.items[0], 0.2f);
				UnityAdapter.setAlpha(this.needResipies.plus, 0.2f);
			}
			if (this.needResipies.itemHasImage(1) && this.needResipies.getItemName(1) == XmlDataAdapter.attrAsString(item.itemXML, "id"))
			{
				UnityAdapter.setAlpha(this.needResipies.items[1], 0.2f);
				UnityAdapter.setAlpha(this.needResipies.plus, 0.2f);
			}
			// List.Remove drops only the first matching id, so a "multiple" order counts down one
			// copy per serve and the xN label shows what is left.
			this.neededDishId.Remove(XmlDataAdapter.attrAsInt(item.itemXML, "id"));
			this._items.Add(item);
			if (XmlDataAdapter.attrAsInt(this._xml, "multiple") > 0)
			{
				this.needResipies.multiple_text = "x" + this.neededDishId.Count;
			}
			if (item.itemId == TKitchen.instance.essentialDishId)
			{
				TKitchen.instance.essentialDishCount++;
			}
			// Only reached before the last dish. The guest regains hearts from item 10043 through
			// heartsRecovery, and the panel re-opens on the next dish owed.
			if (this.neededDishId.Count > 0 && !this._specialGuest.isUnknown)
			{
				this._payment += itemPrice;
				this.heartsRecovery(this.newTItem(10043));
				this.showNeedResipies();
				return;
			}
			// Hearts left equal 5 - hpTime, clamped at 0. With hpTime 2 that is 3, so a kitchen at
			// 18 of 20 HP reaches 21, is capped at 20, and hpMax runs.
			int heartsLeft = 5 - this.hpTime;
			if (heartsLeft < 0)
			{
				heartsLeft = 0;
			}
			int previousHpCount = TKitchen.instance.hpCount;
			TKitchen.instance.hpCount += heartsLeft;
			if (TKitchen.instance.hpCount >= TKitchen.instance.maxHpCount)
			{
				TKitchen.instance.hpCount = TKitchen.instance.maxHpCount;
				if (previousHpCount <= TKitchen.instance.maxHpCount)
				{
					TKitchen.instance.hpMax(this);
				}
			}
			else if (XmlDataAdapter.attrAsInt(this._xml, "pic") == 6 && !this._specialGuest.isUnknown && !this._specialGuest.isMonster)
			{
				TKitchen.instance.hpMaxMagician(heartsLeft, this);
			}
			// Loved mode pays as if all 5 hearts were kept. specialTips guests get one extra heart
			// below 5, so 3 becomes 4.
			heartsLeft = (TKitchen.instance.lovedYou ? 5 : heartsLeft);
			if (((XmlDataAdapter.attrAsFloat(this._xml, "specialTips") > 0f && !this._specialGuest.isMonster) || (this._specialGuest.isUnknown && XmlDataAdapter.attrAsFloat(this._specialGuest.guestXML, "specialTips") > 0f)) && heartsLeft < 5)
			{
				heartsLeft++;
			}

            // Integer division runs before the rounding: (itemPrice + _payment) * heartsLeft * 5 /
            // 100 is already truncated, so RoundToInt never changes it. Example: 30 gold with 3
            // hearts gives 30*3*5/100 = 450/100 = 4 tips; 10 gold with 1 heart gives 50/100 = 0.
            int tips = Mathf.RoundToInt((float)((itemPrice + this._payment) * heartsLeft * 5 / 100));
            // An unknown guest multiplies by its specialTips, then by 5 more when the served item
            // is its own dish, which also sets showBingo for the speech words.
            if (this._specialGuest.isUnknown)
            {
                if (XmlDataAdapter.attrAsFloat(this._specialGuest.guestXML, "specialTips") > 0f)
                {
                    tips = (int)((float)tips * XmlDataAdapter.attrAsFloat(this._specialGuest.guestXML, "specialTips"));
                }
                if (item.itemId == XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "id"))
                {
                    this.showBingo = true;
                    tips *= 5;
                }
            }
            else if (XmlDataAdapter.attrAsFloat(this._xml, "specialTips") > 0f && !this._specialGuest.isMonster)
                {
                    tips = (int)(tips * XmlDataAdapter.attrAsFloat(this._xml, "specialTips"));
                }
				else
				{
					int guestPic = XmlDataAdapter.attrAsInt(this._xml, "pic");
					if (guestPic == 7)
					{
						tips *= 5;
					}
					// Pic -1 goes through both multipliers, 10 then 3, so 4 base tips become 120.
					if (guestPic == -1)
					{
						tips *= JAPANESE_TIPS_MULTIPLIER;
					}
					if (guestPic == -1)
					{
						tips *= CHIEF_TIPS_MULTIPLIER;
					}
				}

			// The exit starts before the reward is built. Both run at once, and the reward's
			// completion callback later frees the guest.
			this.hideMan(null);

			if (TKitchen.instance.lovedYou)
			{
				if (XmlDataAdapter.attrAsFloat(this._xml, "specialTips") > 0f && !this._specialGuest.isMonster || (this._specialGuest.isUnknown && XmlDataAdapter.attrAsFloat(this._specialGuest.guestXML, "specialTips") > 0f))
				{
					// Rewrites the gold attribute on each served item's XML in place: 30 becomes
					// 45 and 15 becomes 22, after truncation.
					for (int j = 0; j < this._items.Count; j++)
					{
						XmlNode itemXml = this._items[j].itemXML;
						int raisedGold = (int)(XmlDataAdapter.attrAsInt(itemXml, "gold") * LOVE_AND_SPECIAL_MULTIPLIER);
						itemXml.Attributes["gold"].Value = raisedGold.ToString();
					}
				}
			}
			string itemGraphic = string.Empty;
			// Five hearts in the bubble while the lottery is active add one fish to the user's and
			// the kitchen's counts, and the reward uses the fish graphic.
			if (this.needResipies.countHeart == 5 && Game.instance.user.lotteryModel.active)
			{
				itemGraphic = "picLotteryFish";
				Game.instance.user.lotteryModel.currentFish++;
				TKitchen.instance.lotteryFish++;
			}
			this.reward = new TReward(this._items, tips, delegate(TReward.CompleteResult res)
			{
				this.free(true);
			}, this._container, itemGraphic);
			UnityAdapter.addChild(TKitchen.instance.clip.rewardLayer, this.reward.movieClip, false);
			this.reward.movieClip.position = this._clientClip.bottomMarker.position;
			// A Canvas that overrides sorting, on the "Kitchen" layer at order 1, with its own
			// raycaster, lets the reward draw above the kitchen and still receive clicks.
			Canvas rewardCanvas = this.reward.movieClip.gameObject.AddComponent<Canvas>();
			rewardCanvas.overrideSorting = true;
			rewardCanvas.sortingLayerName = "Kitchen";
			rewardCanvas.sortingOrder = 1;
			rewardCanvas.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			this.checkTouristBonus();
			if (heartsLeft > 0)
			{
				TAddAnimation.addAnimations(this._mwutils, "picHeartGuest", this._clientClip.transform, TKitchen.instance.clip.heart_progress_mc_heart, 5, TKitchen.instance.clip.UI, null);
			}
			this.checkGuestsSound("soundHappy");
		}
		
		/// <summary>
		/// Spawns new guests and returns how many ended up with a parent, that is, got a seat.
		/// Timed locations always spawn, while count-based ones stop once currentClient reaches the
		/// XML guest count.
		/// </summary>
		public static int showGuestsList(MainGameView kitchenView, XmlNode xml, Action<object> onClickGuest = null, bool addMaxClient = false, string value = "", DiContainer container = null)
		{
			int seatedCount = 0;
			int spawnCount = 1;
			if (TKitchen.instance == null)
			{
				return seatedCount;
			}
			List<XmlNode> clientSounds = XmlDataAdapter.getChildrenOfType(Game.instance.gameXML["clientsSound"], "client");
			if (TTimeCounter.win == null || !TTimeCounter.win.finished)
			{
				if (XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") != 0 || TKitchen.instance.currentClient < TKitchen.instance.xmlClientCount)
				{
					// Counts the seats defined in mansXML: with place1X to place5X it gives 5. The
					// count stops at the first gap.
					while (XmlDataAdapter.hasOwnProperty(TGuest.mansXML, "place" + (spawnCount + 1) + "X"))
					{
						spawnCount++;
					}
					// With a positive "count", the first call, or one with addMaxClient, spawns up
					// to min(seats, count) guests and every later call spawns 1. Without it, each
					// occupied seat is subtracted from the free-seat total.
					if (XmlDataAdapter.attrAsInt(xml, "count") > 0)
					{
						if (TKitchen.instance.currentClient == 0 || addMaxClient)
						{
							spawnCount = Mathf.Min(spawnCount, XmlDataAdapter.attrAsInt(xml, "count"));
						}
						else
						{
							spawnCount = 1;
						}
					}
					else
					{
						for (int i = 0; i < TGuest.placesMask.Length; i++)
						{
							TGuest seatedGuest = TGuest.placesMask[i];
							if (seatedGuest != null)
							{
								spawnCount--;
							}
						}
					}
					if (TKitchen.instance.askAdd3Clients)
					{
						spawnCount = 3;
					}
					for (int j = TKitchen.instance.currentClient; j < TKitchen.instance.currentClient + spawnCount; j++)
					{
						// Guest indices wrap around the XML list, so j = 7 with 5 guests uses
						// index 2. In stay mode an index past the node list is mirrored from the
						// end.
						int manIndex = j;
						if (j >= TKitchen.instance.xmlClientCount)
						{
							manIndex = j % TKitchen.instance.xmlClientCount;
						}
						if (TKitchen.instance.stay && XmlDataAdapter.getChildrenOfType(xml, "man").Count <= manIndex)
						{
							manIndex = TKitchen.instance.xmlClientCount - j;
						}
						if (XmlDataAdapter.getChildrenOfType(xml, "man").Count <= 3 && TKitchen.instance.askAdd3Clients)
						{
							manIndex = 0;
						}
						TGuest newGuest;
						if (TGuest.withoutOldJapanese && manIndex == 0)
						{
							newGuest = container.Resolve<TGuest>();
							newGuest.init(kitchenView, XmlDataAdapter.getChildrenOfType(xml, "man")[manIndex + 1], onClickGuest, clientSounds);
						}
						else
						{
							// checkBlondesPosition may return a replacement node for a pic-25
							// guest. Otherwise the plain man node at the index is used.
							XmlNode manXml = TGuest.checkBlondesPosition(manIndex, container.Resolve<IRandom>());
							manXml = (manXml ?? XmlDataAdapter.getChildrenOfType(xml, "man")[manIndex]);
							newGuest = container.Resolve<TGuest>();
							newGuest.init(kitchenView, manXml, onClickGuest, clientSounds);
						}
						if (newGuest.movieClip != null && newGuest.movieClip.parent != null)
						{
							seatedCount++;
						}
					}
					// Advances by the number attempted, not the number seated, so guests that
					// found no seat still use up XML entries.
					TKitchen.instance.currentClient += spawnCount;
				}
			}
			if (TGuest.onComplete != null && (TGuest.guestsNow.Count < 1 || (TKitchen.instance.stay && TKitchen.instance.loc.doorType == DoorType.lostClients && TKitchen.instance.possibleToLose == TKitchen.instance.visitorsLost)))
			{
				TGuest.onComplete();
			}
			return seatedCount;
		}
		
		/// <summary>
		/// Applies the same pause state to every live guest. Each call also rewrites the shared
		/// _pause flag.
		/// </summary>
		public static void allGuestsPause(bool paused)
		{
			if (TGuest.guestsNow != null)
			{
				for (int i = 0; i < TGuest.guestsNow.Count; i++)
				{
					TGuest guest = TGuest.guestsNow[i];
					guest.pause(paused);
				}
			}
		}
		
		/// <summary>
		/// Turns gloom on if this guest is its source, clears the loved marker and restarts the
		/// heart countdown, which takes one heart at once through showHPTime.
		/// </summary>
		public void resetLovedMode()
		{
            this.checkGloomMode(true, this);
			this._lovedMode = false;
			UnityAdapter.visible(this.needResipies.lovedMode, false);
			this.showHPTime(TimerEvent.TIMER);
		}
		
		public static void resetGuestsCounter()
		{
			TGuest._count = 0;
		}
		
		/// <summary>
		/// The net change is one heart less than the recovery, because showHPTime adds one
		/// afterwards. With hpTime 3 and recovery 2, it drops to 1, the bubble shows 4 hearts, and
		/// hpTime ends at 2.
		/// </summary>
		private void heartsRecovery(itemsLib.TItem item)
		{
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			this.hpTime -= XmlDataAdapter.attrAsInt(item.itemXML, "recovery");
			if (this.hpTime < 0)
			{
				this.hpTime = 0;
			}
			this.showRecipePanel(1);
			this.showHPTime(TimerEvent.TIMER);
		}
		
		/// <summary>
		/// Unpauses the kitchen, re-enables every item or device view, then serves each dish still
		/// owed using a freshly created item. The ids are copied to an array first because
		/// serveGuest removes from neededDishId during the loop.
		/// </summary>
		public void autoServe()
		{
			if (!this.enabledClient)
			{
				return;
			}
			bool paused;
			TKitchen.instance.paused = (paused = false);
			app.Game.instance.paused = paused;
			TKitchen.instance.instantDish = paused;
			for (int i = 0; i < this._kitchenView.itemsCount(); i++)
			{
				ItemView itemView = ((Component)_kitchenView.items_getChild(i)).GetComponent<ItemView>();
				if (itemView != null)
				{
					itemView.mouseEnabled = true;
				}
				else
				{
					ItemDeviceView _toolView = ((Component)_kitchenView.items_getChild(i)).GetComponent<ItemDeviceView>();
					_toolView.mouseEnabled = true;
				}
			}
			for (int j = 0; j < TGuest.placesMask.Length; j++)
			{
				TGuest guest = TGuest.placesMask[j];
				if (guest != null)
				{
					guest.resetMovieClipFilters();
				}
			}
			int[] dishIds = this.neededDishId.ToArray();
			for (int k = 0; k < dishIds.Length; k++)
			{
				itemsLib.TItem item = this._container.Resolve<itemsLib.TItem>();
				item.init(dishIds[k], null, null, 0);
				this.serveGuest(item);
				item.free(null);
			}
		}
		
		private void resetMovieClipFilters()
		{
			this._log.logWarning("NOT IMPLEMENTED");
		}
		
		/// <summary>
		/// unknownAt and monsterAt hold arrival ids. The i-th matching entry pairs with the i-th
		/// unknown or monster node under "mans". An unknown match returns at once, so it takes
		/// priority over a monster match.
		/// </summary>
		private SpecialGuestInfo checkSpecialGuestAtThisId()
		{
			SpecialGuestInfo result = new SpecialGuestInfo
			{
				isUnknown = false,
				isMonster = false,
				guestXML = null
			};
			List<XmlNode> unknownNodes = XmlDataAdapter.getChildrenOfType(TKitchen.instance.locXML["mans"], "unknown");
			List<XmlNode> monsterNodes = XmlDataAdapter.getChildrenOfType(TKitchen.instance.locXML["mans"], "monster");
			for (int i = 0; i < TKitchen.instance.unknownAt.Count; i++)
			{
				if (this._id == TKitchen.instance.unknownAt[i])
				{
					result.isUnknown = true;
					result.unknownIndex = i;
					result.guestXML = unknownNodes[i];
					result.unknownShowFirst = (XmlDataAdapter.attrAsString(unknownNodes[i], "showFirst") == "true");
					return result;
				}
			}
			for (int j = 0; j < TKitchen.instance.monsterAt.Count; j++)
			{
				if (this._id == TKitchen.instance.monsterAt[j])
				{
					result.isMonster = true;
					result.monsterIndex = j;
					result.guestXML = monsterNodes[j];
					break;
				}
			}
			return result;
		}
		
		/// <summary>
		/// True when the given arrival id appears anywhere in monsterAt.
		/// </summary>
		private bool isMonster(int guestId)
		{
			for (int i = 0; i < TKitchen.instance.monsterAt.Count; i++)
			{
				if (guestId == TKitchen.instance.monsterAt[i])
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Sends this guest away because of a monster. Unlike hideGuest, the loss counter rises
		/// without a cap. After 1500 ms the view slides down and the guest is freed.
		/// </summary>
		private void hideWithMonster()
		{
			TKitchen.instance.visitorsLost++;
			this.itemRecepies = null;
			this.showRecipePanel(2);
			this._tSounds.PlaySound(SoundConstants.TIMER_CLOSE, 0, true, 1f);
			this.gotoAnimation(1, true);
			if (XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") == 0)
			{
				TKitchen.instance.mansCount--;
			}
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			this.enabledClient = false;
			this.needResipies.gameObject.SetActive(false);
			if (TKitchen.instance != null && TKitchen.instance.possibleToLose != 0 && TKitchen.instance.visitorsLost == TKitchen.instance.possibleToLose && !TKitchen.instance.stay)
			{
				Window window = this._uiManager.showWindow(typeof(TContinuationWindow));
				((ITContinuationModel)window.model).setData(false);
			}
			this.checkGloomMode(false, this, false);
			this._log.logWarning("NOT IMPLEMENTED");
			this.timer.setDelay(1500);
			this.timer.onTimer += this.hideWithMonsterAnimation;
			this.timer.start();
		}
		
		/// <summary>
		/// Slides the view from its current y to -550 over 0.4 s, then frees the guest.
		/// </summary>
		private void hideWithMonsterAnimation(TimerEvent evt)
		{
			this.stop(new Timer.OnTimerEvent(this.hideWithMonsterAnimation));
			this.tween = this._coroutineHost.StartCoroutine(this.simpleTween(this._clientClip.transform.localPosition.y, -550f, 0.4f, delegate(float progress)
			{
				Vector3 localPosition = this._clientClip.transform.localPosition;
				localPosition.y = progress;
				this._clientClip.transform.localPosition = localPosition;
			}, delegate
			{
				this.free(null);
			}));
		}
		
		/// <summary>
		/// Waits one frame before each step, so even a zero duration completes a frame later. Time
		/// does not advance while _pause is set, and it is clamped so the last step lands exactly
		/// on the target. The callback receives the interpolated value, not the fraction.
		/// </summary>
		private IEnumerator simpleTween(float from, float to, float duration, Action<float> progress, Action completed = null)
		{
			float time = 0f;
			while (time < duration)
			{
				yield return null;
				if (!TGuest._pause)
				{
					time += UnityEngine.Time.deltaTime;
					if (time > duration)
					{
						time = duration;
					}
					float fraction = time / duration;
					float value = Mathf.Lerp(from, to, fraction);
					progress(value);
				}
			}
			if (completed != null)
			{
				completed();
			}
			yield break;
		}

        /// <summary>
        /// Plays only when game animations are enabled. While the tutorial is visible, stop is
        /// skipped and the clip keeps its current state.
        /// </summary>
        private void startAndStopAnimation(bool animationStart)
        {
            if (animationStart && Game.instance.playGameAnimations)
            {
                this._clientClip.play();
                return;
            }
            if (this._tutorial.Visible == false)
            {
                this._clientClip.stop();
            }
        }
		
		/// <summary>
		/// Negative values are ignored, and 0 restores every lost heart. The guest becomes loved,
		/// so the heart timer stops. With the order already shown the bubble is redrawn: hpTime 4
		/// with value 3 leaves 1 and shows 4 hearts. Otherwise the order is shown at once.
		/// </summary>
		public void magicianHeartsRecovery(int value)
		{
			if (value < 0)
			{
				return;
			}
			if (value == 0)
			{
				value = hpTime;
			}
			hpTime -= value;
			hpTime = hpTime < 0 ? 0 : hpTime;
			_lovedMode = true;
			if (this.recipeState > 0)
			{
				this.stop(new Timer.OnTimerEvent(this.showHPTime));
				this.needResipies.hp_mc_gotoAndStop(5 - this.hpTime);
				this.gotoAnimation(5 - this.hpTime, true);
				this.showRecipePanel(1);
			}
			else
			{
				this.stop(new Timer.OnTimerEvent(this.showRecepies));
				this.showRecepies(TimerEvent.TIMER);
			}
		}
		
		/// <summary>
		/// Ends the magician's protection and restarts the heart countdown, which takes one heart
		/// immediately.
		/// </summary>
		public void resetMagicianHearts()
		{
			this._lovedMode = false;
			UnityAdapter.visible(this.needResipies.lovedMode, false);
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			this.showHPTime(TimerEvent.TIMER);
		}
		
        public static int count
        {
            get
            {
                return TGuest._count;
            }
        }
		
		/// <summary>
		/// Only guests with addtime, a positive client-bonus attribute, addScroll or an unknown
		/// flag qualify. Monsters and stay mode never get a chest. An addScroll flag makes it a
		/// gold chest.
		/// </summary>
		public void checkTouristBonus()
		{
			if (XmlDataAdapter.attrAsInt(this._xml, "addtime") <= 0 && XmlDataAdapter.attrAsInt(this._xml, "addсlients") <= 0 && XmlDataAdapter.attrAsString(this._xml, "addScroll") != "true" && !this._specialGuest.isUnknown)
			{
				return;
			}
			if (this._specialGuest.isUnknown && XmlDataAdapter.attrAsString(this._specialGuest.guestXML, "addScroll") != "true")
			{
				return;
			}
			if (this._specialGuest.isMonster)
			{
				return;
			}
			if (TKitchen.instance.stay)
			{
                return;
			}
			bool scroll = this._specialGuest.isUnknown ? XmlDataAdapter.attrAsString(this._specialGuest.guestXML, "addScroll") == "true" : XmlDataAdapter.attrAsString(this._xml, "addScroll") == "true";
			if (XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") > 0)
			{
				// timeLeft is in milliseconds. With a level time of 120 and 75000 ms left, 45
				// seconds have passed, which meets the 30-second minimum.
				int secondsLeft = TTimeCounter.win.timeLeft / 1000;
				int secondsPassed = TTimeCounter.win.time - secondsLeft;
				if (secondsPassed >= 30)
				{
					this.rewardChest = new TRewardChest(XmlDataAdapter.attrAsInt(this._xml, "addtime"), scroll ? "gold" : "time", this._container);
                }
                else
                {
                    return;
				}
			}
			else
			{
				// In count-based levels, while fewer men are left than the level's count, a chest
				// appears only if more men remain than active guests.
				if (TKitchen.instance.mansCount < XmlDataAdapter.attrAsInt(TKitchen.instance.locXML["mans"], "count"))
				{
					int activeGuests = 0;
					for (int i = 0; i < TGuest.placesMask.Length; i++)
					{
						TGuest guest = TGuest.placesMask[i];
						if (guest != null && guest.activeClient)
						{
							activeGuests++;
						}
					}
					if (TKitchen.instance.mansCount <= activeGuests)
					{
						return;
					}
				}
				this.rewardChest = new TRewardChest(XmlDataAdapter.attrAsInt(this._xml, "addсlients"), scroll ? "gold" : "guest", this._container);
			}
			if (TKitchen.instance != null)
			{
				this.rewardChest.movieClip.SetParent(TKitchen.instance.clip.rewardLayer);
				if (this.rewardChest.movieClip.name.IndexOf("TouristChestTime") != -1)
				{
					this.rewardChest.movieClip.transform.localScale = Vector3.one;
				}
				// The chest appears 30 units right of and below the guest, and is kept in the
				// shared rewardChests list.
				Vector3 localPosition = this.movieClip.localPosition;
				localPosition.x += 30f;
				localPosition.y -= 30f;
				this.rewardChest.movieClip.localPosition = localPosition;
				TGuest.rewardChests.Add(this.rewardChest);
			}
		}

		/// <summary>
		/// Only a normal guest with pic 25 switches gloom, and never while the kitchen is loved.
		/// Switching off is cancelled if another normal pic-25 guest still holds a seat. Seated
		/// guests whose order is shown then join or leave gloom, while the rest get overlay 0
		/// shown.
		/// </summary>
		public void checkGloomMode(bool activate, TGuest gloomMaker, bool satisfied = true)
		{
			if (XmlDataAdapter.attrAsInt(gloomMaker._xml, "pic") != 25)
			{
				return;
			}
			if (TGuest.gloomMode == activate)
			{
				return;
			}
			if (TKitchen.instance.lovedYou)
			{
				return;
			}
			if (gloomMaker._specialGuest.isUnknown || gloomMaker._specialGuest.isMonster)
			{
				return;
			}
			TGuest.gloomMode = activate;
			if (!TGuest.gloomMode)
			{
				for (int i = 0; i < TGuest.placesMask.Length; i++)
				{
					TGuest otherGuest = TGuest.placesMask[i];
					if (otherGuest != null && otherGuest != gloomMaker && XmlDataAdapter.attrAsInt(otherGuest._xml, "pic") == 25 && !otherGuest._specialGuest.isUnknown && !otherGuest._specialGuest.isMonster)
					{
						TGuest.gloomMode = true;
						return;
					}
				}
			}
			for (int j = 0; j < TGuest.placesMask.Length; j++)
			{
				TGuest otherGuest = TGuest.placesMask[j];
				if (otherGuest != null && otherGuest != gloomMaker)
				{
					if (otherGuest.activeClient && otherGuest.recipeState > 0)
					{
						if (TGuest.gloomMode)
						{
							this.joiningIntoGloomMode(otherGuest);
						}
						else
						{
							this.salvationFromGloomMode(otherGuest, satisfied ? 10043 : 10043);
						}
					}
					else
					{
						UnityAdapter.visible(otherGuest.needResipies.color[0], true);
					}
				}
			}
		}
		
		/// <summary>
		/// Normal pic-25 guests are immune. The fast timeout is the normal one minus 4 s, raised to
		/// 2 s when that is 1 s or less: 8 gives 4, 5 gives 2. The decrement followed by
		/// showHPTime's increment leaves this instance's hpTime unchanged while re-arming its
		/// timer.
		/// </summary>
		public void joiningIntoGloomMode(TGuest guest)
		{
			if (XmlDataAdapter.attrAsInt(guest._xml, "pic") == 25 && !guest._specialGuest.isUnknown && !guest._specialGuest.isMonster)
			{
				return;
			}
			guest.guestOneHeartTimeoutFast = guest.guestOneHeartTimeout - 4f;
			guest.guestOneHeartTimeoutFast = ((guest.guestOneHeartTimeoutFast <= 1f) ? 2f : guest.guestOneHeartTimeoutFast);
			UnityAdapter.visible(guest.needResipies.color[0], false);
			UnityAdapter.visible(guest.needResipies.color[1], true);
			guest.needResipies.hp_mc_toGray();
			this.stop(new Timer.OnTimerEvent(this.showHPTime));
			this.hpTime--;
			this.hpTime = ((this.hpTime < 0) ? 0 : this.hpTime);
			this.showHPTime(TimerEvent.TIMER);
		}
		
		/// <summary>
		/// Puts the guest back on the normal timeout, restores hearts through the given recovery
		/// item and clears all three gloom overlays and the grey filter.
		/// </summary>
		public void salvationFromGloomMode(TGuest guest, int recoveryDishId)
		{
			guest.guestOneHeartTimeoutFast = guest.guestOneHeartTimeout;
			itemsLib.TItem recoveryItem = this._container.Resolve<itemsLib.TItem>();
			recoveryItem.init(recoveryDishId, null, null, 0);
			guest.heartsRecovery(recoveryItem);
			UnityAdapter.visible(guest.needResipies.color[0], false);
			UnityAdapter.visible(guest.needResipies.color[1], false);
			UnityAdapter.visible(guest.needResipies.color[2], false);
			guest.needResipies.hp_mc_resetFilter();
		}
		
		/// <summary>
		/// Turns gloom off outright and restores every active guest that is not pic 25 and whose
		/// order is shown, even when a pic-25 guest is still seated.
		/// </summary>
		public void salvationWithBoost()
		{
			if (!TGuest.gloomMode)
			{
				return;
			}
			TGuest.gloomMode = false;
			for (int i = 0; i < TGuest.placesMask.Length; i++)
			{
				TGuest guest = TGuest.placesMask[i];
				if (guest != null && XmlDataAdapter.attrAsInt(guest._xml, "pic") != 25 && guest.activeClient && guest.recipeState > 0)
				{
					this.salvationFromGloomMode(guest, 10043);
				}
			}
		}

		/// <summary>
		/// Keeps two normal pic-25 guests from sitting at once, and keeps pic 25 off unknown and
		/// monster slots (index + 1 against the 1-based arrival ids). It swaps the node with a
		/// later non-25 man in the location XML. If none exists it returns a copy with a random
		/// pic; null means use the node as is.
		/// </summary>
		private static XmlNode checkBlondesPosition(int currentIndex, IRandom random)
		{
			XmlElement mansElement = TKitchen.instance.locXML["mans"];
			List<XmlNode> manNodes = XmlDataAdapter.getChildrenOfType(mansElement, "man");
			currentIndex %= manNodes.Count;
			if (XmlDataAdapter.attrAsInt(manNodes[currentIndex], "pic") != 25)
			{
				return null;
			}
			bool needsSwap = false;
			if (TGuest.placesMask != null)
			{
				for (int i = 0; i < TGuest.placesMask.Length; i++)
				{
					TGuest guest = TGuest.placesMask[i];
					if (guest != null && XmlDataAdapter.attrAsInt(guest._xml, "pic") == 25 && !guest._specialGuest.isUnknown && !guest._specialGuest.isMonster)
					{
						needsSwap = true;
					}
				}
			}
			if (TKitchen.instance.unknownAt.IndexOf(currentIndex + 1) >= 0)
			{
				needsSwap = true;
			}
			if (TKitchen.instance.monsterAt.IndexOf(currentIndex + 1) >= 0)
			{
				needsSwap = true;
			}
			if (needsSwap)
			{
				XmlNode blondeXml = mansElement.ChildNodes[currentIndex].Clone();
				for (int j = currentIndex; j < TKitchen.instance.xmlClientCount; j++)
				{
					if (manNodes.Count > j && XmlDataAdapter.attrAsInt(manNodes[j], "pic") != 25)
					{
						mansElement.ReplaceChild(manNodes[j].Clone(), mansElement.ChildNodes[currentIndex]);
						mansElement.ReplaceChild(blondeXml, mansElement.ChildNodes[j]);
						needsSwap = false;
						break;
					}
				}
				if (needsSwap)
				{
                    blondeXml.Attributes["pic"].Value = random.Range(0, 3).ToString();
                    return blondeXml;
				}
			}
			return null;
        }

        /// <summary>
        /// Runs once: the timer is stopped, unsubscribed and dropped before the icon turns to
        /// "unknown".
        /// </summary>
        private void changeToUnknownRecipe(TimerEvent evt)
        {
            if (unknownRecipeTimer != null)
            {
                unknownRecipeTimer.stop();
                unknownRecipeTimer.onTimer -= this.changeToUnknownRecipe;
                unknownRecipeTimer = null;
            }
            itemRecepies = ItemIcon.getIcon(_library.createObject<Sprite>("unknown"));
            needResipies.setItemImage(itemRecepies);
        }

        public List<int> getDishId
        {
            get
            {
                return this.neededDishId;
            }
        }

        public GameObject NeedResipies
        {
            get
            {
                return this.needResipies.gameObject;
            }
        }

        /// <summary>
        /// Monsters use sound id 11 and unknown guests their special pic. Every clientsSound entry
        /// whose id matches is played, not just the first.
        /// </summary>
        private void checkGuestsSound(string soundName)
        {
            int picId = XmlDataAdapter.attrAsInt(this._xml, "pic");
            picId = (this._specialGuest.isMonster ? 11 : picId);
            picId = (this._specialGuest.isUnknown ? XmlDataAdapter.attrAsInt(this._specialGuest.guestXML, "pic") : picId);
            for (int i = 0; i < this._xmlClientSound.Count; i++)
            {
                XmlNode soundXml = this._xmlClientSound[i];
                if (picId != XmlDataAdapter.attrAsInt(soundXml, "id"))
                {
                    continue;
                }
                string soundClipName = XmlDataAdapter.attrAsString(soundXml, soundName);
                _tSounds.PlaySound(soundClipName, 0, true, 1f);
            }
        }

        /// <summary>
        /// Creates an item by id from the container. serveGuest uses it for the heart-recovery
        /// item.
        /// </summary>
        public itemsLib.TItem newTItem(int itemId)
        {
            itemsLib.TItem item = this._container.Resolve<itemsLib.TItem>();
            item.init(itemId, null, null, 0);
            return item;
        }
    }
}
