/*
 * Passes developer console button actions to the model, and the ad actions straight to
 * MonetizedAdsController. Some fetch handlers have empty bodies.
 */
using advertising;
using app;
using Engine;
using UnityEngine;

namespace Kitchen
{
	public class DevConsolePopupPresenter: IDevConsolePopupPresenter {
		private IDevConsolePopupModel _model;

        /// <summary>
        /// Selects which tag the next incentivized ad request uses.
        /// </summary>
        int count;
		

        public void init(IWindowModel model, IWindowView view) {
			this._model = (IDevConsolePopupModel) model;
		}

		public void closePressed() {
			_model.close();
		}
        public void addResource(string kind)
        {
            _model.addResource(kind);
        }

		public void winPressed() {
			_model.win();
		}

		public void losePressed() {
			_model.lose();
		}

		public void copyProgress() {
			_model.copyProgressToClipboard();
		}

		public void changeTutorialState(bool state) {
			_model.changeTutorialState(state);
		}

		public void setActiveHost(string name) {
			_model.setActiveHost(name);
		}

		public void addAsTester() {
			_model.addAsTester();
		}
		
		public void showMediationTestSuite() {
			MonetizedAdsController.instance.showMediationTestSuite();
		}

		public void fetchVideoAd() {
		}

		public void fetchIncentivizedAd() {
		}

		public void fetchOfferWall() {
		}

		public void showVideoAd() {
			MonetizedAdsController.instance.showVideoAd(string.Empty);
		}

		/// <summary>
		/// Cycles through three tags: 0 uses lobby_icon, 1 uses level_complete and 2 uses
		/// restore_products. After the third the counter goes back to 0.
		/// </summary>
		public void showIncentivizedAd() {
            if(count==0){
                MonetizedAdsController.instance.showIncentivizedAd("lobby_icon");
                count++;
            }
            else if(count==1){
                MonetizedAdsController.instance.showIncentivizedAd("level_complete");
                count++;
            }
            else{
                MonetizedAdsController.instance.showIncentivizedAd("restore_products");
                count = 0;
            }
		}

		public void showOfferWall() {
			MonetizedAdsController.instance.showOfferWall(string.Empty);
		}

		/// <summary>
		/// Shows an incentivized ad for the tag typed in the console.
		/// </summary>
		public void showByTagPressed(string tag) {
            MonetizedAdsController.instance.showIncentivizedAd(tag);
		}

		public void fetchByTagPressed(string tag) {
		}

		/// <summary>
		/// The console text goes to the offer wall reward request.
		/// </summary>
		public void getOWRewardByTagPressed(string text) {
            MonetizedAdsController.instance.getOfferWallRewad(text);
		}

		public void getOfferWallRewardWithId() {
            MonetizedAdsController.instance.getOfferWallRewadWithId();
		}

		public void sendLog() {
			_model.sendLog();
		}

		public void setResource(string kind) {
			_model.setResource(kind);
		}

		public void destroy() { }
	}
}
