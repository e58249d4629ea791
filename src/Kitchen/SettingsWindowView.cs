/*
 * Unity view for the settings window. Start reads the banner list from the model, decides whether
 * the more-games tab exists, and registers a transient BannerItemView prefab binding that
 * OnDestroy removes. Button states for sound, music, support and login are redrawn on tab switches
 * and on each social logout event. Button handlers forward to the presenter, except sound and
 * music, which toggle TSounds directly. init must be called before Start, because Start and every
 * handler read the presenter.
 */
using Engine;
using Facebook.Unity;
using Social;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;
using System.Xml;
using System.Collections.Generic;
using Engine.Localization;

namespace Kitchen {
	public class SettingsWindowView : MonoBehaviour, IWindowView {

		[Inject] private ILog _log;
		[Inject] private DiContainer _container;
		[Inject] private TSounds _tSounds;
		[Inject] private ILocalization _localization;
		private SettingsWindowPresenter _presenter;
		public GameObject settingsTabContent;
		public GameObject[] settingsStates;
		public GameObject moreGamesTabContent;
		public GameObject[] moreGamesStates;
		public GameObject moreGamesTab;
		public Button supportBtn;
		public Material defaultImageColor;
		public Material grayImageColor;
		public GameObject bannersScrollContent;
		private bool _bannersInitialized;
		public GameObject bannerItemView;
		public Text appVersionTF;
		public Text userIDTF;
		public Button soundOn;
		public Button soundOff;
		public Button musicOn;
		public Button musicOff;
		public Button connectFB;
		public Button moreGamesBtn;
		/// <summary>
		/// True when the model returned at least one banner node; when false, the more-games tab
		/// and button stay hidden.
		/// </summary>
		private bool _haveBunners;
		private List<XmlNode> _bannersXML;
		
		public Button showPrivacyBtn;
		public Button showTermsBtn;

		public GameObject getGameObject() {
			return gameObject;
		}

		

		public void init(IWindowPresenter presenter) {
			_presenter = (SettingsWindowPresenter) presenter;
		}

		private void Start() {
			// Reads the banner list once; later tab switches reuse this cached list.
			_bannersXML = _presenter.model.banners();
			_haveBunners = _bannersXML.Count > 0;
			updateButtonsState();
			// The binding check lets the view be opened again while an earlier binding still
			// exists, and no binding is made without banners.
			if (!_container.HasBinding<BannerItemView>() && _haveBunners) {
				_container.Bind<BannerItemView>().FromComponentInNewPrefab(bannerItemView).AsTransient();
			}

			// Logout changes the login label, so the buttons are redrawn; OnDestroy removes this
			// handler.
			SocialManager.OnLogout += updateButtonsState;
		}

		private void updateButtonsState() {
			supportBtn.interactable = _presenter.model.isSupportButtonEnable();
			// The support button is greyed and disabled together, so both reflect the same model
			// flag.
			supportBtn.image.material = (_presenter.model.isSupportButtonEnable()) ? defaultImageColor : grayImageColor;
			soundOn.gameObject.SetActive(_tSounds.soundsOn);
			soundOff.gameObject.SetActive(!_tSounds.soundsOn);
			musicOn.gameObject.SetActive(_tSounds.musicOn);
			musicOff.gameObject.SetActive(!_tSounds.musicOn);
			appVersionTF.text = Application.version; 
			userIDTF.text = "User Id : " + _presenter.model.userId();
			bool loggedIn = _presenter.model.isLoggedIn();
			// The connect button shows LOGOUT when logged in and LOGIN otherwise, taken from
			// localization.
			connectFB.GetComponentInChildren<Text>().text = (loggedIn? _localization["LOGOUT"]: _localization["LOGIN"] );
			
			if (!_haveBunners) {
				moreGamesTab.SetActive(false);
				moreGamesBtn.gameObject.SetActive(false);
			}
		}

		public void closePressed() {
			_presenter.closePressed();
		}

		/// <summary>
		/// Shows the settings tab with its privacy and terms buttons, and hides more-games content
		/// only when that tab exists.
		/// </summary>
		public void settingsTabPressed() {
			settingsTabContent.SetActive(true);
            settingsStates[0].SetActive(true);
		    settingsStates[1].SetActive(false);
		    showPrivacyBtn.gameObject.SetActive(true);
            showTermsBtn.gameObject.SetActive(true);
            if (_haveBunners) {
                moreGamesTabContent.SetActive(false);
                moreGamesStates[0].SetActive(false);
                moreGamesStates[1].SetActive(true);
            }
            updateButtonsState();

        }

		/// <summary>
		/// Switching tabs builds the banner list only on the first visit.
		/// </summary>
		public void moreGamesTabPressed() {
			settingsTabContent.SetActive(false);
            settingsStates[0].SetActive(false);
		    settingsStates[1].SetActive(true);
            showPrivacyBtn.gameObject.SetActive(false);
            showTermsBtn.gameObject.SetActive(false);
            if (_haveBunners) {
                moreGamesTabContent.SetActive(true);
                moreGamesStates[0].SetActive(true);
                moreGamesStates[1].SetActive(false);
            }
            if (!_bannersInitialized) {
				initBanners();
			}
		}

		/// <summary>
		/// Builds one banner per XML node, using the id, bundle_id and ios_scheme_id attributes; a
		/// click forwards bundle id and scheme id to the model's redirect.
		/// </summary>
		private void initBanners() {
			// Setting the flag here keeps later tab switches from adding a second copy of every
			// banner.
			if (!_bannersInitialized) {
				_bannersInitialized = true;
			}
			GameObject item;
			foreach (var itemNode in _bannersXML) {
				BannerItemView itemView = _container.Resolve<BannerItemView>();
				item = itemView.gameObject;
				itemView.OnBannerClicked += (bundleId, schemeId) => {
					Debug.Log(" OnBannerClicked CLICK " + bundleId + " :: " + schemeId);
					_presenter.model.redirectByUrl(bundleId, schemeId);
				};
				itemView.updateView(XmlDataAdapter.attrAsString(itemNode, "id"), XmlDataAdapter.attrAsString(itemNode, "bundle_id"),
					XmlDataAdapter.attrAsString(itemNode, "ios_scheme_id"));
				item.transform.SetParent(bannersScrollContent.transform);
				// Reset to one after reparenting into the scroll content, so banners keep their
				// authored size.
				item.transform.localScale = Vector3.one;
			}
		}

		
		public void soundPressed() {
			// Visibility is set from the old value before the flip: if sounds were on, soundOn
			// hides and soundOff shows, then soundsOn becomes false.
			soundOn.gameObject.SetActive(!_tSounds.soundsOn);
			soundOff.gameObject.SetActive(_tSounds.soundsOn);
			_tSounds.soundsOn = !_tSounds.soundsOn;
		}

		public void musicPressed() {
			musicOn.gameObject.SetActive(!_tSounds.musicOn);
			musicOff.gameObject.SetActive(_tSounds.musicOn);
			_tSounds.musicOn = !_tSounds.musicOn;
		}

		public void langPressed() {
            _presenter.chooseLangPressed();
		}

		public void connectFBPressed()
		{
			_presenter.connectPressed();
		}

		public void communityPressed() {
            _presenter.communityPressed();
        }

        public void supportPressed() {
            _presenter.supportPressed();
        }

		public void showPrivacyPressed() {
            _presenter.showPrivacy();
        }

		public void showTermsPressed() {
            _presenter.showTerms();
        }

		private void OnDestroy() {
			_container.Unbind<BannerItemView>();
			SocialManager.OnLogout -= updateButtonsState;
		}
	}
}
