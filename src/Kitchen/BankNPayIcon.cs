/*
 * Shows an icon and a timed tooltip, each with the user's bonusPayNumber put in place of %VALUE%
 * in a localized string. Awake hides the object and publishes it through the static instance.
 * initialize then subscribes to the language source, shows the object and fills both texts, and
 * later "activeLanguage" changes fill them again. A click shows the tooltip for _tooltipTime
 * seconds through a coroutine. OnDestroy stops that coroutine, removes the language handler and
 * clears instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using app;
using Engine;
using Engine.Localization;

namespace Kitchen
{
	public class BankNPayIcon : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so callers null-check it;
		/// BankNPayOfferModel.deactivate hides the icon through it.
		/// </summary>
		public static BankNPayIcon instance;

		[SerializeField]
		private Text _iconTF;
		[SerializeField]
		private GameObject _tooltip;
		[SerializeField]
		private float _tooltipTime = 5.0f;
		[SerializeField]
		private Text _tooltipMessage;

		private Coroutine _hideTooltipCoroutine;
		private ILanguageSource _languageSource;

		private void Awake()
		{
			// The icon starts hidden, and only initialize makes it visible.
			gameObject.SetActive(false);
			instance = this;
		}

		public void updateTexts()
		{
			_iconTF.text = Game.instance.getText("N_PAY_ICON_TEXT").Replace("%VALUE%", Game.instance.user.nPayOfferModel.bonusPayNumber.ToString());
			_tooltipMessage.text = Game.instance.getText("N_PAY_ICON_TOOLTIP").Replace("%VALUE%", Game.instance.user.nPayOfferModel.bonusPayNumber.ToString());
		}

		public void tooltipClick()
		{
			// Clicks are ignored while the tooltip is showing, so only one hide coroutine runs at
			// a time.
			if (_tooltip.gameObject.activeSelf)
				return;

			_hideTooltipCoroutine = StartCoroutine(showTooltip());
		}

		private IEnumerator showTooltip()
		{
			_tooltip.gameObject.SetActive(true);
			yield return new WaitForSeconds(_tooltipTime);
			_tooltip.gameObject.SetActive(false);
			_hideTooltipCoroutine = null;
		}

		private void OnDestroy()
		{
			if (_hideTooltipCoroutine != null)
			{
				StopCoroutine(_hideTooltipCoroutine);
				_hideTooltipCoroutine = null;
			}
			if (_languageSource != null)
				_languageSource.OnChanged -= changeLanguage;
			instance = null;
		}

		/// <summary>
		/// Subscribes to language changes so both texts follow the active language; any earlier
		/// subscription is removed first, and the handler is removed on destroy.
		/// </summary>
		public void initialize(ILanguageSource langSource)
		{
			if (_languageSource != null)
				_languageSource.OnChanged -= changeLanguage;
			_languageSource = langSource;
			_languageSource.OnChanged += changeLanguage;
			gameObject.SetActive(true);
			updateTexts();
		}

		private void changeLanguage(string fieldName, object firstArg, object secondArg)
		{
			switch (fieldName)
			{
				case "activeLanguage":
					updateTexts();
					break;
			}
		}

		public void destroy()
		{
			// The object is only hidden, and instance stays set, so a later initialize can show it
			// again.
			gameObject.SetActive(false);
		}
	}
}
