/*
 * Level-failed window view. On Start it reads the start data and result from the model and fills
 * the recipe list, plus the friends list when Facebook is connected. It then sets earned gold, the
 * energy bubble and the star icons, and sends statistics. List items come from prefabs bound in
 * the injected container in Start and unbound in OnDestroy. Star help tooltips show one at a time
 * for two seconds, and arrow buttons tween list content by one measured item height.
 */
using System.Collections.Generic;
using DigitalRuby.Tween;
using Engine;
using Engine.Bindings;
using kitchenLib;
using mapLib;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen {
    public class FailLevelView : MonoBehaviour, IWindowView, ISourceProvider {
        [SerializeField]
        private Text _earnCountText;

        [SerializeField]
        private Image _starIconActive1;
        [SerializeField]
        private Image _starIconActive2;
        [SerializeField]
        private Image _starIconActive3;

        [SerializeField]
        private GameObject _friendsScrollContent;
        [SerializeField]
        private GameObject _recipeScrollContent;
        [SerializeField]
        private GameObject _friendItemPrefab;
        [SerializeField]
        private GameObject _recipeItemPrefab;

        [SerializeField]
        private GameObject _noConnection;
        [SerializeField]
        private GameObject _connection;

        [SerializeField]
        private Text _bublePack;

        [SerializeField]
        private Text _bubleInfinity;

        public BoosterTooltip _tooltipStar1;
        public BoosterTooltip _tooltipStar2;
        public BoosterTooltip _tooltipStar3;

        public Button buttonReplay;

        /// <summary>
        /// Handle of the running tooltip coroutine; reset to null when it finishes, so a new press
        /// can stop a pending hide.
        /// </summary>
        private Coroutine _hideTooltipCoroutine;

        private Vector2Tween _scrollTween;

        private List<GameObject> _friendItems;
        private List<GameObject> _recipeItems;

        private FailLevelPresenter _presenter;

        private StartKitchenData _startKitchenData;
        private KitchenResult _kitchenResult;

        /// <summary>
        /// One item's height plus layout spacing, measured from the first created item; stays 0 for
        /// an empty list, so that list's scroll buttons move nothing.
        /// </summary>
        private float _friendItemHeight;
        private float _recipeItemHeight;

        [Inject]
        ILog _log;

        [Inject]
        DiContainer _container;

        public GameObject getGameObject() {
            return gameObject;
        }

        public void init(IWindowPresenter presenter) {
            _presenter = (FailLevelPresenter)presenter;
        }

        private void Start() {
            // init must have set _presenter first; the model is cast to the concrete
            // FailLevelModel to read the start data and result.
            FailLevelModel model = (FailLevelModel)_presenter.model;
            _startKitchenData = (_presenter.model as FailLevelModel).startKitchenData;
            _kitchenResult = (_presenter.model as FailLevelModel).kitchenResult;
            // Transient bindings make each Resolve below create a new copy of the prefab.
            _container
                .Bind<RecipeItemView>()
                .FromComponentInNewPrefab(_recipeItemPrefab)
                .AsTransient();
            
            _container
                .Bind<FriendItemView>()
                .FromComponentInNewPrefab(_friendItemPrefab)
                .AsTransient();
            
            _earnCountText.text = _kitchenResult.gold.ToString();
            initRecipePanel(model.getRecipes());
            if(model.isFbConnected){
                _noConnection.SetActive(false);
                _connection.SetActive(true);
                initFriendsPanel();
            } else {
                _noConnection.SetActive(true);
                _connection.SetActive(false);
            }
            SetBubbleView();
            setStars(_startKitchenData.location.location.getStarsByGold(_kitchenResult.gold));
            // Statistics are sent each time this view starts.
            model.sendStatistics();
        }
        
        private void SetBubbleView()
        {
            // Any unlimited energy time shows the infinity sign. Otherwise the pack bubble shows
            // the location's energy attribute with a minus sign, such as "-5".
            if (app.Game.instance.user.unlimitedEnergyTime > 0)
            {
                _bubleInfinity.text = "∞";
                _bublePack.text = string.Empty;
            }
            else
            {
                _bubleInfinity.text = string.Empty;
                _bublePack.text = "-" + utils.XmlDataAdapter.attrAsString(_startKitchenData.location.location.xml, "energy");    
            }
        }

        /// <summary>
        /// Only "TLocation" resolves, to the current location; any other name returns null.
        /// </summary>
        public object getSource(string name) {
            if (name == "TLocation") {
                return _startKitchenData.location;
            }
            return null;
        }

        public void closePressed() {
            _presenter.closePressed();
        }

        public void replayPressed() {
            _log.logFormat("[FailLevelView] Кнопка Играть");
            _presenter.replayPressed();
        }

        public void shopPressed(){
            _log.logFormat("[FailLevelView] Кнопка Магазин");
        }

        public void invitePressed() {
            _presenter.invitePressed();
        }

        public void helpStarPressed(int star) {
            BoosterTooltip tooltip = null;

            switch (star) {
                case 1:
                    tooltip = _tooltipStar1;
                    break;
                case 2:
                    tooltip = _tooltipStar2;
                    break;
                case 3:
                    tooltip = _tooltipStar3;
                    break;
            }

            // Pressing a star whose tooltip is already visible does nothing, and its hide timer
            // keeps running.
            if (tooltip.gameObject.activeSelf) {
                return;
            }

            // Stops the pending hide so it cannot hide the new tooltip or clear the new handle.
            if (_hideTooltipCoroutine != null){
                StopCoroutine(_hideTooltipCoroutine);
            }

            _tooltipStar1.gameObject.SetActive(false);
            _tooltipStar2.gameObject.SetActive(false);
            _tooltipStar3.gameObject.SetActive(false);

            _hideTooltipCoroutine = StartCoroutine(showTooltip(tooltip));
        }

        public void recipeTopScrollPressed() {
            // Top subtracts one item height from the content's local y and down adds it; with a
            // height of 110 at y 300, top targets 190.
            float newY = _recipeScrollContent.transform.localPosition.y - _recipeItemHeight;
            TweenScroll(_recipeScrollContent, newY);
        }

        public void recipeDownScrollPressed() {
            float newY = _recipeScrollContent.transform.localPosition.y + _recipeItemHeight;
            TweenScroll(_recipeScrollContent, newY);
        }

        public void friendTopScrollPressed() {
            float newY = _friendsScrollContent.transform.localPosition.y - _friendItemHeight;
            TweenScroll(_friendsScrollContent, newY);
        }

        public void friendDownScrollPressed() {
            float newY = _friendsScrollContent.transform.localPosition.y + _friendItemHeight;
            TweenScroll(_friendsScrollContent, newY);
        }

        public void connectPressed() {
            _presenter.connectPressed();
        }

        private void TweenScroll(GameObject scrollContent, float newY){
            Vector2 beginPos = scrollContent.transform.localPosition;
            Vector2 targetPos = new Vector2(beginPos.x, newY);

            // The tween lasts one second with quadratic ease-out and writes each value to
            // localPosition. A press during a tween starts from the partly moved position.
            _scrollTween = scrollContent.gameObject.Tween("MoveScroll", beginPos, targetPos, 1.0f, TweenScaleFunctions.QuadraticEaseOut, (t) => {
                scrollContent.transform.localPosition = t.CurrentValue;
            }, (t) => {

            });
        }

        private void initRecipePanel(List<System.Xml.XmlNode> recipeModels){
            for (int i = 0; i < recipeModels.Count; i++){
                RecipeItemView recipeItem = _container.Resolve<RecipeItemView>();
                recipeItem.transform.SetParent(_recipeScrollContent.transform);
                recipeItem.transform.localScale = new Vector3(1f,1f,1f);
                recipeItem.setData(recipeModels[i]);
                recipeItem.OnClick = (recipeItemView) => {
                    _presenter.tryRecipePressed(recipeItemView.xmlData);
                };
                // Measured once, from the first recipe item; the spacing is read from the friends
                // content's VerticalLayoutGroup.
                if(_recipeItemHeight == 0){
                    RectTransform rectTransform = (RectTransform)recipeItem.transform;
                    _recipeItemHeight = rectTransform.rect.height + _friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
                }
            }
        }

        private void initFriendsPanel() {
            List<FriendListData> friendsData = _presenter.getFriendsData();

            _friendItems = new List<GameObject>();

            for (int i = 0; i < friendsData.Count; i++){
                FriendItemView friendItem = _container.Resolve<FriendItemView>();
                GameObject currentItem = friendItem.gameObject;
                currentItem.transform.SetParent(_friendsScrollContent.transform);
                currentItem.transform.localScale = new Vector3(1f,1f,1f);
                FriendItemView controller = currentItem.GetComponent<FriendItemView>();
                controller.setData(friendsData[i]);
                // Order labels are 1-based and follow the order of the friends data.
                controller.orderText.text = (i+1).ToString();
                // A click reports the friend's uid to the presenter through challengeFriend.
                controller.OnClick = challengeFriend;

                if (_friendItemHeight == 0){
                    RectTransform rectTransform = currentItem.GetComponent<RectTransform>();
                    _friendItemHeight = rectTransform.rect.height + _friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
                }

                _friendItems.Add(currentItem);
            }
        }

        private void challengeFriend(string uid){
            _presenter.challengeFriendPressed(uid);
        }

        /// <summary>
        /// Counts 1 to 3 light that many icons; any other value, including 0, lights none.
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

        /// <summary>
        /// Removes the item bindings added in Start.
        /// </summary>
        public void OnDestroy(){
            _container.Unbind<RecipeItemView>();
            _container.Unbind<FriendItemView>();
        }

        /// <summary>
        /// Shows the tooltip, hides it after two seconds and clears the handle, so a later press
        /// does not stop a finished coroutine.
        /// </summary>
        private System.Collections.IEnumerator showTooltip(BoosterTooltip tooltip) {
            tooltip.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            tooltip.gameObject.SetActive(false);
            _hideTooltipCoroutine = null;
        }
    }
}
