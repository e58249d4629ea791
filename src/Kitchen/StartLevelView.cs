/*
 * Builds and runs the pre-level window. Start reads the start data from the presenter's model,
 * registers transient prefab bindings in the injected container, then fills the premium, booster,
 * recipe, friends and reward lists and the star icons. Whether the level is a bonus level decides
 * which panels show, and model.isFbConnected decides whether the friends panel shows. Button
 * handlers either forward to the presenter or tween a list by one item step, measured from the
 * first item created. playPressed sends the checked booster and premium items, and OnDestroy
 * removes the bindings that Start made.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using DigitalRuby.Tween;
using Engine;
using Engine.Bindings;
using Engine.Localization;
using LitJson;
using Models;
using Net;
using ui;
using utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen {
	public class StartLevelView : MonoBehaviour, IWindowView, ISourceProvider {
		[SerializeField] private Text _earnCountText;
		[SerializeField] private Text _costText;
		[SerializeField] private Image _starIconActive1;
		[SerializeField] private Image _starIconActive2;
		[SerializeField] private Image _starIconActive3;
		[SerializeField] private Image _playBtnImage;
		[SerializeField] private Sprite _goldIcon;
		[SerializeField] private Sprite _keysIcon;
		[SerializeField] private Sprite _moneyIcon;
		[SerializeField] private Sprite _foodIcon;
		[SerializeField] private ScrollRect _premiumScroll;
		[SerializeField] private GameObject _leftPremiumButton;
		[SerializeField] private GameObject _rightPremiumButton;
		[SerializeField] private GameObject _friendsScrollContent;
		[SerializeField] private GameObject _recipeScrollContent;
		[SerializeField] private GameObject _premiumScrollContent;
		[SerializeField] private GameObject _boostsScrollContent;
		[SerializeField] private GameObject[] _rewardsScrollContent;
		[SerializeField] private GameObject _friendItemPrefab;
		[SerializeField] private GameObject _recipeItemPrefab;
		[SerializeField] private GameObject _premiumItemPrefab;
		[SerializeField] private GameObject _boosterItemPrefab;
		[SerializeField] private GameObject _rewardItemPrefab;
		[SerializeField] private GameObject _noConnection;
		[SerializeField] private GameObject _connection;
		[SerializeField] private GameObject _recipes;
		[SerializeField] private GameObject _bonusLevel;
		[SerializeField] private GameObject _chef;
		[SerializeField] private GameObject _recipesRect;
		[SerializeField] private GameObject _premiumRect;
		[SerializeField] private Button[] _leftButtons;
		[SerializeField] private Button[] _rightButtons;
		public BoosterTooltip _tooltipStar1;
		public BoosterTooltip _tooltipStar2;
		public BoosterTooltip _tooltipStar3;
		public BoosterTooltip _tooltipPremium;
		public Button buttonPlay;
		public Image playButtonIcon;

		/// <summary>
		/// Coroutine that hides the visible tooltip after two seconds; it is null when no hide is
		/// pending.
		/// </summary>
		private Coroutine _hideTooltipCoroutine;
		/// <summary>
		/// Only the most recently started scroll tween is kept, so OnDestroy can stop just that
		/// one.
		/// </summary>
		private Vector2Tween _scrollTween;
		private List<GameObject> _friendItems;
		private List<RecipeItemView> _recipeItems;
		private List<BoosterItemView> _premiumItems;
		private List<BoosterItemView> _boosterItems;
		private StartLevelPresenter _presenter;
		private StartKitchenData _startKitchenData;
		/// <summary>
		/// Item steps used by the scroll buttons. A value of 0 means not yet measured, and the init
		/// methods test for it so they measure only the first item they create.
		/// </summary>
		private float _friendItemHeight;
		private float _recipeItemHeight;
		private float _rewardItemWidth;
		private float _premiumItemWidth;

		[Inject] private ILog _log;
		[Inject] private DiContainer _container;
		[Inject] private readonly ICoroutineHost _coroutineProvider;

		#region interface implementations

		public GameObject getGameObject() {
			return gameObject;
		}

		public void init(IWindowPresenter presenter) {
			_presenter = (StartLevelPresenter) presenter;
		}

		/// <summary>
		/// Loads the start data on demand because this can be read before Start has run. init must
		/// have supplied the presenter first.
		/// </summary>
		public bool isBonusLevel {
			get {
				if (_startKitchenData == null) {
					getStartData();
				}
				return _startKitchenData.location.isBonusLevel;
			}
		}

		private void getStartData() {
			var model = (StartLevelModel) _presenter.model;
			_startKitchenData = model.startKitchenData;
		}

		#endregion

		private void Start() {
			getStartData();

			// Transient bindings make a fresh prefab copy on every Resolve. The two
			// BoosterItemView bindings differ only by the ids "boost" and "premium", so the init
			// methods must resolve with the same ids.
			_container.Bind<RecipeItemView>().FromComponentInNewPrefab(_recipeItemPrefab).AsTransient();
			_container.Bind<BoosterItemView>().WithId("boost").FromComponentInNewPrefab(_boosterItemPrefab).AsTransient();
			_container.Bind<FriendItemView>().FromComponentInNewPrefab(_friendItemPrefab).AsTransient();
			_container.Bind<BoosterItemView>().WithId("premium").FromComponentInNewPrefab(_premiumItemPrefab).AsTransient();
			_container.Bind<RewardItemView>().FromComponentInNewPrefab(_rewardItemPrefab).AsTransient();

			// Shows the gold earned for three stars.
			_earnCountText.text = _startKitchenData.location.location.goldForStar3.ToString();
			setLevelCost();

			var model = (StartLevelModel) _presenter.model;
			initPremiumFoods(model.getPremiumItems());
			initBoosts(model.getBoosters());

			// A bonus level shows the chef and hides the recipes; any other level shows the
			// recipes. The friends panel needs a non-bonus level and model.isFbConnected, and
			// _noConnection is its inverse, so a bonus level shows _noConnection.
			_bonusLevel.SetActive(_startKitchenData.location.isBonusLevel);
			_chef.SetActive(_bonusLevel.activeSelf);
			_recipes.SetActive(!_bonusLevel.activeSelf);

			_connection.SetActive(!_bonusLevel.activeSelf && model.isFbConnected);
			_noConnection.SetActive(!_connection.activeSelf);

			// Each panel is built only when it is visible. Otherwise its item list stays null, so
			// getRecipeItems returns null on bonus levels.
			if (_connection.activeSelf) {
				initFriendsPanel();
			}

			if (_recipes.activeSelf) {
				initRecipePanel(model.getRecipes());
			}

			if (_bonusLevel.activeSelf) {
				initRewardsPanel();
			}

			setStars(_startKitchenData.location.getStars());
		}

		/// <summary>
		/// Picks the play button's icon and price from the level XML. Bonus levels check money,
		/// then gold, then fall back to keys: with money 0 and gold 5, the gold icon shows with the
		/// START_LEVEL_BUTTON text followed by " 5". Other levels show the energy attribute with
		/// the food icon.
		/// </summary>
		private void setLevelCost() {
			var level = _startKitchenData.location.location.xml;
			if (_startKitchenData.location.isBonusLevel) {
				if (XmlDataAdapter.attrAsInt(level, "money") > 0) {
					_playBtnImage.sprite = _moneyIcon;
					_costText.text = Game.instance.getText("START_LEVEL_BUTTON") + " " + XmlDataAdapter.attrAsString(level, "money");
				} else if (XmlDataAdapter.attrAsInt(level, "gold") > 0) {
					_playBtnImage.sprite = _goldIcon;
					_costText.text = Game.instance.getText("START_LEVEL_BUTTON") + " " + XmlDataAdapter.attrAsString(level, "gold");
				} else {
					_playBtnImage.sprite = _keysIcon;
					_costText.text = Game.instance.getText("START_LEVEL_BUTTON") + " " + XmlDataAdapter.attrAsString(level, "keys");
				}
				return;
			}
			_playBtnImage.sprite = _foodIcon;
			_costText.text = Game.instance.getText("START_LEVEL_BUTTON") + " " + XmlDataAdapter.attrAsString(level, "energy");
		}

		/// <summary>
		/// Removes the five bindings Start added to the container. It then stops the running scroll
		/// tween and leaves the content where it is.
		/// </summary>
		public void OnDestroy() {
			_container.Unbind<RecipeItemView>();
			_container.Unbind<FriendItemView>();
			_container.UnbindId<BoosterItemView>("boost");
			_container.UnbindId<BoosterItemView>("premium");
			_container.Unbind<RewardItemView>();

			if (_scrollTween != null) {
				_scrollTween.Stop(TweenStopBehavior.DoNotModify);
			}
			_scrollTween = null;
		}

		#region ISourceProvider

		/// <summary>
		/// Answers only the name TLocation, with the current location; any other name yields null.
		/// </summary>
		public object getSource(string name) {
			return name == "TLocation" ? _startKitchenData.location : null;
		}

		#endregion

		public void closePressed() {
			_presenter.closePressed();
		}

		/// <summary>
		/// Passes the checked boosters first, then the checked premium items.
		/// </summary>
		public void playPressed() {			
			_presenter.playPressed(getSelectedBoosters(), getSelectedPremium());
		}

		public void shopPressed() {
			_presenter.shopPressed();
		}

		public void invitePressed() {
			_presenter.invitePressed();
		}

		/// <summary>
		/// BoosterTypes.None selects the premium-food tooltip in helpStarPressed.
		/// </summary>
		public void helpPremiumFoodPressed() {
			helpStarPressed((int) BoosterTypes.None);
		}

		/// <summary>
		/// Shows one tooltip for two seconds. A star tooltip shows only while that star is not yet
		/// earned, that is, while its active icon is disabled. If the chosen tooltip is already up,
		/// nothing restarts; otherwise any pending hide is stopped, all four tooltips are hidden
		/// and the chosen one is shown.
		/// </summary>
		public void helpStarPressed(int star) {
			BoosterTooltip tooltip = null;
			switch (star) {
				case (int) BoosterTypes.None:
					tooltip = _tooltipPremium;
					break;
				case (int) BoosterTypes.Star1:
					if (_starIconActive1.enabled) return;
					tooltip = _tooltipStar1;
					break;
				case (int) BoosterTypes.Star2:
					if (_starIconActive2.enabled) return;
					tooltip = _tooltipStar2;
					break;
				case (int) BoosterTypes.Star3:
					if (_starIconActive3.enabled) return;
					tooltip = _tooltipStar3;
					break;
			}
			if (tooltip.gameObject.activeSelf) {
				return;
			}
			// Stopping the old coroutine keeps it from setting _hideTooltipCoroutine to null while
			// the new tooltip counts down.
			if (_hideTooltipCoroutine != null) {
				StopCoroutine(_hideTooltipCoroutine);
			}
			_tooltipStar1.gameObject.SetActive(false);
			_tooltipStar2.gameObject.SetActive(false);
			_tooltipStar3.gameObject.SetActive(false);
			_tooltipPremium.gameObject.SetActive(false);
			_hideTooltipCoroutine = StartCoroutine(showTooltip(tooltip));
		}

		/// <summary>
		/// Vertical lists step one item height from the current y: top subtracts and down adds.
		/// With an item height of 90 and the content at y 180, top tweens to 90.
		/// </summary>
		public void recipeTopScrollPressed() {
			var value = _recipeScrollContent.transform.localPosition.y - _recipeItemHeight;
			TweenScroll(_recipeScrollContent, value);
		}

		public void recipeDownScrollPressed() {
			var value = _recipeScrollContent.transform.localPosition.y + _recipeItemHeight;
			TweenScroll(_recipeScrollContent, value);
		}

		public void friendTopScrollPressed() {
			var value = _friendsScrollContent.transform.localPosition.y - _friendItemHeight;
			TweenScroll(_friendsScrollContent, value);
		}

		public void friendDownScrollPressed() {
			var value = _friendsScrollContent.transform.localPosition.y + _friendItemHeight;
			TweenScroll(_friendsScrollContent, value);
		}

		/// <summary>
		/// Horizontal lists step one item width: left adds and right subtracts. index picks one of
		/// the reward panels in _rewardsScrollContent.
		/// </summary>
		public void rewardsLeftScrollPressed(int index) {
			var value = _rewardsScrollContent[index].transform.localPosition.x + _rewardItemWidth;
			TweenScroll(_rewardsScrollContent[index], 0, value);
		}

		public void rewardsRightScrollPressed(int index) {
			var value = _rewardsScrollContent[index].transform.localPosition.x - _rewardItemWidth;
			TweenScroll(_rewardsScrollContent[index], 0, value);
		}

		public void premiumItemsLeftScrollPressed() {
			var value = _premiumScrollContent.transform.localPosition.x + _premiumItemWidth;
			TweenScroll(_premiumScrollContent, 0, value);
		}

		public void premiumItemsRightcrollPressed() {
			var value = _premiumScrollContent.transform.localPosition.x - _premiumItemWidth;
			TweenScroll(_premiumScrollContent, 0, value);
		}

		public void connectPressed() {
			_presenter.connectPressed();
		}

		public List<BoosterItemView> getBoosterItems {
			get { return _boosterItems; }
		}

		public List<BoosterItemView> getPremiumItems {
			get { return _premiumItems; }
		}

		public GameObject getRecipesScrollGameObject {
			get { return _recipesRect; }
		}

		public GameObject getPremiumScrollGameObject {
			get { return _premiumRect; }
		}

		public List<RecipeItemView> getRecipeItems {
			get { return _recipeItems; }
		}

		public int getPremiumItemsTotalCount {
			get { return _premiumItems.Count; }
		}

		/// <summary>
		/// Recomputed on every read by walking the premium items.
		/// </summary>
		public int getPremiumItemsSelectedCount {
			get { var selectedPremium = getSelectedPremium(); return selectedPremium.Length; }
		}

		/// <summary>
		/// A newX of 0 selects a vertical move to newY that keeps x; any other newX moves
		/// horizontally to newX and keeps y. The tween starts from the current local position, so a
		/// press during a running tween steps from the in-between position. It lasts one second
		/// with quadratic ease-out.
		/// </summary>
		private void TweenScroll(GameObject scrollContent, float newY, float newX = 0) {
			var transform = scrollContent.transform;
			var pos = (Vector2)transform.localPosition;
			var finishPos = newX == 0 ? new Vector2(pos.x, newY) : new Vector2(newX, pos.y);

			// The update callback writes each interpolated value back to the transform; the
			// completion callback does nothing.
			_scrollTween = scrollContent.gameObject.Tween("MoveScroll", pos, finishPos, 1f, TweenScaleFunctions.QuadraticEaseOut, t => {
				transform.localPosition = t.CurrentValue;
			}, t => {
				
			});
		}

		/// <summary>
		/// Creates one premium item per XML node under the premium content. The step width comes
		/// from the prefab rather than from an instance.
		/// </summary>
		private void initPremiumFoods(List<XmlNode> premiumItems) {
			_premiumItems = new List<BoosterItemView>();
			_premiumItemWidth = _premiumItemPrefab.GetComponent<RectTransform>().GetWidth();
			for (var i = 0; i < premiumItems.Count; ++i) {
				var view = _container.ResolveId<BoosterItemView>("premium");

				var transform = view.transform;
				transform.SetParent(_premiumScrollContent.transform);
				transform.localScale = new Vector3(1, 1, 1);
				view.setData(premiumItems[i]);
				// An item is preselected only when it has stock and the user's level is above 14,
				// that is, 15 or higher.
				view.isChecked = view.count > 0 && Game.instance.user.level > 14;
				_premiumItems.Add(view);
			}

			// More than four items turns on both arrows and, through the coroutine host,
			// horizontal scrolling. With four or fewer, both stay as the prefab set them.
			if (_premiumItems.Count > 4) {
				_leftPremiumButton.SetActive(true);
				_rightPremiumButton.SetActive(true);
				_coroutineProvider.StartCoroutine(RefreshPremiumScroll());
			}
		}

		/// <summary>
		/// Waits until the end of the frame, then enables horizontal scrolling and resets the
		/// scroll to the left edge (normalized 0).
		/// </summary>
		private System.Collections.IEnumerator RefreshPremiumScroll() {
			yield return new WaitForEndOfFrame();
			_premiumScroll.horizontal = true;
			_premiumScroll.horizontalNormalizedPosition = 0;
		}

		private void initBoosts(List<XmlNode> boosters) {
			_boosterItems = new List<BoosterItemView>();
			for (var i = 0; i < boosters.Count; i++) {
				var view = _container.ResolveId<BoosterItemView>("boost");
				var transform = view.transform;
				transform.SetParent(_boostsScrollContent.transform);
				transform.localScale = new Vector3(1, 1, 1);
				view.setData(boosters[i]);
				_boosterItems.Add(view);
			}
		}

		private XmlNode[] getSelectedBoosters() {
			return getSelectedItems(_boosterItems);
		}

		private XmlNode[] getSelectedPremium() {
			return getSelectedItems(_premiumItems);
		}

		/// <summary>
		/// Keeps list order and returns an empty array when nothing is checked.
		/// </summary>
		private XmlNode[] getSelectedItems(List<BoosterItemView> items) {
			var ret = new List<XmlNode>();
			for (var i = 0; i < items.Count; ++i) {
				if (!items[i].isChecked) {
					continue;
				}
				ret.Add(items[i].xmlData);
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Builds recipe items in model order and sends each click to the presenter's
		/// tryRecipePressed with that item's XML. It then moves new recipes to the top.
		/// </summary>
		private void initRecipePanel(List<XmlNode> recipeModels) {
			_recipeItems = new List<RecipeItemView>();
			for (var i = 0; i < recipeModels.Count; i++) {
				var view = _container.Resolve<RecipeItemView>();
				var transform = view.transform;
				transform.SetParent(_recipeScrollContent.transform);
				transform.localScale = new Vector3(1, 1, 1);
				view.setData(recipeModels[i]);
				view.OnClick = recipeItemView => { _presenter.tryRecipePressed(recipeItemView.xmlData); };
				_recipeItems.Add(view);

				// The step is the rect height plus the layout spacing, for example 80 + 10 = 90,
				// measured once from the first item.
				if (_recipeItemHeight == 0) {
					var rt = (RectTransform)view.transform;
					_recipeItemHeight = rt.rect.height + _recipeScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
				}
			}

			// Each new recipe is moved to the front in turn, so new recipes end up in reverse
			// order: new items A then B become B, A, followed by the rest.
			foreach (var rec in _recipeItems) {
				if (rec.isNew) {
					rec.transform.SetAsFirstSibling();
				}
			}
		}

		/// <summary>
		/// Friend rows are numbered from 1 in the order the presenter returns them. A click passes
		/// the friend's uid to challengeFriend.
		/// </summary>
		private void initFriendsPanel() {
			var model = _presenter.getFriendsData();
		    _friendItems = new List<GameObject>();
			
            var friendsNum = model.Count;
            for (var i = 0; i < friendsNum; i++) {
				var friendItemView = _container.Resolve<FriendItemView>();
				var go = friendItemView.gameObject;
				go.transform.SetParent(_friendsScrollContent.transform);
				go.transform.localScale = new Vector3(1, 1, 1);
				var view = go.GetComponent<FriendItemView>();
				view.setData(model[i]);
				view.orderText.text = (i + 1).ToString();
				view.OnClick = challengeFriend;
				
				if (_friendItemHeight == 0) {
					var rect = go.GetComponent<RectTransform>();
					_friendItemHeight = rect.rect.height + _friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
				}
				
				_friendItems.Add(go);
			}
		}

		private void challengeFriend(string uid) {
			_presenter.challengeFriendPressed(uid);
		}

		/// <summary>
		/// Enables one to three active star icons. A count of 0, a negative count or any count
		/// above 3 disables all of them.
		/// </summary>
		private void setStars(int countStars) {
			switch (countStars) {
				case 1:
					_starIconActive1.enabled = true;
					_starIconActive2.enabled = false;
					_starIconActive3.enabled = false;
					break;
				case 2:
					_starIconActive1.enabled = true;
					_starIconActive2.enabled = true;
					_starIconActive3.enabled = false;
					break;
				case 3:
					_starIconActive1.enabled = true;
					_starIconActive2.enabled = true;
					_starIconActive3.enabled = true;
					break;
				default:
					_starIconActive1.enabled = false;
					_starIconActive2.enabled = false;
					_starIconActive3.enabled = false;
					break;
			}
		}

		#region Rewards

		/// <summary>
		/// Fills three reward panels from model.getRewards(0..2), so _rewardsScrollContent,
		/// _leftButtons and _rightButtons need at least three entries. One step width, taken from
		/// the first reward created in any panel, serves all panels.
		/// </summary>
		private void initRewardsPanel() {
			const int rewardsPanelsCount = 3;
			for (var panelIndex = 0; panelIndex < rewardsPanelsCount; panelIndex++) {
				var rewardData = _presenter.model.getRewards(panelIndex);
				for (var i = 0; i < rewardData.Count; i++) {
					var view = _container.Resolve<RewardItemView>();
					var transform = view.transform;
					transform.SetParent(_rewardsScrollContent[panelIndex].transform);
					transform.localScale = new Vector3(1, 1, 1);
					view.setData(rewardData[i]);
					if (_rewardItemWidth == 0) {
						var rt = view.GetComponent<RectTransform>();
						_rewardItemWidth = rt.rect.width + _rewardsScrollContent[panelIndex].GetComponent<HorizontalLayoutGroup>().spacing;
					}
				}

				// Arrows show only when a panel holds more than 3 rewards: 4 items show them, 3
				// items do not.
				_leftButtons[panelIndex].gameObject.SetActive(rewardData.Count > rewardsPanelsCount);
				_rightButtons[panelIndex].gameObject.SetActive(rewardData.Count > rewardsPanelsCount);
			}
		}

		#endregion

		#region Tooltips

		/// <summary>
		/// Shows the tooltip, hides it two seconds later and clears the handle, so the next call
		/// sees no pending hide.
		/// </summary>
		IEnumerator<WaitForSeconds> showTooltip(BoosterTooltip tooltip) {
			tooltip.gameObject.SetActive(true);
			yield return new WaitForSeconds(2f);
			tooltip.gameObject.SetActive(false);
			_hideTooltipCoroutine = null;
		}

		#endregion
	}
}
