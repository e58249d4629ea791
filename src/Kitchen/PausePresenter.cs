/*
 * Connects the pause view to its model. The view's button handlers pass straight through to model
 * calls, and a subscription to the model's OnChanged turns a cantBuyItem change into a tooltip on
 * the view. init must run before any other member, and destroy removes the handler that init
 * added.
 */
using Engine;
using Models;

namespace Kitchen
{
    public class PausePresenter : IPausePresenter
    {
        private IPauseModel _model;
        private IPauseView _view;

        public IPauseModel model => _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IPauseModel) model;
            _view = (IPauseView) view;

            _model.OnChanged += OnModelChanged;
        }

        /// <summary>
        /// Only cantBuyItem is handled. After the tooltip is shown, the model's value is reset to
        /// null. That raises OnChanged again with a null newVal, which this branch skips. The reset
        /// lets the same item trigger a tooltip on the next failed attempt.
        /// </summary>
        private void OnModelChanged(string field, object oldVal, object newVal)
        {
            switch (field)
            {
                case PauseModel.field_cantBuyItem:
                    if (newVal != null)
                    {
                        _view.showCantBuyItemTooltip((MItem)newVal);
                        _model.cantBuyItem = null;
                    }
                    break;
            }
        }

        public void playPressed()
        {
            _model.close();
        }

        public void gotoMapPressed()
        {
            _model.gotoMap();
        }

        public void replayPressed()
        {
            _model.replay();
        }

        public bool GetSoundPreferences()
        {
            return _model.GetSoundPrefs();
        }

        public bool GetMusicPreferences()
        {
            return _model.GetMusicPrefs();
        }

        public void ToggleMuteSounds()
        {
            _model.ToggleMuteSounds();
        }

        public void ToggleMuteMusic()
        {
            _model.ToggleMuteMusic();
        }

        public void closePressed()
        {
            _model.close();
        }

        public void optionPressed(Option option, bool stateOn)
        {
            _model.optionChanged(option, stateOn);
        }

        public void ingameBoosterBuy(int boosterId)
        {
            _model.ingameBoosterBuy(boosterId);
        }

        public void destroy()
        {
            _model.OnChanged -= OnModelChanged;
        }
    }
}
