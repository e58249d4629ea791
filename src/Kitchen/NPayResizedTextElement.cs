/*
 * Shows an old and a new amount with a single currency icon, writing thousands as a whole number
 * plus a localized suffix.
 */
using app;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class NPayResizedTextElement : MonoBehaviour
	{
		[SerializeField]
		private Text _oldPriceTF;
		[SerializeField]
		private Text _oldTF;
		[SerializeField]
		private Text _newPriceTF;
		[SerializeField]
		private Text _newTF;
		[SerializeField]
		private Image _gold;
		[SerializeField]
		private Image _money;

		public void init(int count, int factorCount, string currency = "")
		{
			
			// Anything other than "gold", including the default empty string, hides the gold icon
			// and keeps the money icon.
			if (currency != "gold")
			{
				_gold.gameObject.SetActive(false);
			}
			else
			{
				_money.gameObject.SetActive(false);
			}
			if (count < 1000)
			{
				_oldPriceTF.text = count.ToString();
				_newPriceTF.text = factorCount.ToString();
			}
			else
			{
				// Integer division drops the remainder, so 2500 is shown as "2" followed by the
				// THOUSAND text.
				_oldPriceTF.text = (count / 1000).ToString();
				_newPriceTF.text = (factorCount / 1000).ToString();
				// The suffix labels are optional and are skipped when unassigned.
				if (_oldTF != null)
				_oldTF.text = Game.instance.getText("THOUSAND");
				if (_newTF != null)
				_newTF.text = Game.instance.getText("THOUSAND");
			}
		}
	}
}
