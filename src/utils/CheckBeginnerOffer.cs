/*
 * Checks, for a level and a bonus flag, whether two beginner offers apply. If either does, it asks
 * the server for the offer type. The server reply goes to a callback, which shows each offer's
 * window when its model accepts the reply and a matching one-time offer is active.
 */
using app;
using Engine;
using Net;

namespace utils {
    public class CheckBeginnerOffer {
        /// <summary>
        /// These flags are static, so they are shared by all instances. A second start call
        /// overwrites them before an earlier server reply is handled.
        /// </summary>
        private static bool _offerBeginnersKitNeedOpen = false;
        private static bool _offerBeginnerSuperNeedOpen = false;
        private readonly IServerFacade _serverFacade;
        private readonly IUIManager _uiManager;
        
        public CheckBeginnerOffer(IServerFacade serverFacade, IUIManager uiManager) {
            _serverFacade = serverFacade;
            _uiManager = uiManager;
        }

        public void start(int level, bool isBonus) {
            _offerBeginnersKitNeedOpen = Kitchen.OfferBeginnersKitModel.checkState(level, isBonus);
            _offerBeginnerSuperNeedOpen = Kitchen.OfferBeginnerSuperModel.checkState(level, isBonus);

            if (_offerBeginnersKitNeedOpen || _offerBeginnerSuperNeedOpen) {
                // Both checks happen in the callback, because the windows depend on the data
                // returned by the server.
                _serverFacade.requestOfferType(checkOpenWindows, null);
            }
        }

        private void checkOpenWindows(object data = null) {
            if (_offerBeginnersKitNeedOpen && Kitchen.OfferBeginnersKitModel.checkOpenWindow(data)) {
                if (Game.instance.user.isOneTimeOfferActive("1008")) {
                    _uiManager.showWindow(typeof(Kitchen.TOfferBeginnersKit), -1, null);
                }
            }

            if (_offerBeginnerSuperNeedOpen) {
                if (Game.instance.user.isOneTimeOfferActive("1015")
                || Game.instance.user.isOneTimeOfferActive("1016")) {
                    // Unlike the kit offer, the one-time offer check runs here before the model
                    // checks the server data.
                    if (Kitchen.OfferBeginnerSuperModel.checkOpenWindow(data)) {
                        _uiManager.showWindow(typeof(Kitchen.TOfferBeginnerSuper), -1, null);
                    }
                }
            }
        }
    }
}
