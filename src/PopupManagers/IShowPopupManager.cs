/*
 * Declares a popup service configured through Init and InitUser that shows the 1010 popup, with a
 * close callback, and the rate-us prompt for a location.
 */
using Zenject;
using System;
using UnityEngine;
using Server;
using Net;
using mapLib;
using Kitchen;
using Xmls;
using Purchases;


namespace PopupManagers
{
	public interface IShowPopupManager
	{
		void Init (Engine.IUIManager uiManager, GameXmlWrapper gameXML, Engine.Localization.ILocalization localization);
		void InitUser(Models.IMUser user);
		void Show1010(StartKitchenData data, Action close);
		void ShowRateUS(int locationID);
	}
}
