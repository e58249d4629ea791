/*
 * Unity view for the first-offer popup. setFirstOfferView gives each serialized offer item its
 * JSON entry by index and subscribes onBuy to it. A buy event plays a money sound and sends the
 * clicked item's purchaseId to the presenter. OnDestroy removes the subscriptions.
 */
using System.Collections.Generic;
using Engine;
using LitJson;
using sound;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    public class FirstOfferView : MonoBehaviour, IWindowView
    {
        [Inject] private Engine.ILog _log;

        [Inject] private readonly TSounds _tSounds;

        [SerializeField] private List<FirstOfferItemView> _offerItems;

        private FirstOfferPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (FirstOfferPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void setFirstOfferView(List<JsonData> data)
        {
            // The loop runs over _offerItems, so data needs at least as many entries as there are
            // items; extra entries are unused.
            for (int i = 0; i < _offerItems.Count; i++)
            {
                _offerItems[i].serverData(data[i]);
                _offerItems[i].OnChanged += onBuy;
            }
        }

        private void onBuy(string type, object passedObj, object clickedObj)
        {
            // Events of other types are ignored; clickedObj is expected to be the
            // FirstOfferItemView that raised the event.
            if (type == FirstOfferItemView.FIRST_OFFER_ITEM_EVENT_TYPE)
            {
                _tSounds.PlaySound(SoundConstants.MONEY_PICKUP, 0, false, 1f);
                _presenter.buyPressed((clickedObj as FirstOfferItemView).purchaseId);
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _offerItems.Count; i++)
            {
                // Items may already be destroyed when this runs, so those that compare equal to
                // null are skipped.
                if (_offerItems[i] != null)
                {
                    _offerItems[i].OnChanged -= onBuy;
                }
            }
        }
    }
}
