/*
 * Unity component for the pause window. It forwards button presses to PausePresenter and redraws
 * the sound and music toggles from the presenter's stored preferences. Booster buttons pass a name
 * that is mapped to a booster id before buying. When the model reports a locked item, the matching
 * tooltip is shown for two seconds by a coroutine. init must set the presenter before Start runs,
 * because Start reads the preferences through it.
 */
using Models;
using UnityEngine;
using Engine;
using UnityEngine.UI;
using Zenject;
using System.Collections;
using utils;

namespace Kitchen
{
    public class PauseView : MonoBehaviour, IPauseView
    {
        [Inject] private ILog _log;

        public BoosterTooltip tooltipInstantDish;
        public BoosterTooltip tooltipInstantCook;
        public BoosterTooltip tooltipHeartBlast;
        public Toggle MusicToggle;
        public Toggle SoundToggle;
        
        /// <summary>
        /// Handle of the running showTooltip coroutine, or null once it has finished.
        /// </summary>
        private Coroutine _hideTooltipCoroutine;
        
        private PausePresenter _presenter;

        public GameObject btReplay;

        public GameObject btMap;

        /// <summary>
        /// White at alpha 0 and alpha 1; UpdateGraphics uses them to show one of a toggle's two
        /// graphics and hide the other.
        /// </summary>
        private Color _alphaZero = new Color(1f, 1f, 1f, 0f);
        private Color _alphaOne = new Color(1f, 1f, 1f, 1f);

        private void Start()
        {
            UpdateSoundGraphicsState();
            UpdateMusicGraphicsState();
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // A direct cast, so a presenter of any other type throws InvalidCastException here.
            _presenter = (PausePresenter) presenter;
        }
        void UpdateSoundGraphicsState()
        {
            UpdateGraphics(SoundToggle, _presenter.GetSoundPreferences());
        }

        void UpdateMusicGraphicsState()
        {
            UpdateGraphics(MusicToggle, _presenter.GetMusicPreferences());
        }

        /// <summary>
        /// When the setting is on, the toggle's check graphic is opaque and its target graphic
        /// transparent; when off, the reverse.
        /// </summary>
        void UpdateGraphics(Toggle toggleObject, bool state)
        {
            if (!state)
            {
                toggleObject.graphic.color = _alphaZero;
                toggleObject.targetGraphic.color = _alphaOne;
            }
            else
            {
                toggleObject.graphic.color = _alphaOne;
                toggleObject.targetGraphic.color = _alphaZero;
            }
            
            // Both graphics are switched off and straight back on, so they end up enabled whatever
            // their earlier state.
            toggleObject.targetGraphic.enabled = toggleObject.graphic.enabled = false;
            toggleObject.targetGraphic.enabled = toggleObject.graphic.enabled = true;
        }

        /// <summary>
        /// Переключает состояние звуков
        /// </summary>
        public void ToggleMuteSounds()
        {
            // The model flips the setting first, so the redraw reads the new value.
            _presenter.ToggleMuteSounds();
            UpdateSoundGraphicsState();
        }

        /// <summary>
        /// Переключает состояние музыки
        /// </summary>
        public void ToggleMuteMusic()
        {
            _presenter.ToggleMuteMusic();
            UpdateMusicGraphicsState();
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void playPressed()
        {
            _presenter.playPressed();
        }

        public void gotoMapPressed()
        {
            _presenter.gotoMapPressed();
        }

        public void replayPressed()
        {
            _presenter.replayPressed();
        }

        public void ingameBoosterBuy(string boosterName)
        {
            // boosterIdFromName logs any unknown name and returns -1, which stops the buy here.
            var id = boosterIdFromName(boosterName);
            if (id < 0)
                return;

            _presenter.ingameBoosterBuy(id);
        }

        public void showCantBuyItemTooltip(MItem item)
        {
            // The item code picks which of the three tooltips belongs to the booster.
            BoosterTooltip tooltip = null;
            switch (item.code)
            {
                case 30205:
                    tooltip = tooltipInstantDish;
                    break;
                case 30204:
                    tooltip = tooltipInstantCook;
                    break;
                case 30203:
                    tooltip = tooltipHeartBlast;
                    break;
            }

            // If that tooltip is already on screen it keeps running and is not restarted.
            if (tooltip.gameObject.activeSelf)
            {
                return;
            }

            // The tooltip shows the level at which the booster opens, read from the item's xml
            // level attribute.
            tooltip.boosterOpenLevel = item.xml.attrAsInt("level");

            // Stopping the pending hide and deactivating all three tooltips first leaves only one
            // tooltip visible at a time.
            if (_hideTooltipCoroutine != null)
            {
                StopCoroutine(_hideTooltipCoroutine);
            }
            
            tooltipInstantDish.gameObject.SetActive(false);
            tooltipInstantCook.gameObject.SetActive(false);
            tooltipHeartBlast.gameObject.SetActive(false);

            _hideTooltipCoroutine = StartCoroutine(showTooltip(tooltip));
        }

        /// <summary>
        /// Shows the tooltip, waits two seconds of scaled game time, then hides it and clears the
        /// handle.
        /// </summary>
        private IEnumerator showTooltip(BoosterTooltip tooltip)
        {
            tooltip.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            tooltip.gameObject.SetActive(false);
            _hideTooltipCoroutine = null;
        }

        /// <summary>
        /// Maps button names to the same booster ids that PauseModel uses for its three counts.
        /// </summary>
        private int boosterIdFromName(string boosterName)
        {
            switch (boosterName)
            {
                case "instantCook":
                    return 30204;
                case "instantDish":
                    return 30205;
                case "heartBlast":
                    return 30203;
                default:
                    _log.logErrorFormat("unknown booster name: name={0}", boosterName);
                    return -1;
            }
        }
    }
}
