/*
 * Presenter for the close and stop presses. It supplies probability maps by number and XML rewards
 * by attempt, and shows a reward.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
	public interface IFortuneWheelPopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();

		Dictionary<int, int> probabilitiesData(int num);
		void stopPressed();

        void showReward(bool b, int awardValue);

		XmlNode rewardsData(int attempt);
	}
}
