/*
 * Renders one inbox message row from an MMessage and turns a button press into a server or
 * social-network call. setData stores the model and calls setMessageViewByType, which picks the
 * texts, the button and the click listener from the model's type string. It then picks the item
 * icon. Each click handler calls a server facade method or first sends a social notification, and
 * each completion path ends in the model's giveHandler with this view, which tells the owning list
 * the message is done. closeMessage is the dismiss path and sends the same kinds of requests with
 * the opposite flag.
 */
using System;
using Engine.Bindings;
using Engine.Localization;
using Net;
using Server;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using app;
using utils;

using analytics;

namespace Kitchen
{
	public class MessageItemView : MonoBehaviour
	{
		[Inject]
		Engine.ILog _log;

		[Inject]
		readonly ILocalization _localization;
		
		[Inject]
		readonly ILibrary _library;

		[Inject]
		readonly IServerFacade _serverFacade;

		[Inject]
		readonly ISocialManager _socialManager;
		
		[SerializeField]
		Image _itemImage;

		[SerializeField]
		Image _messageDefaultAvatar;

		[SerializeField]
		RawImage _avatarRawImage;

		[SerializeField]
		Texture2D _defaultAvatarBoy;
		
		[SerializeField]
		Texture2D _defaultAvatarGirl;
		
		[SerializeField]
		Texture2D _defaultAvatarChief;

		[SerializeField]
		Button _greenButton;

		[SerializeField]
		Button _blueButton;
		
		[SerializeField]
		Text _giftNameText;

		[SerializeField]
		Text _userNameText;
		
		[SerializeField]
		Text _messageText;

		[SerializeField]
		Text _premiumLimitText;

		[SerializeField]
		Text _buttonText;

		private enum MessageButtonType
		{
			none,
			blueButton,
			greenButton
		};

		private enum MessageAvatarType
		{
			defaultMessageAvatar,
			defaultPlayerAvatar,
			playerAvatar
		};

		/// <summary>
		/// A type "8" message switches to the limit text when the premium request count is above
		/// this value. A count of 4 shows the limit, and a count of 3 still shows the Give button.
		/// </summary>
		private const int COUNT_HELP_PREMIUM = 3;

		private static Dictionary<string, int> ads;

		/// <summary>
		/// Item ids in this list use the shared "premDefault" icon instead of a per-item "prem"
		/// icon.
		/// </summary>
		private List<int> _defaultIds = new List<int>(){3};

		/// <summary>
		/// setMessageViewByType fills this for types "1", "3", "7" and "8", and it is sent later as
		/// the social notification body; it stays empty for other types.
		/// </summary>
		string _textInNotification = string.Empty;

		MMessage _model;
		
		/// <summary>
		/// This is the model's xml node, captured in setData; the other public accessors read
		/// through the model and need setData to have run first.
		/// </summary>
		public XmlNode xml { get; private set; }
		public string key { get { return _model.key; } }
		public string id { get { return _model.id; } }
		public string itemID { get { return _model.item; } }
		public MMessage model { get { return _model; } }

		/// <summary>
		/// Acts only on type "8" and puts the row into the premium-limit state with no buttons, the
		/// same state setMessageViewByType picks when the request count is over the limit.
		/// </summary>
		public void updatePosition()
		{
			if( _model.type != "8" ) return;
			_premiumLimitText.text = _localization["ASK_FOR_PREMIUM_LIMIT"];
			setMessageButtons(MessageButtonType.none);
			_premiumLimitText.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// This must be the first call on a new row, because every accessor and handler reads
		/// _model.
		/// </summary>
		public void setData(MMessage model)
		{
			_model = model;
			xml = _model.xml;

			// Texts and buttons are set before the icon, so the icon branch below only touches
			// _itemImage.
			setMessageViewByType();

			// The image is re-enabled on every call because type "10" disables it, and a reused
			// row would otherwise keep it hidden.
			_itemImage.enabled = true;

			if(_model.type == "8" || _model.type == "9")
			{
				// int.Parse throws FormatException if the item field is not a whole number. For
				// item "3" the loop finds it in _defaultIds and loads "premDefault"; for item "12"
				// it loads "prem12".
				int id = int.Parse(_model.item);
				bool def = false;
				for(int i = 0; i < _defaultIds.Count; i++)
				{
					if(id == _defaultIds[i])
					{
						def = true;
						break;
					}
				}
				addItemIcon(def ? "premDefault" : "prem" + _model.item);
			}
			else if(_model.type == "10")
			{
				_itemImage.enabled = false;
			}
			else
			{
				// All other types read the sprite key from the xml "pic" attribute.
				_itemImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(xml, "pic")));
			}
		}
		
