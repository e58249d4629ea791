/*
 * Energy purchase model offering energy buying, asking friends, fbLogin, and unlimited-pack or
 * real-money purchases by purchase id. It exposes the needed energy and its price as strings, an
 * id list, and the settable closeWin and notEnoughMoney flags.
 */
using System.Collections.Generic;

namespace Kitchen
{
	public interface IBuyEnergyModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool isCanceled);
		void onBuyEnergy();
		void onAskFriends();
        void fbLogin ();
        void buyUnlimitedPack( string purchseId );
        void onBuyReal(string purchseId);

        string needEnergy { get; }

		string priceEnergy { get; }

        List<string> idSet { get; }

        bool closeWin { set; get; }
        bool notEnoughMoney { set; get; }
    }
}
