using Zenject;
using Engine.Facades;
using Engine.Utils;
using Localization;
using System;
using UnityEngine;
using Server;
using Controls;
using Net;
using Tooltips;
using Shop;
using Task;
using extensions;
using mapLib;
using Kitchen;
using Xmls;
using Purchases;
using Utils;


namespace PopupManagers
{
	/// <summary>
	/// Init takes the UI manager, game XML and localization. The user is set separately through
	/// InitUser.
	/// </summary>
	public interface IShowPopupManager
	{
		void Init (Engine.IUIManager uiManager, GameXmlWrapper gameXML, Engine.Localization.ILocalization localization);
		void InitUser(Models.IMUser user);
		void Show1010(StartKitchenData data, Action close);
		void ShowRateUS(int locationID);
	}
}
