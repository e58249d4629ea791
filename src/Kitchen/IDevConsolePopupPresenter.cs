/*
 * Developer console presenter that mirrors the console model's actions and adds ad controls. These
 * show a mediation test suite, fetch and show video, incentivized and offer-wall ads, run show,
 * fetch and offer-wall reward lookups by tag from entered text, and get an offer-wall reward with
 * an id.
 */
namespace Kitchen
{
	public interface IDevConsolePopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void addResource(string kind);
		void setResource(string kind);
		void winPressed();
		void losePressed();
		void copyProgress();
		void changeTutorialState(bool state);
        void setActiveHost(string name);
		void addAsTester();
		void showMediationTestSuite();
		void fetchVideoAd();
		void fetchIncentivizedAd();
		void fetchOfferWall();
		void showVideoAd();
		void showIncentivizedAd();
		void showOfferWall();
		void showByTagPressed(string text);
		void fetchByTagPressed(string text);
		void getOWRewardByTagPressed(string text);
		void getOfferWallRewardWithId();
		void sendLog();
    }
}
