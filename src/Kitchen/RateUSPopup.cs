using PopupManagers;
using Server;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    /// <summary>
    /// Decides after a won level whether to show the rating prompt, unless the player has already
    /// rated.
    /// </summary>
    public class RateUSPopup : PopupLogicCore
    {
        private int _rateUSCounter;

        private const string RATEUS_FLAG = "rateus";
        private const string RATEUS_LEVELS = "rateUSLevels";
        private const string RATEUS_COUNTER = "rateUSCounter";
        private const int FIRST_LEVEL_CHECK_ID = 20;
        private const int EACH_LEVEL_CHECK = 15;
        
        public RateUSPopup(PopupActors actors, int locationID) : base(actors)
        {
            Show(locationID);
        }

        public void Show(int locationID)
        {
            WriteWinnerLevelID(locationID);
        }

        private bool DoesPlayerRatedUS()
        {
            return PlayerPrefsModifyHelper.GetInt(RATEUS_FLAG, 0) == 0 ? false : true;
        }

        /// <summary>
        /// Each level counts once: "_&lt;id&gt;" is appended to a stored string, and levels already
        /// in it are skipped.
        /// </summary>
        private void WriteWinnerLevelID(int mapID)
        {
            //Если игрок уже оценил игру, то ничего не делаем
            if(DoesPlayerRatedUS()) return;
            //получаем строку списка ID. Поумолчанию  string empty
            string levelID = PlayerPrefsModifyHelper.GetString(RATEUS_LEVELS, string.Empty);
            string mapIDInStr = "_" + mapID.ToString();

            //Если id уже есть в строке, то уровень уже учтён
            if (levelID.Contains(mapIDInStr)) return;

            levelID += mapIDInStr;

            // The counter is the distance from level 20. For example, mapID 35 gives 15 and shows
            // the prompt; mapID 36 gives 16 and does not.
            int counter = mapID - FIRST_LEVEL_CHECK_ID;
            PlayerPrefsModifyHelper.SetString(RATEUS_LEVELS, levelID);

            //Окно с первого раза выходит на 20 ом уровне
            if (counter == 0)
            {
                _logicActors.uiManager.showWindow(typeof(TRateUSWindow), -1, null);
                return;
            }

            //Если игрок прошел первый этап, то окно выходит каждые EACH_LEVEL_CHECK уровней
            if (mapID > FIRST_LEVEL_CHECK_ID && counter % EACH_LEVEL_CHECK == 0)
            {
                _logicActors.uiManager.showWindow(typeof(TRateUSWindow), -1, null);
            }
        }
    }
}
