/*
 * Draws one day of the daily bonus calendar, with a day label, reward icon and count, and
 * highlights it when it is the current day.
 */
using app;
using Engine.Localization;
using kitchenLib;
using UnityEngine;

using Zenject;
using UnityEngine.UI;

using Engine;
using Models;
using kitchenLib.uiLib;


namespace Kitchen
{
    internal class DailyBonusItemView : MonoBehaviour
    {
        [SerializeField] private Text _dayText;
        [SerializeField] private Image _rewardImg;
        [SerializeField] private Text _rewardCounterText;

        [SerializeField] private Image _dayActive;
        [SerializeField] private Image _dayNotActive;

        [SerializeField] private Material _defaultColorMat;
        [SerializeField] private Material _grayColorMat;
         
        public void setData(DailyBonusItemData model, int currentDay)
        {
            _dayText.text = Game.instance.getText("DAILY_DAY") + " " + model.dayId;
            _rewardCounterText.text = "X" + model.dayItemCount;
            _rewardImg.sprite = model.dayItemSprite;

            // Only the cell whose dayId equals currentDay is active: on day 3 only the day-3 cell
            // shows the active frame and the others show the inactive one.
            var isActive = currentDay == model.dayId;

            _dayActive.gameObject.SetActive(isActive);
            _dayNotActive.gameObject.SetActive(!isActive);

            setComponentsState(isActive);
        }

        /// <summary>
        /// Text and icon share one material choice, the default material when active and the gray
        /// one otherwise.
        /// </summary>
        private void setComponentsState(bool isActive)
        {
            _dayText.material           = isActive ? _defaultColorMat : _grayColorMat;
            _rewardImg.material         = isActive ? _defaultColorMat : _grayColorMat;
            _rewardCounterText.material = isActive ? _defaultColorMat : _grayColorMat;

        }
    }
}
