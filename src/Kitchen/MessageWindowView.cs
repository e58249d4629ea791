/*
 * Unity view that lists the user's messages and acts on them. On Start it shows a notice and stops
 * if the social login is missing. Otherwise it binds MessageItemView to new prefab instances,
 * creates one item per entry in the user's gift, unlock, energy, premium and notify lists up to a
 * limit, and sets the scroll buttons. Each item's handler applies its effect, removes the entry
 * from the user's list, destroys the item and refreshes the counter and empty label. Scrolling
 * tweens the content three item heights and re-evaluates the buttons when the tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Engine;
using Zenject;
using Net;
using System.Collections.Generic;
using LitJson;
using app;
using analytics;
using utils;
using externalLib;
using DigitalRuby.Tween;
using Social;
using Models;

namespace Kitchen
{
    public class MessageWindowView: MonoBehaviour, IWindowView
    {
        [Inject]
        private readonly ILog _log;

        [Inject]
        DiContainer _container;

        [Inject]
        IUIManager _uiManager;

        [Inject]
        IServerFacade _serverFacade;

        [Inject]
        OfferLoader _offerLoader;

        [Inject]
        IMUser _user;

        [Inject]
        ISocialManager _socialManager;

        [Inject]
        mapLib.IUnlocksAll _unlocksAll;

        [SerializeField]
        private GameObject _messagesScrollContent;

        [SerializeField]
        MessageItemView _messagesItemPrefab;

        [SerializeField]
        Button _scrollUpButton;

        [SerializeField]
        Button _scrollDownButton;

        [SerializeField]
        Text _emptyDescription;

        [SerializeField]
        Text _fbNotConnected;


        /// <summary>
        /// Prefab height plus layout spacing; stays 0 until Start computes it.
        /// </summary>
        private float _messageItemHeight;
        /// <summary>
        /// Content y at Start; the upper bound when scrolling up.
        /// </summary>
        private float _scrollContentStartPosition;
        private IMessageWindowPresenter _presenter;
        List<GameObject> _messageItems;
        /// <summary>
        /// Live item views; removals shrink it and the counter is refreshed from its count.
        /// </summary>
        List<MessageItemView> _messages = new List<MessageItemView>();


        /// <summary>
        /// Items created, used for the limit and the empty label; after a refreshing removal it is
        /// reset to _messages.Count.
        /// </summary>
        private int _messagesCount;
        /// <summary>
        /// Premium asks handled while this window is open.
        /// </summary>
        private int _countPremium;
        /// <summary>
        /// Compared with the user's premiumRequestCount to decide when every item updates its
        /// position.
        /// </summary>
        private const int COUNT_HELP_PREMIUM = 3;
        private const int  COUNT_MESSAGES_PER_WINDOW = 3;
        private const int MESSAGE_COUNT_LIMIT = 100;

        void Start()
        {
            // Without login nothing is bound or listed; only the not-connected notice shows.
            if (_socialManager.isLoggedIn == false)
            {
                _fbNotConnected.gameObject.SetActive(true);
                return;
            }
            // Transient binding means each Resolve creates a new instance of the prefab.
            _container.Bind<MessageItemView>().FromComponentInNewPrefab(_messagesItemPrefab).AsTransient();
            initMessageList();
            updateMessages();
            
            // Measured once; for example, height 100 and spacing 10 give 110 per item.
            if (_messageItemHeight == 0)
            {
                RectTransform rc = (RectTransform)_messagesItemPrefab.transform;
                _messageItemHeight = rc.rect.height + _messagesScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
                _scrollContentStartPosition = _messagesScrollContent.transform.localPosition.y;
            }

            // The down button starts visible only when there are more than three messages.
            if (_messagesCount > COUNT_MESSAGES_PER_WINDOW)
            {
                _scrollUpButton.gameObject.SetActive(false);
                _scrollDownButton.gameObject.SetActive(true);
            }
            else
            {
                _scrollUpButton.gameObject.SetActive(false);
                _scrollDownButton.gameObject.SetActive(false);
            }
        }

        #region IWindowView

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IMessageWindowPresenter)presenter;
        }

        #endregion

        public void closePressed(int level)
        {           
            _presenter.closePressed(level);
        }

        /// <summary>
        /// Call order sets display order. Gifts use "i" for id, "t" for type and "k" for key;
        /// notify messages also read "o" for action, "t" for text and "d" for extra data.
        /// </summary>
        private void initMessageList()
        {
            createMessagesByObject(_user.gifts, deleteMessage, "i", "t", "k");
            createMessagesById(_user.unlocksAskers, deleteUnlocksAskers, MMessage.TYPE_3, "without_key_askers");
            createMessagesById(_user.unlocksHelpers, deleteUnlocksHelpers, MMessage.TYPE_4, "without_key_helpers");
            createMessagesById(_user.friendsWhoAreAskingForEnergy, deleteEnergyAskers, MMessage.TYPE_5, "without_key_helpers");
            createMessagesById(_user.friendsWhoHaveHelpedMe, deleteEnergyHelpers, MMessage.TYPE_6, "without_key_helpers");
            createMessagesByObject(_user.friendsWhoAreAskingForPremium, deletePremiumAsk, "u", "", "", "i", MMessage.TYPE_8);
            createMessagesByObject(_user.friendsWhoHaveHelpedMePremium, deletePremiumHelpers, "u", "", "", "i", MMessage.TYPE_9);
            createMessagesByObject(_user.notifyMessages, deleteNotifyMessage, "i", "", "", "", MMessage.TYPE_NOTIFY_MESSAGE, "o", "t", "d");
        }

        /// <summary>
        /// Each entry is cast to a string and used as the sender id; the loop stops once addMessage
        /// reports the limit.
        /// </summary>
        void createMessagesById(List<JsonData> data, Action<MessageItemView, bool> handler, string type, string key = "")
        {
            if (_messagesCount > MESSAGE_COUNT_LIMIT) return;
            for (int i = 0; i < data.Count; i++)
            {
                if (addMessage(new MMessage(_container, (string)data[i], type, handler, key)) == false)
                {
                    return;
                }
            } 
        }

        /// <summary>
        /// Reads each JSON object using the given field names. An empty typeName uses the fixed
        /// type, and an empty key or item gives an empty string. A missing action, text or data
        /// field gives 0, an empty string or null.
        /// </summary>
        void createMessagesByObject(List<JsonData> data, Action<MessageItemView, bool> handler, string id, string typeName, string key, string item = "", string type = "", string action = "", string text = "", string msgData = "")
        {
            if (_messagesCount > MESSAGE_COUNT_LIMIT) return;
            foreach (JsonData temp in data)
            {
                string itemID = temp[id].ToString();
                string itemType = string.Empty;
                if (string.IsNullOrEmpty(typeName))
                {
                    itemType = type;
                } else
                {
                    itemType = temp[typeName].ToString();
                }
                Action<MessageItemView, bool> actionHandler = handler;
                string keyMessage = string.IsNullOrEmpty(key) ? string.Empty : (string)temp[key];
                string itemAction = string.IsNullOrEmpty(item) ? string.Empty : (string)temp[item];
                int actionType = 0;
                if (JsonDataAdapter.hasOwnProperty(temp, action) == true)
                {
                    actionType =  (int)temp[action];
                } else
                {
                    actionType = 0;
                }

                string descrText = string.Empty;
                if (JsonDataAdapter.hasOwnProperty(temp, text) == true)
                {
                    descrText = (string)temp[text];
                } 
                else
                {
                    descrText = string.Empty;
                }
                JsonData dataMessage;
                if (JsonDataAdapter.hasOwnProperty(temp, msgData))
                {
                    dataMessage = temp[msgData];
                } 
                else
                {
                    dataMessage = null;
                }
              
                MMessage message = new MMessage(
                            _container,
                            itemID,
                            itemType,
                            actionHandler,
                            keyMessage,
                            itemAction,
                            actionType,
                            descrText,
                            dataMessage
                        );
                if (addMessage(message) == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The item that crosses the limit is still added. After 100 adds the count is 100 and true
        /// returns; the 101st add makes it 101 and returns false, so at most 101 items appear.
        /// </summary>
        private bool addMessage(MMessage model)
        {
            MessageItemView item = _container.Resolve<MessageItemView>();
            item.gameObject.transform.SetParent(_messagesScrollContent.transform);
            item.gameObject.transform.localScale = Vector3.one;
            item.setData(model);
            _messages.Add(item);
            _messagesCount = _messagesCount + 1;
            return _messagesCount <= MESSAGE_COUNT_LIMIT;
        }

        /// <summary>
        /// Entries that are plain strings are matched when their value equals message.id. Object
        /// entries are matched when idName equals message.id. If nothing matches, a new empty
        /// JsonData is returned and nothing is removed from data.
        /// </summary>
        JsonData removeMessage(List<JsonData> data, MessageItemView message, bool updateList = true, string idName = "")
        {
            JsonData tParam = new JsonData();
            foreach (JsonData temp in data)
            {
                if (temp.IsString)
                {
                    if ((string)temp == message.id)
                    {
                        tParam = temp;
                        break;
                    }
                    continue;
                }
                if (JsonDataAdapter.hasOwnProperty(temp, idName))
                {
                    string id = temp[idName].ToString();
                    if (id == message.id)
                    {
                        tParam = temp;
                        break;
                    }
                }
            }
            if (data.Contains(tParam)) data.Remove(tParam);
            // The view is removed and destroyed whether or not a data entry matched.
            _messages.Remove(message);
            Destroy(message.gameObject);
            // Called for every removal, before the counter refresh that updateList controls.
            _user.updateMessages();
            if (updateList)
            {
                _messagesCount = _messages.Count;
                updateMessages();
            }
            return tParam;
        }

        void deleteNotifyMessage(MessageItemView message, bool updateList = true)
        {
            // Runs the notify message's action first; removal with "i" as the id field always
            // follows.
            switch (message.model.actionType)
            {
                case MMessage.ACTION_OPEN_QUIZ:
                    closePressed(0);
                    InteractWithQuiz.instance.openQuizInterface();
                    break;
                case MMessage.ACTION_OPEN_BANK:
                    OnlineChecker.checkOnline(() =>
                    {
                        BankModel.show(true, _uiManager, -1, _serverFacade);
                    });
                    break;
                case MMessage.ACTION_OPEN_OFFER:
                    JsonData aOffer = null;
                    // Uses the first user action that has an "f" field; if none has one, null is
                    // passed to the offer window.
                    foreach (var key in _user.actions.Keys)
                    {
                        if (JsonDataAdapter.hasOwnProperty(_user.actions[key], "f"))
                        {
                            aOffer = _user.actions[key];
                            break;
                        }
                    }
                    
                    if (_socialManager.isLoggedIn == true)
                    {
                        _uiManager.showWindow<TOfferWin>().setData(
                            aOffer,
                            _offerLoader.offerAssets
                        );

                    }
                    break;
                case MMessage.ACTION_OPEN_ENERGY_SHOP:
                    _uiManager.showWindow<TBuyEnergy>();
                    break;
                case MMessage.ACTION_TOURNAMENT_START:
                    closePressed(0);

                    if (_socialManager.isLoggedIn == true)
                    {
                        _uiManager.showWindow<TTournamentInfo>();
                    }
                    break;
                case MMessage.ACTION_TOURNAMENT_END:
                    closePressed(0);
                    // A reward of 0 or more means the message data carried one.
                    if (message.model.reward >= 0)
                    {                       
                        _uiManager.showWindow<TTournamentReward>().setData(message.model.reward);
                    }
                    break;
                default:
                    break;
            }
            removeMessage(_user.notifyMessages, message, updateList, "i");
        }
        void deleteUnlocksAskers(MessageItemView message, bool updateList = true)
        {
            removeMessage(_user.unlocksAskers, message, updateList);
        }

        void deleteEnergyAskers(MessageItemView message, bool updateList = true)
        {
            removeMessage(_user.friendsWhoAreAskingForEnergy, message, updateList);
        }
        /// <summary>
        /// Moves the removed entry into friendsWhomISentEnergyRequest; when nothing matched, the
        /// new empty JsonData from removeMessage is added there.
        /// </summary>
        void deleteEnergyHelpers(MessageItemView message, bool updateList = true)
        {
            JsonData data = removeMessage(_user.friendsWhoHaveHelpedMe, message, updateList);
            _user.friendsWhomISentEnergyRequest.Add(data);
        }

        void deletePremiumHelpers(MessageItemView message, bool updateList = true)
        {
            removeMessage(_user.friendsWhoHaveHelpedMePremium, message, updateList, "u");
        }
        void deletePremiumAsk(MessageItemView message, bool updateList = true)
        {
            removeMessage(_user.friendsWhoAreAskingForPremium, message, updateList, "u");
            // Example: with premiumRequestCount 1 the threshold is 2, so the second handled ask
            // makes every item update its position.
            _countPremium++;
            if (COUNT_HELP_PREMIUM - _user.premiumRequestCount <= _countPremium)
            {
                foreach (MessageItemView temp in _messages)
                {
                    temp.updatePosition();
                }
            }
        }

        void deleteUnlocksHelpers(MessageItemView message, bool updateList = true)
        {   
            // Failures while refreshing unlock data are only logged, and the method goes on.
            try
            {
                var maxUnlockedLevel = app.Game.instance.user.maxOpenLevelId;
                var unlockId = _unlocksAll.activedUnlock.id;
                _unlocksAll.checkDataOpensUnlock(maxUnlockedLevel, unlockId);
            }
            catch
            {
                _log.logWarning("MessageWindow.deleteUnlocksHelpers first try catch");
            }
            for (int i = 0; i < _user.unlocks.Length; i++)
            {
                JsonData temp = _user.unlocks[i];
                System.Collections.ICollection col = ((System.Collections.IDictionary)temp).Keys;
                // In every unlock, each id's key list gets its first "0" slot set to the sender
                // id. The break leaves only the inner loop, so each list gets at most one slot
                // filled.
                foreach (string id in col)
                {
                    JsonData keys = temp[id];
                    JsonData[] keysArray = JsonDataAdapter.toArray(keys);
                    for (int j = 0; j < keysArray.Length; j++)
                    {
                        JsonData key = keysArray[j];
                        if (key.ToString() == "0")
                        {
                            _user.unlocks[i][id][j] = message.id;
                            app.Game.instance.user.updateLocalData(message.id);
                            _unlocksAll.updateAvatar(i);
                            break;
                        }
                    }
                }
            }
           
            bool isBtnBlocked = false;
            // Any failure leaves isBtnBlocked false, so the message is kept.
            try
            {
                isBtnBlocked = _unlocksAll.checkBtnBlocked(app.Game.instance.user.unlocks[_unlocksAll.activedUnlock.id]);
                openWay(isBtnBlocked, app.Game.instance.user.maxOpenLevelId);
            } catch
            {
                _log.logWarning("MessageWindow.deleteUnlocksHelpers second try catch");
            }
            // When the button is not blocked, the entry stays in unlocksHelpers; openWay has
            // already closed the window.
            if (isBtnBlocked == true)
            {
                removeMessage(app.Game.instance.user.unlocksHelpers, message, updateList);
            }
        }

        /// <summary>
        /// Does nothing when blocked. Otherwise it closes with the level id and, unless opened from
        /// a stack, opens the unlock and sends a "Location_unlock" event.
        /// </summary>
        private void openWay(bool value, int idLevel)
        {
            if (value == true)
            {
                return;
            }
            closePressed(idLevel);

            if (_presenter.model.isFromStack)
            {
                return;
            }
            _user.openUnlock();

            DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
            eventParams.AddParam("Location_id", idLevel);

            DevToDevController.instance.customEvent("Location_unlock", eventParams);
        }

        /// <summary>
        /// Credits the gift's count to the user and the local server for the three handled type
        /// strings; other types credit nothing. It then removes the gift by key, saves the gift
        /// list and removes the item view.
        /// </summary>
        private void deleteMessage(MessageItemView message, bool updateList = true)
        {
            JsonData tParam = new JsonData();

            int count = XmlDataAdapter.attrAsInt(message.xml, "count");
            switch (XmlDataAdapter.attrAsString(message.xml, "type"))
            {
                case "gold":
                    _user.gold += count;
                    Server.LocalServer.instance.user.addGold(count);
                    break;
                case "30999":
                    _user.energy += count;
                    Server.LocalServer.instance.user.addEnergy(count);
                    break;
                case "money":
                    _user.money += count;
                    Server.LocalServer.instance.user.addMoney(count);
                    break;
            }
            List<JsonData> temps = _user.gifts;
            foreach (JsonData temp in temps)
            {
                if ((string)(temp["k"]) == message.key)
                {
                    tParam = temp;
                    break;
                }
            }
            // If no gift key matched, tParam is the new JsonData and Remove changes nothing.
            _user.gifts.Remove(tParam);
            updateServerData();

            _messages.Remove(message);
            Destroy(message.gameObject);
            _user.updateMessages();
            if (updateList)
            {
                _messagesCount = _messages.Count;
                updateMessages();
            }
        }

        /// <summary>
        /// Builds a JSON array from the current gifts, serializes it, parses it back and sends the
        /// parsed value under "g" as an async local-data update.
        /// </summary>
        private void updateServerData()
        {
            Dictionary<string, object> attributeLocalDataInProfile = new Dictionary<string, object>();

            JsonData array = new JsonData();
            array.SetJsonType(JsonType.Array);
            for (int i = 0; i < _user.gifts.Count; i++)
            {
                array.Add(_user.gifts[i]);
            }
            string jsonGifts = externalLib.Json.ToJson(array);

            JsonData tempArr = externalLib.Json.ToObject(jsonGifts);
            attributeLocalDataInProfile.Add("g", tempArr);

            Debug.Log("GIFTS_UPDATE: " + externalLib.Json.ToJson(attributeLocalDataInProfile));
            LocalDataManager.asyncDataUpdate(string.Empty, "g", attributeLocalDataInProfile);
        }

        private void updateMessages()
        {
            // The empty label shows only when the counter is zero or below.
            _emptyDescription.gameObject.SetActive(_messagesCount <= 0);
        }

        public void OnDestroy()
        {
            // Undoes the binding made in Start so it does not outlive this window.
            _container.Unbind<MessageItemView>();
        }

        public void scrollUpPressed()
        {
            // Both buttons stay hidden while the tween runs; pressButtonsShow restores them when
            // it ends.
            _scrollUpButton.gameObject.SetActive(false);
            _scrollDownButton.gameObject.SetActive(false);
            // Moves three item heights toward the start and clamps there; for example, y=500,
            // start 0 and height 110 give 170.
            float newPos = _messagesScrollContent.transform.localPosition.y - _messageItemHeight * 3;
            if (newPos < _scrollContentStartPosition)
            {
                newPos = _scrollContentStartPosition;
            }
            TweenScroll(_messagesScrollContent, newPos);

        }

        public void scrollDownPressed()
        {
            _scrollUpButton.gameObject.SetActive(false);
            _scrollDownButton.gameObject.SetActive(false);
            float newPos = _messagesScrollContent.transform.localPosition.y + (_messageItemHeight * 3);
            // Past the content height minus one item, the target becomes the content height minus
            // the start y; for example, size 1000, height 110 and y=700 give 1030, which is over
            // 890, so the target becomes 1000.
            if (newPos > _messagesScrollContent.transform.GetComponent<RectTransform>().sizeDelta.y - _messageItemHeight)
            {
                newPos = _messagesScrollContent.transform.GetComponent<RectTransform>().sizeDelta.y - _scrollContentStartPosition;
            }
            TweenScroll(_messagesScrollContent, newPos);
        }

        public void allPressed()
        {
            _presenter.closePressed(0);
        }

        void pressButtonsShow()
        {
            // Up shows when the content is above its start; down shows while y plus one item
            // height, as an absolute value, is below the content height minus one item.
            float nowY = Mathf.Abs(_messagesScrollContent.transform.localPosition.y + _messageItemHeight);
            _scrollUpButton.gameObject.SetActive(_messagesScrollContent.transform.localPosition.y > _scrollContentStartPosition);
            _scrollDownButton.gameObject.SetActive(nowY < _messagesScrollContent.transform.GetComponent<RectTransform>().sizeDelta.y - _messageItemHeight);
        }

        void TweenScroll(GameObject scrollContent, float newY)
        {
            Vector2 from = scrollContent.transform.localPosition;
           
            Vector2 to = new Vector2(from.x, newY);
            // A half-second quadratic ease-out under the "MoveScroll" key sets the position each
            // step and re-checks the buttons on completion.
            scrollContent.gameObject.Tween("MoveScroll", from, to, 0.5f, TweenScaleFunctions.QuadraticEaseOut,
                t =>
                {
                    scrollContent.transform.localPosition = t.CurrentValue;
                }, t =>
                {
                    pressButtonsShow();
                });
        }
    }
}
