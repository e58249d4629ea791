/*
 * Builds the cook book window from the cook book presenter: a scrolling list of dish tiles, a row
 * of task views and a reward display. init must run before Start, because Start and closeWindow
 * use the presenter that init stores. Dish tiles come from a Zenject binding that Start creates
 * and OnDestroy removes, and the slider and scroll rect mirror each other until OnDestroy drops
 * their listeners.
 */
using System.Collections.Generic;
using app;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xmls;
using Zenject;

public class CookBookView : MonoBehaviour, Engine.IWindowView
{
    [Inject] private DiContainer _container;
    [Inject] private ILibrary _library;
    [Inject] private GameXmlWrapper _gameXml;
    [SerializeField] private CookBookDishItemView _dishPrefab;
    [SerializeField] private Transform _dishesParent;
    [SerializeField] private Slider _slider;
    [SerializeField] private ScrollRect _scroll;
    [SerializeField] private CookBookTaskItemView[] _tasks;
    [SerializeField] private Image _rewardImage;
    [SerializeField] private Image _kitchenImage;
    [SerializeField] private Text _rewardText;

    private Kitchen.CookBookRewardData[] _rewards;
    private List<CookBookDishItemView> _dishes;

    Kitchen.CookBookWindowPresenter _presenter;

    public UnityEngine.GameObject getGameObject() {
        return this.gameObject;
    }


    public void init(Engine.IWindowPresenter presenter)
    {
        _presenter = (Kitchen.CookBookWindowPresenter)presenter;
    }

    void Start ()
    {
        // Transient binding makes each Resolve in createDishElement create a fresh copy of the
        // dish prefab.
        _container.Bind<CookBookDishItemView>().FromComponentInNewPrefab(_dishPrefab).AsTransient();
        // The slider runs opposite to the scroll position: slider 0 means the top (normalized 1),
        // so a slider value of 0.25 scrolls to 0.75.
        _slider.onValueChanged.AddListener(delegate(float value) { _scroll.verticalNormalizedPosition = 1.0f - value; });
        _scroll.onValueChanged.AddListener(delegate(Vector2 value) { _slider.value = 1.0f - value.y; });

        updateDishesList();
        updateTasks();

        // Every reward is applied to the same image and text, so among several keys, money or
        // unlimit rewards the last one's icon and count stay shown.
        _rewards = _presenter.getRewards();
        for (int i = 0; i < _rewards.Length; i++)
        {
            updateRewardData(_rewards[i]);
        }
    }

    public void closeWindow() {
        _presenter.closePressed();
    }
   
    /// <summary>
    /// Each task data fills the task view at the same index, so the presenter must return no more
    /// tasks than there are views.
    /// </summary>
    void updateTasks()
    {
        Kitchen.CookBookTaskData[] data = _presenter.getTasks();
        for (int i = 0; i < data.Length; i++)
        {
            _tasks[i].Init(data[i]);
        }
    }

    void updateDishesList()
    {
        List<int> newDishes = _presenter.getNewDishes();
        List<int> completedDishes = _presenter.getCompletedDishes();

        // New dishes are parented first and completed ones after, so in sibling order every new
        // dish comes before the prepared ones.
        for (int i = 0; i < newDishes.Count; i++)
        {
            createDishElement(newDishes[i], false);
        }

        for (int i = 0; i < completedDishes.Count; i++)
        {
            createDishElement(completedDishes[i], true);
        }

        _scroll.verticalNormalizedPosition = 1.0f;
    }

    void createDishElement(int dishId, bool prepared)
    {
        CookBookDishItemView view = _container.Resolve<CookBookDishItemView>();
        // The sprite path is the pic attribute of the dish's game item, and the name comes from a
        // text key built from the id, for example ITEMS_PROD_ID_42 for id 42.
        CookBookDishItemData data = new CookBookDishItemData
        {
            DishSprite = _library.createObject<Sprite>(XmlDataAdapter.attrAsString(_gameXml.getItem(dishId), "pic")),
            DishName = Game.instance.getText("ITEMS_PROD_ID_" + dishId),
            Prepeared = prepared
        };

        view.Init(data);
        view.transform.SetParent(_dishesParent);
        // SetParent keeps the world transform by default, so the scale is reset to one.
        view.transform.localScale = Vector3.one;
    }

    private void updateRewardData(Kitchen.CookBookRewardData data)
    {
        switch(data.Type)
        {
            // A skin reward only swaps the kitchen picture and leaves the reward icon and text
            // alone.
            case Kitchen.CookBookRewardType.skin:
                _kitchenImage.sprite = _library.createObject<Sprite>(data.KitchenSprite);
                break;

            case Kitchen.CookBookRewardType.keys:
                switchRewardObjects(true);
                _rewardImage.sprite =_library.createObject<Sprite>("SmallKey");
                _rewardText.text = "+"+data.Count;
                break;

            case Kitchen.CookBookRewardType.money:
                switchRewardObjects(true);
                _rewardImage.sprite =_library.createObject<Sprite>("PicMoney");
                _rewardText.text = "+"+data.Count;
                break;

            case Kitchen.CookBookRewardType.unlimit: 
                switchRewardObjects(true);
                _rewardImage.sprite =_library.createObject<Sprite>("picEnergy");
                // Count/3600 is integer division and runs before the concatenation, so 7200 shows
                // +2H and 5400 shows +1H.
                _rewardText.text = "+"+data.Count/ 3600 + "H";
                break;
        }
    }

    void switchRewardObjects(bool active)
    {
        _rewardImage.gameObject.SetActive(active);
        _rewardText.gameObject.SetActive(active);
    }

    void OnDestroy()
    {
        // Removing the binding lets a later window instance bind the prefab again without a second
        // binding for the same type.
        _container.Unbind<CookBookDishItemView>();
        _slider.onValueChanged.RemoveAllListeners();
        _scroll.onValueChanged.RemoveAllListeners();
    }
}
