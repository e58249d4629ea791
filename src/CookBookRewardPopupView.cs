/*
 * View of the cookbook reward popup. init stores the presenter, and then Start binds the item
 * prefab in the DI container and builds one item view per reward. CloseWindow notifies the
 * presenter and removes the binding.
 */
using Kitchen;
using UnityEngine;
using Zenject;
using Engine;


public class CookBookRewardPopupView : MonoBehaviour, IWindowView 
    {
    [Inject]
    private DiContainer _container;

    [SerializeField]
    private Transform _itemsContainer;

    [SerializeField]
    private CookBookRewardItemView _itemPrefab;

    private Kitchen.CookBookRewardData[] _rewards;

    private CookBookRewardPopupPresenter _presenter;

    void Start() {
        // Transient binding makes each Resolve instantiate a new prefab copy, one per reward.
        _container.Bind<CookBookRewardItemView>().FromComponentInNewPrefab(_itemPrefab).AsTransient();
        updateRewards();
    }

    public GameObject getGameObject() {
        return gameObject;
    }

    public void init(IWindowPresenter presenter) {
        _presenter = (CookBookRewardPopupPresenter)presenter;
    }

    /// <summary>
    /// Relies on init having set _presenter before Start runs.
    /// </summary>
    void updateRewards(){
        _rewards = _presenter.getRewards();
        for (int i = 0; i < _rewards.Length; i++) {
            CookBookRewardItemView view = _container.Resolve<CookBookRewardItemView>();
            view.Init(_rewards[i]);
            view.transform.SetParent(_itemsContainer);
            // Reparenting keeps world scale by default, so local scale is reset to show the item
            // at prefab size inside the container.
            view.transform.localScale = Vector3.one;
        }
    }

    public void CloseWindow()
    {
        _presenter.closePressed();
        _container.Unbind<CookBookRewardItemView>();
    }
}
