/*
 * View for the blocked-post popup: it shows the post's price and passes button presses to the
 * presenter. init must come before Start, which reads the price through the presenter's model.
 */
using buy;
using Engine;
using Engine.Localization;
using itemsLib;
using UnityEngine;
using UnityEngine.UI;
using Xmls;
using Zenject;

namespace Kitchen
{
    public class StopBlockpostView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private GameXmlWrapper _gameXml;
        [Inject] private Buy _buy;
        [Inject] private ILocalization _locale;
        
        [SerializeField] private GameObject _buyButton;
        public Text price;

        private IStopBlockpostPresenter _presenter;
        

        private void Start()
        {
            price.text = _presenter.Model.PostData.GetPrice().ToString();
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IStopBlockpostPresenter) presenter;
        }

        public GameObject buyButton => _buyButton;

        public void closePressed()
        {
            _presenter.closePressed();
        }

        /// <summary>
        /// When the presenter reports a failed purchase, the presenter has already closed the
        /// window as canceled. The view then starts buying a fixed item from the game XML, built
        /// with a count label, and only logs whether that purchase succeeds.
        /// </summary>
        public void buyPressed()
        {
            _presenter.buyPressed(result =>
            {
                if (!result)
                {
                    var xItem = _gameXml.getItem(int.Parse("30900"));
                    var item_post = new ItemData(xItem, _locale, "count");
                    _buy.item(item_post, () => { _log.log("[StopBlockpostView] Покупка ключей успешна!"); },
                        () => { _log.log("[StopBlockpostView] Ошибка при покупке ключей!"); },false,false);
                }
            });
            
            
        }

        public void earnPressed()
        {
            _presenter.earnPressed();
        }
    }
}
