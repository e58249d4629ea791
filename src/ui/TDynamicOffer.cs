using app;
using Engine;
using Kitchen;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace ui
{
	/// <summary>
	/// Icon of the top panel for the user's action offer that comes with its own assets (an "f"
	/// field); pressing it opens the offer window, as the inbox's open-offer message does.
	/// </summary>
	public class TDynamicOffer : MonoBehaviour
	{
		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly OfferLoader _offerLoader;

		[SerializeField]
		private Button _button;

		private JsonData _action;

		private void Awake()
		{
			_button.onClick.AddListener(onClick);
		}

		/// <summary>
		/// Takes the first action with an "f" field; with none the icon stays hidden.
		/// </summary>
		public void initDynamicOffer()
		{
			_action = null;
			JsonData actions = Game.instance.user.actions;
			if (actions != null && actions.IsObject)
			{
				foreach (string key in actions.Keys)
				{
					if (JsonDataAdapter.hasOwnProperty(actions[key], "f"))
					{
						_action = actions[key];
						break;
					}
				}
			}
			gameObject.SetActive(_action != null);
		}

		private void onClick()
		{
			_uiManager.showWindow(typeof(TOfferWin)).setData(_action, _offerLoader.offerAssets);
		}
	}
}
