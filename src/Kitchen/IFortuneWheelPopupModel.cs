/*
 * Wheel popup model that supplies an AdvertismentXmlWrapper, shows a reward from a flag and an
 * award value, and closes.
 */
using System;
using Xmls;

namespace Kitchen
{
	public interface IFortuneWheelPopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		AdvertismentXmlWrapper advertismentXmlWrapper();

        void showReward(bool b, int awardValue);
	}
}
