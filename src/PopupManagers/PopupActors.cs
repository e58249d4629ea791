/*
 * Holds the services that popup code shares. The UI manager, game XML wrapper and localization are
 * fixed when the object is built. The user is attached later through InitUser, so the user
 * property reads null until that call. The getters only hand back these stored references.
 */
using Engine;
using Engine.Localization;

using Models;

using Xmls;

namespace PopupManagers
{
    public class PopupActors
    {
        private IUIManager _uiManager;
        /// <summary>
        /// Stays null until InitUser is called.
        /// </summary>
        private IMUser _user;
        private GameXmlWrapper _gameXML;
        private ILocalization _localization;

        public PopupActors(IUIManager uiManager, GameXmlWrapper gameXML, ILocalization localization)
        {
              _uiManager = uiManager;
              _gameXML = gameXML;
              _localization = localization;
        }

        public IUIManager uiManager
        {
            get{ return _uiManager; }
        }

        public IMUser user {
            get{ return _user; }
        }

        public GameXmlWrapper gameXML
        {
            get{ return _gameXML; }
        }

        public ILocalization localization
        {
            get{ return _localization; }
        }

        //--------------------------- INIT HELPERS ---------------------------

        public void InitUser(IMUser user)
        {
            _user = user;
        }
    }
}
