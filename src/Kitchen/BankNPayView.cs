/*
 * Window view for the bonus result. In Start it reads the item, factor and amount from the
 * presenter's model, fills the win and bonus texts, and keeps only the reward image that matches
 * the item type. It then passes the item and factor to the bonus movie. Both buttons close the
 * window through the presenter.
 */
using System;
using System.Xml;
using app;
using Engine;
using Engine.Localization;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace Kitchen
{
	public class BankNPayView : MonoBehaviour, IWindowView
	{
		private IBankNPayPresenter _presenter;
		private XmlNode _buyItem;
		private int _factor;
		private int _nAmount;
		
		[SerializeField]
		private Text _tfWin;
		[SerializeField]
		private Text _tfFactor;
								
		[SerializeField]
		private Image[] _rewards;
		
		[SerializeField]
		private NPayBonusMovie _bonusElement;
		
		private void Start()
		{
			// init must run before Start, because Start reads the model through _presenter.
			_buyItem = _presenter.model.buyItem;
			_factor = _presenter.model.factor;
			_nAmount = _presenter.model.nAmount;

			_tfWin.text = Game.instance.getText("N_PAY_WIN").Replace("%VALUE%", _nAmount.ToString());
			// The factor label comes from "N_PAY_FACTOR_" plus the factor; for example, factor 2
			// reads N_PAY_FACTOR_2.
			_tfFactor.text = Game.instance.getText("N_PAY_BONUS").Replace("%VALUE%", Game.instance.getText("N_PAY_FACTOR_" + _factor));
			
			// A "gold" item hides image 1, and every other type hides image 0.
			if (XmlDataAdapter.attrAsString(_buyItem, "type") == "gold")
			{
				_rewards[1].gameObject.SetActive(false);
			}
			else
			{
				_rewards[0].gameObject.SetActive(false);
			}
			
			_bonusElement.init(_buyItem, _factor);
		}

		public UnityEngine.GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IBankNPayPresenter)presenter;
		}
		
		public void closePressed()
		{
			_presenter.closePressed();
		}
		
		public void getPressed()
		{
			_presenter.closePressed();
		}
	}
}
