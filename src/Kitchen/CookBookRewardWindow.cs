/*
 * Model, presenter and window for the cookbook reward popup. The model's init reads the rewards
 * from Game.instance.CookBook and credits money and keys to the user at once, so opening the
 * window is what grants them. The presenter hands those rewards to the view and routes the close
 * press back to the model, which asks the UI manager to close the window.
 */
using System;
using Engine;
using Models;
using utils;
using app;
using UnityEngine;
using Kitchen;

namespace Kitchen
{
    public class CookBookRewardPopupWindowModel : ICookBookRewardPopupWindowModel, IWindowModel
    {
        public Action<string, object, object> OnChanged { get; set; }

        private readonly IUIManager _uiManager;

        public CookBookRewardPopupWindowModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        private CookBookRewardData[] _rewards;

        public void init()
        {
            _rewards = Game.instance.CookBook.getRewards();
            GiveRewards();
        }

        /// <summary>
        /// Money and keys are added by Count; unlimit and skin rewards grant nothing here. Each
        /// call to init credits them again.
        /// </summary>
        void GiveRewards() {
            for(int i = 0; i < _rewards.Length; i++) {
                CookBookRewardData data = _rewards[i];
                switch(data.Type) {
                    case CookBookRewardType.money: {
                        Game.instance.user.money += data.Count;
                        break;
                    }
                    case CookBookRewardType.keys: {
                        Game.instance.user.starKeys += data.Count;
                        break;
                    }
                    case CookBookRewardType.unlimit: {
                        break;
                    }
                }
            }
        }

        public void destroy()
        {
        }

        public void close() {
            _uiManager.closeWindow(this);
        }

        /// <summary>
        /// Holds the array read in init; it is null before init runs.
        /// </summary>
        public CookBookRewardData[] getRewards()
        {
            return _rewards;
        }
    }
}

namespace Kitchen
{
    public class CookBookRewardPopupPresenter : ICookBookRewardPopupPresenter
    {
        private ICookBookRewardPopupWindowModel _model;

        public ICookBookRewardPopupWindowModel model
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// The cast throws if the model does not implement ICookBookRewardPopupWindowModel; the
        /// view argument is not used.
        /// </summary>
        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ICookBookRewardPopupWindowModel)model;
        }

        public void destroy()
        {
        }

        public CookBookRewardData[] getRewards()
        {
            return _model.getRewards();
        }

        public void closePressed() {
            _model.close();
        }

    }

    public class CookBookRewardWindow : Window
    {
        public CookBookRewardWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
    }
}
