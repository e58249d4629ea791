/*
 * Builds a close-only popup from a model, a presenter and a window shell. The presenter receives
 * the model in init and forwards closePressed to it. The model then asks the UI manager to close
 * it with a null result. The model keeps no state of its own, and its init and destroy are empty.
 */
using System;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public partial interface IAdOfferWallClosePopupModel : IWindowModel
    {

    }

    public interface IAdOfferWallClosePopupPresenter : IWindowPresenter
    {


        void closePressed();
    }

    public class AdOfferWallClosePopupModel : IAdOfferWallClosePopupModel
    {
        private readonly IUIManager _uiManager;

        public AdOfferWallClosePopupModel(IUIManager uiManager
        )
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void destroy()
        {
        }

        public Action<string, object, object> OnChanged { get; set; }
    }

    public class AdOfferWallClosePopupPresenter : IAdOfferWallClosePopupPresenter
    {
        private IAdOfferWallClosePopupModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            // The cast throws if the window was built with another model type. closePressed relies
            // on init having set this field first.
            _model = (IAdOfferWallClosePopupModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
        }
    }

    public class AdOfferWallClosePopupWindow : Window
    {
        public AdOfferWallClosePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) :
            base(model, view, presenter)
        {
        }
    }
}