		/// <summary>
		/// Dismisses the message without taking its action. Types with a server record report it
		/// with a false or 0 flag, where the matching action handlers send true or 1. Types "1" and
		/// "7" still claim the gift, and any other type skips the server and calls giveHandler at
		/// once.
		/// </summary>
		public void closeMessage()
		{
			// With actionType at 0, a later setMessageViewByType for type "10" shows no action
			// button.
			_model.actionType = 0;

			switch (_model.type)
			{
			    case "3":
					_serverFacade.unlockRequest(giftGetHandler, null, _model.id, false);
					break;
				case "5":
					_serverFacade.energyRequest(giftGetHandler, null, _model.id, false);
					break;
				case "1":
				case "7":
					_serverFacade.giftGet(giftGetHandler, null, key, true);
					break;
				case "8":
					_serverFacade.premiumSend(giftGetHandler, null, _model.id, 0);
					break;
				case "10":
					_serverFacade.notifyMessageShown(giftGetHandler, null, _model.id);
					break;
				default:
					_model.giveHandler.Invoke(this, true);
					break;
			}
		}

		/// <summary>
		/// Loads a sprite by library key and wraps it with ItemIcon.getIcon, as the "pic" branch in
		/// setData does.
		/// </summary>
		private void addItemIcon(string idIcon)
		{
			_itemImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idIcon));
		}

		/// <summary>
		/// All optional texts are hidden first, and each case turns on only what it uses. An
		/// unknown type leaves them hidden and leaves the buttons as they were.
		/// </summary>
		private void setMessageViewByType()
		{
			_messageText.gameObject.SetActive(false);
			_giftNameText.gameObject.SetActive(false);
			_userNameText.gameObject.SetActive(false);
			_premiumLimitText.gameObject.SetActive(false);
			_buttonText.gameObject.SetActive(false);

			switch(_model.type)
			{
			    case "10":
					// Type "10" uses the default message avatar, and it gets a button only when
					// actionType is not 0.
					setMessageAvatar(MessageAvatarType.defaultMessageAvatar);
					_messageText.text = _model.text;
					_messageText.gameObject.SetActive(true);
					if(_model.actionType != 0)
					{
						_buttonText.text = _model.buttonText;
						_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
						_userNameText.text = _model.userName;
						setMessageButtons(MessageButtonType.blueButton);
						_blueButton.onClick.AddListener(onActionClick);
						_buttonText.gameObject.SetActive(true);
						// Only the button text stays visible here; the gift and user names are
						// filled but kept hidden in this layout.
						_giftNameText.gameObject.SetActive(false);
						_userNameText.gameObject.SetActive(false);
					}
					else
					{
						setMessageButtons(MessageButtonType.none);
					}
					break;
				case "0":
					// Every type except "10" starts the avatar coroutine, which shows a gender
					// default before the download finishes.
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "1":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET_AND_GIVE"];
					// Stored for getAndGiveHandler, which sends it as a notification before
					// claiming the gift.
					_textInNotification = _localization["FRIEND_ENERGY_GIFT"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.greenButton);
					_greenButton.onClick.AddListener(getAndGiveHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "2":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "3":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					// Stored for getHelpUnlockHandler, which sends it as its notification body.
					_textInNotification = _localization["NOTIFICATION_FOR_PREMIUM_SEND"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getHelpUnlockHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "4":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getUnlockHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "5":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["BUY_ENERGY_BTN_HELP"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getEnergyHelpHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "6":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getEnergyAcceptHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					// Type "6" tells the server the energy request was shown as soon as the row is
					// laid out, with no callbacks.
					_serverFacade.energyRequestShown(null, null);
					break;
				case "7":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET_AND_GIVE"];
					_textInNotification = _localization["GOLD_100_MESSAGE"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.greenButton);
					_greenButton.onClick.AddListener(getAndGiveHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					break;
				case "8":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_textInNotification = _localization["NOTIFICATION_FOR_PREMIUM_SEND"];
					// Reads the shared user state at layout time; the count is not checked again
					// when Give is pressed.
					if(Game.instance.user.premiumRequestCount > COUNT_HELP_PREMIUM)
					{
						_premiumLimitText.text = _localization["ASK_FOR_PREMIUM_LIMIT"];
						setMessageButtons(MessageButtonType.none);
						_premiumLimitText.gameObject.SetActive(true);
					}
					else
					{
						_buttonText.text = _localization["GIVE"];
						_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
						_userNameText.text = _model.userName;
						setMessageButtons(MessageButtonType.blueButton);
						// Give sends a notification first, and the server premiumSend follows in
						// getPremiumSendHandler.
						_blueButton.onClick.AddListener(sendNotificationPremium);
						_buttonText.gameObject.SetActive(true);
						_giftNameText.gameObject.SetActive(true);
						_userNameText.gameObject.SetActive(true);
					}
					break;
				case "9":
					StartCoroutine( downloadAvatar(_model.userIcon) );
					_buttonText.text = _localization["GET"];
					_giftNameText.text = _localization["GIFTS_" +  _model.xml.attrAsString("id")];
					_userNameText.text = _model.userName;
					setMessageButtons(MessageButtonType.blueButton);
					_blueButton.onClick.AddListener(getPremiumAcceptHandler);
					_buttonText.gameObject.SetActive(true);
					_giftNameText.gameObject.SetActive(true);
					_userNameText.gameObject.SetActive(true);
					// Type "9" likewise reports the premium request as shown, with no callbacks.
					_serverFacade.premiumRequestShown(null, null);
					break;
			}
		}

		/// <summary>
		/// Used by type "10" rows that have an action; it makes the same server call that
		/// closeMessage makes for that type.
		/// </summary>
		private void onActionClick()
		{
			_serverFacade.notifyMessageShown(giftGetHandler, null, _model.id);
		}
		
		/// <summary>
		/// Claims the gift by key with a false flag, and giftGetHandler then releases the row.
		/// </summary>
		private void getHandler()
		{
			_serverFacade.giftGet(giftGetHandler, null, key, false);
		}

		private void getPremiumAcceptHandler()
		{
			// On success, addPremium updates local state before the row is released.
			_serverFacade.premiumAccept(addPremium, null, _model.id);
		}

		/// <summary>
		/// Adds one to the user's copy of the item named by _model.item and builds an SItem with
		/// its code and new count. It then releases the row.
		/// </summary>
		private void addPremium(object o)
		{
			Models.MItem item = Game.instance.user.items.find(Convert.ToInt32(_model.item));
			item.count ++;

			SItem itemData = new SItem();
			itemData.addItem(item.code.ToString(), item.count); 

			_model.giveHandler.Invoke(this, true);
		}

		private void getEnergyAcceptHandler()
		{
			_serverFacade.energyAccept(addEnergy, null, _model.id);
		}
		
		/// <summary>
		/// Sends the stored premium text to the message's id; the server call happens only in the
		/// notification callback.
		/// </summary>
		private void sendNotificationPremium()
		{                    
			IEnumerable<string> ids = new string[] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, string.Empty, getPremiumSendHandler);
		}
		
		/// <summary>
		/// Sends premiumSend with 1, where closeMessage sends 0, and posts an analytics event.
		/// </summary>
		private void getPremiumSendHandler(string s, string[] strings)
		{
			_serverFacade.premiumSend(giftGetHandler, null, _model.id, 1);
			
			DevToDevController.postEvent("typeFbPost6");
		}

		/// <summary>
		/// Adds energy only when the user is below the cap, and the result is clamped. For example,
		/// energy 45, max 50 and count 10 give 55, which is stored as 50. The row is released
		/// whether or not energy was added.
		/// </summary>
		private void addEnergy(object o)
		{
			if(Game.instance.user.energy < Game.instance.user.maxEnergy)
			{
				// The amount is read from the user's soft energy set entry.
				int energyCountSubscribe = JsonDataAdapter.toInt(Game.instance.user.energySets["soft"]["30998"]["count"]);
				Game.instance.user.energy += energyCountSubscribe;
				Game.instance.user.energy = Game.instance.user.energy > Game.instance.user.maxEnergy ? Game.instance.user.maxEnergy : Game.instance.user.energy;
				// Also adds the count to LocalServer's user record.
				LocalServer.instance.user.addEnergy(energyCountSubscribe);
			}
			_model.giveHandler.Invoke(this, true);
		}

		/// <summary>
		/// Used by types "1" and "7": the friend is notified first, and friendNotificationHandler
		/// then claims the gift.
		/// </summary>
		private void getAndGiveHandler()
		{
			IEnumerable<string> ids = new string[] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, string.Empty, friendNotificationHandler);
		}

		private void getUnlockHandler()
		{
			_serverFacade.unlockAccept(giftGetHandler, null, _model.id);
		}
		
		/// <summary>
		/// Type "5" sends energyRequest with true directly, with no notification.
		/// </summary>
		private void getEnergyHelpHandler()
		{
			_serverFacade.energyRequest(giftGetHandler, null, _model.id, true);
		}
		
		/// <summary>
		/// Type "3" sends the notification first, and unlockRequestComplete then sends
		/// unlockRequest with true.
		/// </summary>
		private void getHelpUnlockHandler()
		{
			IEnumerable<string> ids = new string[] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, string.Empty, unlockRequestComplete);
		}
		
		private void unlockRequestComplete(string s, string[] strings)
		{
			_serverFacade.unlockRequest(giftGetHandler, null, _model.id, true);
		}
		
		private void friendNotificationHandler(string s, string[] strings)
		{
			_serverFacade.giftGet(giftGetHandler, null, key, true);
		}
		
		/// <summary>
		/// The shared completion for most server calls; it tells the owner through giveHandler that
		/// this row is finished.
		/// </summary>
		private void giftGetHandler(object o)
		{
			_model.giveHandler.Invoke(this, true);
		}

		/// <summary>
		/// Keeps the two buttons mutually exclusive; none hides both.
		/// </summary>
		private void setMessageButtons(MessageButtonType buttonsType)
		{
			switch (buttonsType)
			{
			    case MessageButtonType.blueButton:
					_blueButton.gameObject.SetActive(true);
					_greenButton.gameObject.SetActive(false);
					break;
				case MessageButtonType.greenButton:
					_greenButton.gameObject.SetActive(true);
					_blueButton.gameObject.SetActive(false);
					break;
				case MessageButtonType.none:
					_greenButton.gameObject.SetActive(false);
					_blueButton.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// Hides both avatar images and shows at most one; defaultPlayerAvatar leaves both hidden.
		/// </summary>
		private void setMessageAvatar(MessageAvatarType avatarType)
		{
			_avatarRawImage.gameObject.SetActive(false);
			_messageDefaultAvatar.gameObject.SetActive(false);
			switch(avatarType)
			{
			    case MessageAvatarType.defaultMessageAvatar:
					_messageDefaultAvatar.gameObject.SetActive(true);
					break;
				case MessageAvatarType.playerAvatar:
					_avatarRawImage.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Shows a gender default texture at once (male, female, otherwise chief), then replaces it
		/// with the downloaded one. An empty URL or a download error keeps the default. Only a
		/// successful load switches the row to the player avatar image.
		/// </summary>
		private IEnumerator downloadAvatar(string avatarUrl)
		{
			_avatarRawImage.texture = _model.userGender == "male" ? _defaultAvatarBoy : (_model.userGender == "female" ? _defaultAvatarGirl : _defaultAvatarChief);
			if (string.IsNullOrEmpty(avatarUrl)) yield break;
			// The using block disposes the WWW when the coroutine ends or breaks.
			using (WWW www = new WWW(avatarUrl))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error)) yield break;
				_avatarRawImage.texture = www.texture;
				setMessageAvatar(MessageAvatarType.playerAvatar);
			}
		}
	}
}
