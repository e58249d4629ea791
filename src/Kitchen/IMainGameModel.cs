/*
 * Main game model holding settable StartKitchenData, handling pause and application pause, and
 * receiving the KitchenResult when the kitchen finishes.
 */
using System;
using kitchenLib;

namespace Kitchen
{
	public interface IMainGameModel : Engine.IWindowModel, Engine.IObservable
	{
        StartKitchenData startData { get; set; }

		void pause();
        void setApplicationPause (bool pause);
        void kitchenFinished(KitchenResult kitchenResult);
	}
}
