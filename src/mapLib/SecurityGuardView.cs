/*
 * Relays a security guard's input and animation events. A pointer release calls OnClick, and the
 * frame labels _open and _closed call OnOpenAnimationComplete and OnCloseAnimationComplete. A
 * callback that is unset is skipped, and other labels are ignored.
 */
using System;
using Animations;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace mapLib
{
	public class SecurityGuardView : MonoBehaviour
	{
		public Action OnClick;

		public Action OnCloseAnimationComplete;
		public Action OnOpenAnimationComplete;

		//контроллер анимаций секьюрити
		public AnimatorControllerHelper animator;

		public GameObject tooltipPanel;

		public Text tooltipLabel;
		public Text unlockPriceLabel;
		public Button unlockButton;

		public void OnClickHandler(bool isDown, PointerEventData eventData, System.Object passedObject)
		{
			// Press events are ignored; only the release counts as a click.
			if (!isDown && OnClick != null)
			{
				OnClick();
			}
		}

		public void OnEnterFrameHandler(string frameLabel)
		{
			switch (frameLabel)
			{
				//открылся
				case "_open":
					if (OnOpenAnimationComplete != null)
					{
						OnOpenAnimationComplete();
					}
					break;

				//закрылся
				case "_closed":
					if (OnCloseAnimationComplete != null)
					{
						OnCloseAnimationComplete();
					}
					break;
			}
		}
	}
}
