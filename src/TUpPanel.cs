/*
 * Top bar of the game screen. It shows gold, money, keys, energy and the message count. It opens
 * the bank, energy, key, message and settings windows, toggles sound, music and language, and
 * drives the offer, lottery and ad icons. Awake subscribes to ad availability. Start publishes the
 * static instance, sets the initial panel states, runs each refresh once, subscribes to user-data,
 * social login and logout, and progress-sync events, and starts a once-a-second ad icon loop.
 * OnDestroy removes these subscriptions and clears the instance, so any handler added in one place
 * must be removed in the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using Engine.Localization;
using Models;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;
using System.Xml;
using buy;
using itemsLib;
using Kitchen;
using LitJson;
using Server;
using Social;
using analytics;
using advertising;
using app;
using mapLib;
using utils;
using DevToDev;

public class TUpPanel : MonoBehaviour, IObservable
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before the panel's first frame and
	/// after it is destroyed.
	/// </summary>
	public static TUpPanel instance;

	[Inject] private ILog _log;
	[Inject] private readonly IUIManager _uiManager;
	[Inject] private readonly ILanguageSource _languageSource;
	[Inject] private readonly ILocalization _localization;
	[Inject] private DiContainer _container;
	[Inject] private readonly ISocialManager _socialManager;
	[Inject] private readonly TSounds _tSounds;
	[Inject] private readonly IServerFacade _serverFacade;

	[SerializeField] private Button _btGold;
	[SerializeField] private Button _btMoney;
	[SerializeField] private Button _btKeys;
	[SerializeField] private Button _btMessages;
	[SerializeField] private Button _btSettings;

	[SerializeField] private Button _btSettingsSoundOn;
	[SerializeField] private Button _btSettingsSoundOff;
	[SerializeField] private Button _btSettingsMusicOn;
	[SerializeField] private Button _btSettingsMusicOff;
	[SerializeField] private Button _btSettingsLanguage;
	[SerializeField] private Button _btRuLanguage;
	[SerializeField] private Button _btEnLanguage;

	[SerializeField] private GameObject _messagesCountPanel;
	[SerializeField] private GameObject _settingsPanel;
	[SerializeField] private GameObject _languagePanel;

	[SerializeField] private Text _messagesCountText;
	[SerializeField] private Text _goldCountText;
	[SerializeField] private Text _moneyCountText;
	[SerializeField] private Text _keysCountText;

	[SerializeField] private ui.TEnergy _energyPanel;
	[SerializeField] private GameObject _iconBadge;
	[SerializeField] private ui.TStartOffer _btOffer;
	[SerializeField] private ui.TDynamicOffer _dynamicOffer;
	
	[SerializeField] private GameObject _hzAdIcon;
	[SerializeField] private Text _availiabilityIconText;
	[SerializeField] private Text _availiabilityIconTitle;

	/// <summary>
	/// Reused by every pass of AdsIconUpdate, so the loop runs about once a second.
	/// </summary>
	private WaitForSeconds delay = new WaitForSeconds(1f);
	/// <summary>
	/// The last availability read by updateAdIcon. The loop and the press handler check it after
	/// refreshing.
	/// </summary>
	public bool _adAvailable = true;
	public Action<string, object, object> OnChanged { get; set; }

	public GameObject iconBadge
	{
		get { return _iconBadge; }
	}

	public Transform energyTransform
	{
		get { return _energyPanel.transform; }
	}

	void Awake()
	{
		// Done in Awake, before Start, so availability changes reach the icon even before the
		// first frame.
		MonetizedAdsController.instance.AvailabilityChanged += updateAdIcon;
	}

	void Start()
	{
		instance = this;

		_settingsPanel.gameObject.SetActive(false);
		_languagePanel.gameObject.SetActive(false);
		_btOffer.gameObject.SetActive(false);
		_dynamicOffer.gameObject.SetActive(false);

		_btSettingsSoundOn.gameObject.SetActive(_tSounds.soundsOn);
		_btSettingsSoundOff.gameObject.SetActive(!_tSounds.soundsOn);

		_btSettingsMusicOn.gameObject.SetActive(_tSounds.musicOn);
		_btSettingsMusicOff.gameObject.SetActive(!_tSounds.musicOn);

		updateTexts();
		startOffer();
		startDynamicOffer();
		startLottery();
		checkBuyAgain();
		updateAdIcon();
		updateMessage();
		checkBankNPay();

		Game.instance.user.OnChanged += onUserDataChange;
		SocialManager.OnLogin += onSocialLogin;
		SocialManager.OnLogout += onSocialLogout;

		SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;

		StartCoroutine(AdsIconUpdate());
	}

	IEnumerator AdsIconUpdate()
	{
		// Waits one frame before the first check.
		yield return null;
		while (true)
		{
			// While the lobby icon is limited, the remaining time is redrawn every pass, and the
			// icon is refreshed only if it was last seen as available. When it is not limited, the
			// icon is refreshed on every pass.
			if (MonetizedAdsController.instance.isLimited("lobby_icon"))
			{
				var text = string.Empty;
				var time = MonetizedAdsController.instance.GetTimeLeft("lobby_icon");
				text = mwUtils.SecToTime(time, false, _localization);
				_availiabilityIconText.text = text;
				if (_adAvailable) updateAdIcon();
			}
			else
			{
				updateAdIcon();
			}

			yield return delay;
		}
	}
	/// <summary>
	/// A limited icon stays visible, but its button is disabled, the countdown texts show and its
	/// sprites fade to half alpha. The whole icon is hidden when the controller reports it as
	/// unavailable.
	/// </summary>
	void updateAdIcon()
	{
		bool isLimited = MonetizedAdsController.instance.isLimited("lobby_icon");
		_hzAdIcon.GetComponentInChildren<Button>().enabled = !isLimited;
		_availiabilityIconText.gameObject.SetActive(isLimited);
		_availiabilityIconTitle.gameObject.SetActive(isLimited);
		foreach (var spriteRenderer in _hzAdIcon.GetComponentsInChildren<SpriteRenderer>(true)) 
			spriteRenderer.color = isLimited ? new Color(1, 1, 1, 0.5f) : Color.white;
		_adAvailable = MonetizedAdsController.instance.isAvailable("lobby_icon");
		_hzAdIcon.gameObject.SetActive(_adAvailable);
	}
	/// <summary>
	/// Refreshes first, so the ad is requested only if it is still available when pressed.
	/// </summary>
	public void hzAdIconPressed()
	{
		updateAdIcon();
        if (_adAvailable)
            MonetizedAdsController.instance.showIncentivizedAd("lobby_icon");
        else 
            Debug.LogFormat("hzAdIconPressed pressed, is available={0}",_adAvailable);
	}
	private void onProgressUiUpdate(ProgressUpdateType type)
	{
		switch (type)
		{
			case ProgressUpdateType.TopPanel:
				updateTexts();
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Login can enable the message badge and the lottery, and it reinitializes the tournament
	/// lobby.
	/// </summary>
	private void onSocialLogin()
	{
		updateMessage();
		startLottery();
        ui.TTournamentLobby.instance.init();
	}

	/// <summary>
	/// Logout hides the badge and tears down the bank and lottery icons when they exist.
	/// </summary>
	private void onSocialLogout()
	{
		updateMessage();

		if (BankNPayIcon.instance != null)
		{
			BankNPayIcon.instance.destroy();
		}

		if (LotteryIcon.instance != null)
		{
			LotteryIcon.instance.free();
		}
	}

	/// <summary>
	/// Message events refresh the badge and the texts. userUpdated reruns the offer, bank and
	/// lottery checks. Other fields are ignored.
	/// </summary>
	void onUserDataChange(string field, object o, object arg3)
	{
		switch (field)
		{
			case "notifyMessages":
			case "updateMessagesCount":
				updateMessage();
				updateTexts();
				break;
			case "userUpdated":
				startOffer();
				startDynamicOffer();
				checkBankNPay();
				startLottery();
				break;
		}
	}

	public void goldBankPressed()
	{
		OnlineChecker.checkOnline(() => Kitchen.BankModel.show(true, _uiManager, -1, _serverFacade));
	}

	public void moneyBankPressed()
	{
		OnlineChecker.checkOnline(() => Kitchen.BankModel.show(false, _uiManager, -1, _serverFacade));
	}

	public void buyEnergyPressed()
	{
		_uiManager.showWindow(typeof(TBuyEnergy));
	}

	public void buyKeysPressed()
	{
		// Builds pack item data from the game XML node with this id and hands it to a Buy resolved
		// from the container to start the purchase.
		XmlNode packerNode = Game.instance.gameXML.getItem(int.Parse("30900"));
		ItemData itemData = new ItemData(packerNode, _localization, "pack");
		Buy packBuy = _container.Resolve<Buy>();
		packBuy.item(itemData);
	}

	public void messagesPressed()
	{
		_uiManager.showWindow(typeof(MessageWindow));
	}

	public void settingsPressed()
	{
		showSettingsWindow();
	}

	private void showSettingsWindow()
	{
		_uiManager.showWindow(typeof(SettingsWindow));
	}

	private void showChooseLangWindow()
	{
		_log.logFormat("[TUpPanel] showChooseLangWindow");
	}

	public void soundPressed()
	{
		_log.logFormat("[TUpPanel] btSettingsSound");
		// Each button's visibility is flipped from its own current state. Start set them to match
		// soundsOn, so the flip keeps them matching the new setting.
		_btSettingsSoundOn.gameObject.SetActive(!_btSettingsSoundOn.gameObject.activeSelf);
		_btSettingsSoundOff.gameObject.SetActive(!_btSettingsSoundOff.gameObject.activeSelf);
		_tSounds.soundsOn = !_tSounds.soundsOn;
	}

	public void musicPressed()
	{
		_log.logFormat("[TUpPanel] btSettingsMusic");
		_btSettingsMusicOn.gameObject.SetActive(!_btSettingsMusicOn.gameObject.activeSelf);
		_btSettingsMusicOff.gameObject.SetActive(!_btSettingsMusicOff.gameObject.activeSelf);
		_tSounds.musicOn = !_tSounds.musicOn;
	}

	public void languagePressed()
	{
		_log.logFormat("[TUpPanel] btSettingsLanguage");
		_languagePanel.gameObject.SetActive(!_languagePanel.gameObject.activeSelf);
	}

	public void ruLanguagePressed()
	{
		_log.logFormat("[TUpPanel] btRuLanguage");
		// Choosing a language also closes the settings and language panels.
		_languageSource.activeLanguage = "ru";
		_settingsPanel.gameObject.SetActive(false);
		_languagePanel.gameObject.SetActive(false);
	}

	public void enLanguagePressed()
	{
		_log.logFormat("[TUpPanel] btEnLanguage");
		_languageSource.activeLanguage = "en";
		_settingsPanel.gameObject.SetActive(false);
		_languagePanel.gameObject.SetActive(false);
	}

	public void updateTexts()
	{
		_goldCountText.text = app.Game.instance.user.gold.ToString();
		_moneyCountText.text = app.Game.instance.user.money.ToString();
		_keysCountText.text = app.Game.instance.user.starKeys.ToString();
		_energyPanel.updateUnlimitedEnergy();
		_energyPanel.update();
	}

	private void updateMessage()
	{
		int count = app.Game.instance.user.countMessages;
		_messagesCountText.text = count.ToString();
		// The badge shows only when there is at least one message and the user is logged in.
		_messagesCountPanel.gameObject.SetActive(count > 0 && _socialManager.isLoggedIn);
	}

	private void startLottery()
	{
		// The lottery icon starts only when a lottery model exists, has time left, isn't
		// completed, is active, and the user is logged in.
		if (app.Game.instance.user.lotteryModel != null &&
		    app.Game.instance.user.lotteryModel.seconds > 0 &&
		    !app.Game.instance.user.lotteryModel.completed() &&
		    app.Game.instance.user.lotteryModel.active &&
		    _socialManager.isLoggedIn)
		{
			LotteryIcon.instance.initialize();
		}
	}

	public void checkBuyAgain()
	{
		if (TOfferBuyAgain.instance.active && Game.instance.isOnline)
		{
			TOfferBuyAgain.instance.show();
		}
	}

	public void checkBankNPay()
	{
		// Needs a social login and an active offer in the user's offer model.
		if (_socialManager.isLoggedIn && app.Game.instance.user.nPayOfferModel.active())
		{
			BankNPayIcon.instance.initialize(_languageSource);
		}
	}

	public void startOffer()
	{
		// Scans the active action keys. Key 1004 starts the start-level offer when the user's
		// start offer has an i property and its PlayerPrefs flag is still 0. Key 1008 or 1016
		// hides any shown start offer, starts the one-time offer if it is active, and ends the
		// scan, so later keys are skipped.
		if (app.Game.instance.user.activeActionsList.Count > 0)
		{
			IDictionary dict = app.Game.instance.user.activeActionsList;
			ICollection keys = dict.Keys;
			foreach (string key in keys)
			{
				if (key == "1004" && app.Game.instance.user.startLvlOffer.hasOwnProperty("i") && PlayerPrefs.GetInt("1004") == 0)
				{
					_btOffer.initStartOffer(key);
				}

				if (key == "1008" || key == "1016")
				{
					if (ui.TStartOffer.instance) ui.TStartOffer.instance.hide();

					if (app.Game.instance.user.isOneTimeOfferActive(key))
					{
						_btOffer.initStartOffer(key);
					}

					return;
				}
			}
		}
	}

	public void startDynamicOffer()
	{
		_dynamicOffer.initDynamicOffer();
	}

	private void OnDestroy()
	{
		// The game instance is null-checked before its user is touched.
		if (app.Game.instance != null)
		{
			app.Game.instance.user.OnChanged -= onUserDataChange;
		}

		SocialManager.OnLogin -= onSocialLogin;
		SocialManager.OnLogout -= onSocialLogout;

		SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;

		instance = null;
		
		// Pairs with the Awake subscription.
		MonetizedAdsController.instance.AvailabilityChanged -= updateAdIcon;
	}
}
