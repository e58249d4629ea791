/*
 * Win offer contracts: the model buys by purchase id, closes, and exposes a JSON userAction and
 * the offer's assets as OfferLoader.OfferAssets.
 */
using System;
using Engine;
using LitJson;
using utils;

namespace Kitchen
{
	public interface ITOfferWinModel: IWindowModel, IObservable
	{
		void buy (string purchseId);
		void close ();
		JsonData userAction { get; }
		OfferLoader.OfferAssets offerAssets { get; }
	}

	public interface ITOfferWinPresenter: IWindowPresenter
	{
		void buyPressed (string purchseId);
		void closePressed ();
	}
}
