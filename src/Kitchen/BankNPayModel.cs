/*
 * Window model for the bonus result. setData stores the bought item node, the factor and the
 * current bonusPayNumber for the view to read. close runs the per-type follow-up, refreshes the
 * top panel texts, plays the money sound and closes its own window.
 */
using System;
using System.Xml;
using Engine;
using sound;
using utils;
using UnityEngine;

namespace Kitchen
{

	public class BankNPayModel : IBankNPayModel
	{
		[Zenject.Inject]
		private readonly IUIManager _uiManager;
		[Zenject.Inject]
		private readonly TSounds _tSounds;
		
		private XmlNode _buyItem;
		public XmlNode buyItem
		{
			get { return _buyItem; }
		}
		private int _factor;
		public int factor
		{
			get { return _factor; }
		}
		private int _nAmount;
		public int nAmount
		{
			get { return _nAmount; }
		}
		
		public BankNPayModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void setData(XmlNode buyItemXml, int factor)
		{
			_factor = factor;
			_buyItem = buyItemXml;
			// The value is copied when setData runs, so later changes to the offer model do not
			// reach the window.
			_nAmount = app.Game.instance.user.nPayOfferModel.bonusPayNumber;
		}

		public void close()
		{
			// Only the "gold" and "money" types call firstAction; any other type skips it.
			switch (XmlDataAdapter.attrAsString(buyItem, "type"))
			{
				case "gold":
					app.Game.instance.firstAction(2);
					break;
				case "money":
					app.Game.instance.firstAction(1);
					break;
			}

			if (TUpPanel.instance != null)
				TUpPanel.instance.updateTexts();

			_tSounds.PlaySound(SoundConstants.MONEY_PICKUP);

			_uiManager.closeWindow(this);
		}
	}
}
