/*
 * Declares the game controller: starting, launching a map location or the shop, server time,
 * products by string key and the out-of-currency alert.
 */
using System.Collections.Generic;
using Engine.Net;
using mapLib;
using Zenject;
using Net;
using kitchenLib;
using PopupManagers;
using System.Xml;

namespace app
{
	public interface IGame
	{
		void updateTaskButton (int completedTaskCount);

		int serverTime { get; }

		Dictionary<string, XmlNode> products { get; }

		void start ();

		void startGame(TMap map, TLocation location);

		void startShop (int afterLocID = -1);

        void showNoValuteAlert(bool valuteIsGold = true);
	}
}
