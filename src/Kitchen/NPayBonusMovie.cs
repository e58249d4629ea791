/*
 * Activates one text element, chosen by the digit count of the item's "count", and fills it with
 * the base count, the count times the factor, and the item type.
 */
using System.Xml;
using UnityEngine;

namespace Kitchen
{
	public class NPayBonusMovie : MonoBehaviour
	{
		[SerializeField]
		private NPayResizedTextElement[] _situations;

		public void init(XmlNode buyInfo, int factor)
		{
			int baseCount = utils.XmlDataAdapter.attrAsInt(buyInfo, "count");
			int factorCount = baseCount * factor;
			string type = utils.XmlDataAdapter.attrAsString(buyInfo, "type");
			
			// Counts below 10, 100 and 1000 use slots 0, 1 and 2, so a count of 50 uses slot 1.
			if (baseCount < 1000)
			{
				if (_situations.Length > (baseCount < 10
					? 0
					: baseCount < 100
						? 1
						: 2))
				{
					_situations[baseCount < 10
						? 0
						: baseCount < 100
							? 1
							: 2].gameObject.SetActive(true);
					
					_situations[baseCount < 10
						? 0
						: baseCount < 100
							? 1
							: 2].init( baseCount, factorCount, type);
				}
			}
			else
			{
				// Larger counts use slot 2 plus the digit count of the thousands; 25000 gives "25"
				// and slot 4. If _situations has no such slot, nothing is shown.
				if (_situations.Length > 2 + (baseCount / 1000).ToString().Length)
				{
					_situations[2 + (baseCount / 1000).ToString().Length].gameObject.SetActive(true);
					
					_situations[2 + (baseCount / 1000).ToString().Length].init( baseCount, factorCount, type);
				}
			}
		}
	}
}
