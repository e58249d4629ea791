/*
 * Drives the level-complete window. Start reads the result and start data from the presenter's
 * FinishLevelModel and binds item and particle prefabs in the Zenject container. It then fills the
 * rewards list, the friends leaderboard (only when the model reports a Facebook connection), the
 * star icons and a pool of looping particles. After one frame a coroutine measures the scroll
 * bounds, and from then on Update keeps the arrow buttons of both lists in step with the content
 * position. Ad button state comes from MonetizedAdsController for the level_complete placement; it
 * is refreshed by that controller's AvailabilityChanged event and by a once-a-second coroutine,
 * and OnDestroy undoes the bindings and the subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using advertising;
using analytics;
using app;
using DigitalRuby.Tween;
using Engine.Bindings;
using Engine.Localization;
using Models;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xmls;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// Also acts as an ISourceProvider, exposing the level location to bindings through getSource.
	/// </summary>
	public class FinishLevelView : MonoBehaviour, Engine.IWindowView, ISourceProvider
	{
		[Inject]
		private Engine.ILog _log;

		[Inject]
		private DiContainer _container;

		[Inject]
		private AdvertismentXmlWrapper _advertismentXmlWrapper;

		[Inject]
		private ILocalization _localization;

		[SerializeField]
		private Text _earnCountText;

		[SerializeField]
		private Text _nextButtonText;

		[SerializeField]
		private Toggle _shareToggle;

		[SerializeField]
		private Button _friendTopScrollButton;

		[SerializeField]
		private Button _friendDownScrollButton;

		[SerializeField]
		private Button _showAdVideoButton;

		[SerializeField]
		private Image _starIconActive1;

		[SerializeField]
		private Image _starIconActive2;

		[SerializeField]
		private Image _starIconActive3;

		[SerializeField]
		private GameObject _friendsScrollContent;

		[SerializeField]
		private GameObject _rewardsScrollContent;

		[SerializeField]
		private GameObject _friendItemPrefab;

		[SerializeField]
		private GameObject _rewardItemPrefab;

		/// <summary>
		/// Number of rounds in createParticles; each round creates one instance of each of the
		/// three particle prefabs.
		/// </summary>
		[SerializeField]
		private int _particlesPoolCount;

		[SerializeField]
		private ParticleCompleteTrigger _particlesOne;

		[SerializeField]
		private ParticleCompleteTrigger _particlesTwo;

		[SerializeField]
		private ParticleCompleteTrigger _particlesThree;

		[SerializeField]
		private Transform _particlesParent;

		/// <summary>
		/// Corners of the rectangle, in the particle parent's anchored coordinates, where a
		/// particle is placed each time it restarts.
		/// </summary>
		[SerializeField]
		private Vector2 _minCoordinates;

		[SerializeField]
		private Vector2 _maxCoordinates;

		[SerializeField]
		private Text _availiabilityIconText;

		[SerializeField]
		private Text _availiabilityIconTitle;

		[SerializeField]
		private GameObject _noConnection;

		[SerializeField]
		private GameObject _connection;

		public ScrollRect RewardScrollController;

		public Button RewardScrollLeftBtn;

		public Button RewardScrollRightBtn;

		public GameObject CloseBtn;

		private Vector2Tween _scrollTween;

		private List<RewardItemView> _rewardItems;

		private List<GameObject> _friendItems;

		/// <summary>
		/// Height of one friend row plus the layout spacing; it stays 0 until the first row is
		/// created and then sets the step of one friend scroll.
		/// </summary>
		private float _friendItemHeight;

		private List<ParticleCompleteTrigger> _particles = new List<ParticleCompleteTrigger>();

		private FinishLevelPresenter _presenter;

		/// <summary>
		/// Half-transparent tint given to a scroll arrow while it is disabled at a bound.
		/// </summary>
		private Color _disableColor = new Color(1f, 1f, 1f, 0.5f);

		private Color _enableColor = new Color(1f, 1f, 1f, 1f);

		private StartKitchenData _startKitchenData;

		private global::kitchenLib.KitchenResult _kitchenResult;

		/// <summary>
		/// Scroll bounds are filled by ScrollRewardsContentToLeft one frame after Start; until then
		/// they are 0.
		/// </summary>
		private float _rewardPanelLeftMaxPos;

		private float _rewardPanelRightMaxPos;

		private float _rewardItemWidth;

		private const int MAX_VISIBLE_REWARD_ITEMS = 3;

		private const int MAX_VISIBLE_FRIEND = 3;

		private float _friendsPanelTopMaxPos;

		private float _friendsPanelBottomMaxPos;

		private RectTransform _rewardRect;

		private int _adEarnQty;

		/// <summary>
		/// Last result of isAvailable for the level_complete placement; starting true lets the
		/// first limited tick of AdsIconUpdate refresh the ad state.
		/// </summary>
		private bool _adAvailable = true;

		/// <summary>
		/// Cached one-second wait, reused by every tick of AdsIconUpdate.
		/// </summary>
		private WaitForSeconds _delay = new WaitForSeconds(1f);

		public int adEarnQty
		{
			get
			{
				return this._adEarnQty;
			}
			set
			{
				this._adEarnQty = value;
			}
		}

		public GameObject getGameObject()
		{
			return base.gameObject;
		}

		/// <summary>
		/// Must run before Start, which reads the model through _presenter; the cast requires a
		/// FinishLevelPresenter.
		/// </summary>
		public void init(Engine.IWindowPresenter presenter)
		{
			this._presenter = (FinishLevelPresenter)presenter;
		}

		private void Awake()
		{
			// Subscribed here and removed in OnDestroy, so availability changes refresh the ad
			// button while the window exists.
			MonetizedAdsController.instance.AvailabilityChanged += this.updateAd;
		}

		private void Start()
		{
			FinishLevelModel finishLevelModel = (FinishLevelModel)this._presenter.model;
			this._startKitchenData = finishLevelModel.startKitchenData;
			this._kitchenResult = finishLevelModel.kitchenResult;
			// These bindings must exist before initRewardsPanel, initFriendsPanel and
			// createParticles resolve instances; because they are transient, each resolve creates
			// a fresh prefab copy.
			this._container.Bind<FriendItemView>().FromComponentInNewPrefab(this._friendItemPrefab).AsTransient();
			this._container.Bind<RewardItemView>().FromComponentInNewPrefab(this._rewardItemPrefab).AsTransient();
			this._container.Bind<ParticleCompleteTrigger>().WithId("particle0").FromComponentInNewPrefab(this._particlesOne).AsTransient();
			this._container.Bind<ParticleCompleteTrigger>().WithId("particle1").FromComponentInNewPrefab(this._particlesTwo).AsTransient();
			this._container.Bind<ParticleCompleteTrigger>().WithId("particle2").FromComponentInNewPrefab(this._particlesThree).AsTransient();
			this._earnCountText.text = this._kitchenResult.gold.ToString();
			// Bonus levels show the ON_MAP text on the next button; other levels show NEXT.
			this._nextButtonText.text = app.Game.instance.getText((!this._kitchenResult.loc.isBonusLevel) ? "NEXT" : "ON_MAP");
			this._rewardRect = this._rewardsScrollContent.GetComponent<RectTransform>();
			this.initRewardsPanel(finishLevelModel.getRewards());
			// Without a Facebook connection the share toggle is hidden and forced off, so
			// nextPressed passes false and the friends panel is never filled.
			if (!finishLevelModel.isFbConnected)
			{
				this._noConnection.SetActive(true);
				this._connection.SetActive(false);
				this._shareToggle.gameObject.SetActive(false);
				this._shareToggle.isOn = false;
			}
			else
			{
				this._noConnection.SetActive(false);
				this._connection.SetActive(true);
				this._shareToggle.gameObject.SetActive(true);
				this.initFriendsPanel();
			}
			this.updateAd();
			// The location turns the earned gold into a star count; setStars shows 0, or any value
			// above 3, as no stars.
			this.setStars(this._startKitchenData.location.location.getStarsByGold(this._kitchenResult.gold));
			this.createParticles();
			base.StartCoroutine(this.ScrollRewardsContentToLeft());
			base.StartCoroutine(this.AdsIconUpdate());
		}

		/// <summary>
		/// Runs for the window's lifetime. After one frame it ticks once per second, showing the
		/// remaining limit time while the placement is limited and refreshing the ad state.
		/// </summary>
		private IEnumerator AdsIconUpdate()
		{
			yield return null;
			for (;;)
			{
				if (MonetizedAdsController.instance.isLimited("level_complete"))
				{
					string timeLeftText = mwUtils.SecToTime(MonetizedAdsController.instance.GetTimeLeft("level_complete"), false, this._localization);
					this._availiabilityIconText.text = timeLeftText;
					// While limited, updateAd runs only if an ad was available at the last check;
					// after that, only the AvailabilityChanged event or the end of the limit
					// reaches updateAd again.
					if (this._adAvailable)
					{
						this.updateAd();
					}
				}
				else
				{
					this.updateAd();
				}
				yield return this._delay;
			}
		}

		/// <summary>
		/// When no ad is available, the button is hidden. When the placement is limited, the button
		/// shows at half alpha and its inner Button is disabled. Otherwise it is fully active. The
		/// timer text and title show only in the available-but-limited case.
		/// </summary>
		private void updateAd()
		{
			bool isLimited = MonetizedAdsController.instance.isLimited("level_complete");
			this._adAvailable = MonetizedAdsController.instance.isAvailable("level_complete", false);
			Debug.LogFormat("[AD] FinishLevelView isLimited = {0}, _adAvailable = {1}", new object[] { isLimited, this._adAvailable });
			if (this._adAvailable)
			{
				XmlNode adReward = this._advertismentXmlWrapper.getAdReward("level_complete");
				// The reward for watching is the gold attribute of the placement's reward node, or
				// 1 when the XML has no such node.
				this.adEarnQty = ((adReward == null) ? 1 : adReward.attrAsInt("gold", false));
				this._showAdVideoButton.GetComponentInChildren<Button>().enabled = !isLimited;
				this._showAdVideoButton.gameObject.GetComponent<CanvasGroup>().alpha = ((!isLimited) ? 1f : 0.5f);
			}
			this._availiabilityIconText.gameObject.SetActive(this._adAvailable && isLimited);
			this._availiabilityIconTitle.gameObject.SetActive(this._adAvailable && isLimited);
			this._showAdVideoButton.gameObject.SetActive(this._adAvailable);
		}

		/// <summary>
		/// Waits until the end of the first frame so the layout has placed the created items before
		/// their positions are measured.
		/// </summary>
		private IEnumerator ScrollRewardsContentToLeft()
		{
			yield return new WaitForEndOfFrame();
			this._presenter.endLevelCheck();
			this.RewardScrollController.horizontalNormalizedPosition = 0f;
			this._rewardPanelLeftMaxPos = Mathf.FloorToInt(this._rewardRect.anchoredPosition.x);
			// The right bound lies one item width further left for each item beyond three. With
			// the left edge at 0, width 200 and 5 rewards, it is 0 - 200 * 2 = -400. With three or
			// fewer items the arrows are hidden below.
			this._rewardPanelRightMaxPos = Mathf.FloorToInt(this._rewardPanelLeftMaxPos - this._rewardItemWidth * (this._rewardsScrollContent.transform.childCount - 3));
			this._friendsPanelTopMaxPos = this._friendsScrollContent.transform.localPosition.y;
			this._friendsPanelBottomMaxPos = this._friendsPanelTopMaxPos - this._friendItemHeight * (this._friendsScrollContent.transform.childCount - 3);
			if (this._friendsScrollContent.transform.childCount <= 3)
			{
				this._friendDownScrollButton.gameObject.SetActive(false);
				this._friendTopScrollButton.gameObject.SetActive(false);
			}
			else
			{
				this.CheckFriendsButtonsForVisibility();
				this._friendDownScrollButton.gameObject.SetActive(true);
				this._friendTopScrollButton.gameObject.SetActive(true);
			}
			if (this._rewardsScrollContent.transform.childCount <= 3)
			{
				this.RewardScrollLeftBtn.gameObject.SetActive(false);
				this.RewardScrollRightBtn.gameObject.SetActive(false);
			}
			else
			{
				this.CheckRewardsButtonsForVisibility();
				this.RewardScrollLeftBtn.gameObject.SetActive(true);
				this.RewardScrollRightBtn.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Runs every frame, so arrow state and tint follow the content even while a tween is
		/// moving it.
		/// </summary>
		private void Update()
		{
			this.CheckFriendsButtonsForVisibility();
			this.CheckRewardsButtonsForVisibility();
		}

		/// <summary>
		/// Moves the content left by one item width but never past the right bound: at x = -300
		/// with bound -400 and width 200, the step is min(200, 100) = 100. Disabling the button
		/// blocks a repeat press; the next Update enables it again unless the bound has been
		/// reached.
		/// </summary>
		public void ScrollRewardsRight()
		{
			if (!this.RewardScrollRightBtn.enabled)
			{
				return;
			}
			float step = Mathf.Min(this._rewardItemWidth, Mathf.FloorToInt(this._rewardRect.anchoredPosition.x) - this._rewardPanelRightMaxPos);
			float targetX = this._rewardsScrollContent.transform.localPosition.x - step;
			this.TweenScroll(this._rewardsScrollContent, targetX, false);
			this.RewardScrollRightBtn.enabled = false;
		}

		public void ScrollRewardsLeft()
		{
			if (!this.RewardScrollLeftBtn.enabled)
			{
				return;
			}
			// Mirrors ScrollRewardsRight, capped by the remaining distance back to the left bound.
			float step = Mathf.Min(this._rewardItemWidth, this._rewardPanelLeftMaxPos - Mathf.FloorToInt(this._rewardRect.anchoredPosition.x));
			float targetX = this._rewardsScrollContent.transform.localPosition.x + step;
			this.TweenScroll(this._rewardsScrollContent, targetX, false);
			this.RewardScrollLeftBtn.enabled = false;
		}

		private void CheckRewardsButtonsForVisibility()
		{
			this.CheckButtonsForVisibility(Mathf.FloorToInt(this._rewardRect.anchoredPosition.x), this._rewardPanelLeftMaxPos, this._rewardPanelRightMaxPos, this.RewardScrollLeftBtn, this.RewardScrollRightBtn);
		}

		private void CheckFriendsButtonsForVisibility()
		{
			this.CheckButtonsForVisibility(-this._friendsScrollContent.transform.localPosition.y, this._friendsPanelTopMaxPos, this._friendsPanelBottomMaxPos, this._friendTopScrollButton, this._friendDownScrollButton);
		}

		/// <summary>
		/// btnMax is disabled when the position is at or beyond min, and btnMin when it is at or
		/// beyond max; each is re-enabled otherwise. Enabled state and colour change only when the
		/// state flips, so calling this every frame does not keep resetting the tint. For rewards,
		/// min is the left bound (the larger x) and max the right bound.
		/// </summary>
		private void CheckButtonsForVisibility(float contentPos, float min, float max, Button btnMax, Button btnMin)
		{
			bool btnMaxEnabled = btnMax.enabled;
			bool btnMinEnabled = btnMin.enabled;
			if (contentPos >= min)
			{
				if (btnMaxEnabled)
				{
					btnMax.enabled = false;
					btnMax.image.color = this._disableColor;
				}
			}
			else if (!btnMaxEnabled)
			{
				btnMax.enabled = true;
				btnMax.image.color = this._enableColor;
			}
			if (contentPos <= max)
			{
				if (btnMinEnabled)
				{
					btnMin.enabled = false;
					btnMin.image.color = this._disableColor;
				}
				return;
			}
			if (!btnMinEnabled)
			{
				btnMin.enabled = true;
				btnMin.image.color = this._enableColor;
			}
		}

		/// <summary>
		/// Only the name TLocation resolves, to the start data's location; any other name gives
		/// null.
		/// </summary>
		public object getSource(string name)
		{
			if (name == "TLocation")
			{
				return this._startKitchenData.location;
			}
			return null;
		}

		public void closePressed()
		{
			this._presenter.closePressed();
		}

		public void nextPressed()
		{
			// Passes the share toggle state along with the next action.
			this._presenter.nextPressed(this._shareToggle.isOn);
		}

		public void shopPressed()
		{
			this._log.logFormat("[FinishLevelView] Кнопка Магазин", new object[0]);
			this._presenter.shopPressed();
		}

		public void invitePressed()
		{
			this._presenter.invitePressed();
		}

		/// <summary>
		/// Lowers the friends content y by one row height; the button stays disabled until the next
		/// Update re-checks the bounds.
		/// </summary>
		public void friendTopScrollPressed()
		{
			if (!this._friendTopScrollButton.enabled)
			{
				return;
			}
			float targetY = this._friendsScrollContent.transform.localPosition.y - this._friendItemHeight;
			this.TweenScroll(this._friendsScrollContent, targetY, true);
			this._friendTopScrollButton.enabled = false;
		}

		public void friendDownScrollPressed()
		{
			if (!this._friendDownScrollButton.enabled)
			{
				return;
			}
			float targetY = this._friendsScrollContent.transform.localPosition.y + this._friendItemHeight;
			this.TweenScroll(this._friendsScrollContent, targetY, true);
			this._friendDownScrollButton.enabled = false;
		}

		public List<RewardItemView> getRewardItems
		{
			get
			{
				return this._rewardItems;
			}
		}

		/// <summary>
		/// Animates from the current local position over 0.4 seconds with quadratic ease-out.
		/// offsetValue is an absolute target on the chosen axis, not a delta, and the other axis
		/// keeps its value.
		/// </summary>
		private void TweenScroll(GameObject scrollContent, float offsetValue, bool isVertical = true)
		{
			Vector2 startPos = scrollContent.transform.localPosition;
			Vector2 endPos = new Vector2(startPos.x, offsetValue);
			if (!isVertical)
			{
				endPos = new Vector2(offsetValue, startPos.y);
			}
			scrollContent.Tween("MoveScroll", startPos, endPos, 0.4f, TweenScaleFunctions.QuadraticEaseOut, delegate(ITween<Vector2> t)
			{
				scrollContent.transform.localPosition = t.CurrentValue;
			}, null);
		}

		public void connectPressed()
		{
			this._presenter.connectPressed();
		}

		/// <summary>
		/// Refreshes availability right before showing the ad; the window is closed through the
		/// presenter whether or not an ad was shown.
		/// </summary>
		public void showAdPressed()
		{
			this.updateAd();
			if (this._adAvailable)
			{
				MonetizedAdsController.instance.showIncentivizedAd("level_complete");
			}
			else
			{
				Debug.LogFormat("showAdPressed pressed, is available={0}", new object[] { this._adAvailable });
			}
			this._presenter.closePressed();
		}

		/// <summary>
		/// Creates one row per friend entry in list order, numbers ranks from 1, and routes each
		/// row's click to challengeFriend with the uid it passes.
		/// </summary>
		private void initFriendsPanel()
		{
			List<FriendListData> data = this._presenter.getFriendsData();
			this._friendItems = new List<GameObject>();
			int count = data.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject friendItem = this._container.Resolve<FriendItemView>().gameObject;
				friendItem.transform.SetParent(this._friendsScrollContent.transform);
				friendItem.transform.localScale = new Vector3(1f, 1f, 1f);
				FriendItemView friendItemView = friendItem.GetComponent<FriendItemView>();
				friendItemView.setData(data[i]);
				friendItemView.orderText.text = (i + 1).ToString();
				friendItemView.OnClick = new Action<string>(this.challengeFriend);
				// Row height is measured once, from the first row, plus the vertical layout
				// spacing; with an empty friends list it stays 0.
				if (this._friendItemHeight == 0f)
				{
					RectTransform itemRect = friendItem.GetComponent<RectTransform>();
					this._friendItemHeight = itemRect.rect.height + this._friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
				}
				this._friendItems.Add(friendItem);
			}
		}

		private void challengeFriend(string uid)
		{
			this._presenter.challengeFriendPressed(uid);
		}

		private void initRewardsPanel(List<RewardData> rewards)
		{
			this._rewardItems = new List<RewardItemView>();
			// Item width comes from the prefab's rect without layout spacing, and sets both the
			// reward scroll step and the bound calculation.
			this._rewardItemWidth = this._rewardItemPrefab.GetComponent<RectTransform>().rect.width;
			for (int i = 0; i < rewards.Count; i++)
			{
				RewardItemView rewardItemView = this._container.Resolve<RewardItemView>();
				rewardItemView.transform.SetParent(this._rewardsScrollContent.transform);
				rewardItemView.transform.localScale = new Vector3(1f, 1f, 1f);
				rewardItemView.setData(rewards[i]);
				this._rewardItems.Add(rewardItemView);
			}
		}

		/// <summary>
		/// Counts 1 to 3 light that many stars in order; any other value, such as 0, turns all
		/// three off.
		/// </summary>
		private void setStars(int countStars)
		{
			switch (countStars)
			{
			case 1:
				this._starIconActive1.enabled = true;
				this._starIconActive2.enabled = false;
				this._starIconActive3.enabled = false;
				break;
			case 2:
				this._starIconActive1.enabled = true;
				this._starIconActive2.enabled = true;
				this._starIconActive3.enabled = false;
				break;
			case 3:
				this._starIconActive1.enabled = true;
				this._starIconActive2.enabled = true;
				this._starIconActive3.enabled = true;
				break;
			default:
				this._starIconActive1.enabled = false;
				this._starIconActive2.enabled = false;
				this._starIconActive3.enabled = false;
				break;
			}
		}

		/// <summary>
		/// Removes every binding Start added and the handler Awake added, so the same types and ids
		/// are free for a later binding.
		/// </summary>
		public void OnDestroy()
		{
			this._container.Unbind<RewardItemView>();
			this._container.Unbind<FriendItemView>();
			this._container.UnbindId<ParticleCompleteTrigger>("particle0");
			this._container.UnbindId<ParticleCompleteTrigger>("particle1");
			this._container.UnbindId<ParticleCompleteTrigger>("particle2");
			if (this._scrollTween != null)
			{
				this._scrollTween.Stop(TweenStopBehavior.DoNotModify);
			}
			this._scrollTween = null;
			MonetizedAdsController.instance.AvailabilityChanged -= this.updateAd;
		}

		/// <summary>
		/// Builds _particlesPoolCount rounds of one instance of each prefab, so a count of 2 gives
		/// 6 particles in the order particle0, 1, 2, 0, 1, 2. Each particle re-randomises and
		/// replays whenever it reports completion, which keeps it looping.
		/// </summary>
		private void createParticles()
		{
			for (int i = 0; i < this._particlesPoolCount; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					string particleId = "particle" + j;
					ParticleCompleteTrigger particle = this._container.ResolveId<ParticleCompleteTrigger>(particleId);
					particle.OnPlayComplete += this.updateParticleSystem;
					particle.transform.SetParent(this._particlesParent);
					particle.transform.localScale = Vector3.one;
					this._particles.Add(particle);
				}
			}
			base.StartCoroutine(this.RunParticlesSystem());
		}

		private void updateParticleSystem(ParticleCompleteTrigger particleObject)
		{
			// Places the particle at a random point inside the rectangle given by _minCoordinates
			// and _maxCoordinates, then restarts it.
			particleObject.RectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(this._minCoordinates.x, this._maxCoordinates.x), UnityEngine.Random.Range(this._minCoordinates.y, this._maxCoordinates.y));
			particleObject.Reset();
			particleObject.Play();
		}

		/// <summary>
		/// Starts every pooled particle in the same frame; the random 0 to 2 second wait comes
		/// afterwards, with nothing following it.
		/// </summary>
		private IEnumerator RunParticlesSystem()
		{
			for (int i = 0; i < this._particles.Count; i++)
			{
				this.updateParticleSystem(this._particles[i]);
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2f));
		}
	}
}
