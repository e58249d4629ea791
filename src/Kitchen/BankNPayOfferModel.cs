/*
 * Holds the offer counters and the previous winner's photo and name, filled from server JSON by
 * updateData. The offer counts as active while bonusPayNumber is above zero. When currentPayNumber
 * reaches the bonus number, the offer deactivates and the icon is hidden.
 */
using System;
using app;
using LitJson;
using UnityEngine;
using utils;

namespace Kitchen
{
	
	public class BankNPayOfferModel
	{
		private int _currentPayNumber;
		public int currentPayNumber
		{
			get
			{
				return _currentPayNumber;
			}
			set
			{
				_currentPayNumber = value;
				// With n=3 and c=3 the setter deactivates at once; when bonusPayNumber is already
				// 0, any non-negative value deactivates as well.
				if (_currentPayNumber >= bonusPayNumber)
				{
					deactivate();
				}
			}
		}
		public int bonusPayNumber = 0;
		
		public string previousWinnerPhoto;
		public string previousWinnerName;

		public Action<JsonData> PaymentResultAction = null;

		public void updateData(JsonData data)
		{
			var nPay = data["c"];
			bonusPayNumber = int.Parse(nPay["n"].ToString());
			// bonusPayNumber is set first because the currentPayNumber setter compares against it.
			currentPayNumber = int.Parse(nPay["c"].ToString());
			
			if(JsonDataAdapter.hasOwnProperty(data, "b"))
			{
				var prevWinner = data["b"];
				previousWinnerPhoto = prevWinner["i"].ToString();
				// An empty name falls back to the localized default name.
				previousWinnerName = prevWinner["n"].ToString() != string.Empty
					? prevWinner["n"].ToString() 
					: Game.instance.getText("N_PAY_WINNER_DEFAULT_NAME");
			}
			else
			{
				previousWinnerPhoto = null;
				previousWinnerName = Game.instance.getText("N_PAY_WINNER_DEFAULT_NAME");
			}
		}

		public void deactivate()
		{
			bonusPayNumber = 0;
			
			if (BankNPayIcon.instance != null)
				BankNPayIcon.instance.destroy();
		}

		public bool active()
		{
			return bonusPayNumber > 0;
		}
	}
}
