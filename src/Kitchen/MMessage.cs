/*
 * Holds the data for one entry in the message list. The constructor resolves FlashVars from the
 * container, looks up the sender among the user's app friends and finds the gift XML node whose id
 * matches the numeric type. It then picks the displayed sender name from the message type, and the
 * body text and button label from the action type. For tournament-end messages it reads a reward
 * and a place from the optional message JSON.
 */
using Zenject;
using Models;
using Server;
using LitJson;
using System;
using System.Xml;
using UnityEngine;
using utils;
using app;

namespace Kitchen
{
    public class MMessage : MonoBehaviour
    {
        /// <summary>
        /// Type codes are strings that the constructor also parses with Convert.ToInt32, so each
        /// must be numeric or the constructor throws.
        /// </summary>
        public const string TYPE_0 = "0";
        public const string TYPE_1 = "1";
        public const string TYPE_2 = "2";
        public const string TYPE_3 = "3";
        public const string TYPE_4 = "4";
        public const string TYPE_5 = "5";
        public const string TYPE_6 = "6";
        public const string TYPE_7 = "7";
        public const string TYPE_8 = "8";
        public const string TYPE_9 = "9";
        public const string TYPE_NOTIFY_MESSAGE = "10";

        //Notify message action type
        public const int ACTION_NONE = 0;
        /// <summary>
        /// Action codes that the message window switches on when a notify message's button is
        /// pressed.
        /// </summary>
        public const int ACTION_OPEN_QUIZ = 1;
        public const int ACTION_OPEN_BANK = 2;
        public const int ACTION_OPEN_OFFER = 3;
        public const int ACTION_OPEN_ENERGY_SHOP = 4;
        public const int ACTION_TOURNAMENT_START = 5;
        public const int ACTION_TOURNAMENT_END = 6;


        public string id;
        public string type;
        public string userName;
        public string userIcon;
        public string userGender;
        public string key;
        /// <summary>
        /// -1 means no reward; the window shows a tournament reward only when this is 0 or more.
        /// </summary>
        public int reward = -1;
        public XmlNode xml;
        /// <summary>
        /// Called by the item view with the view and a flag that says whether the list counter and
        /// empty label should be refreshed.
        /// </summary>
        public Action<MessageItemView, bool> giveHandler;
        public string item;
        public int actionType;
        public string text;
        public string buttonText;

        public MMessage(Zenject.DiContainer container, string id, string type, Action<MessageItemView, bool> handler, string key = "", string itemID = "", int actionType = ACTION_NONE, string text = "", JsonData msgData = null)
        {
            FlashVars vars = container.Resolve<FlashVars>();
            this.id = id;
            this.type = type;
            this.key = key;
            this.item = itemID;
            this.giveHandler = handler;
            BaseUser user = app.Game.instance.user.getAppFriend(id);

            this.userIcon = (user == null) ? null : user.bigImageUrl;
            // Matches the gifts child whose numeric id equals the type; for example, type "3"
            // matches the node with id 3.
            this.xml = app.Game.instance.gameXML["gifts"].findChild(delegate(XmlNode x)
            {
                return x.attrAsInt("id") == Convert.ToInt32(type);
            });
            this.userGender = (user == null) ? null : user.gender;
            switch (type)
            {
                case TYPE_8:
					userName = app.Game.instance.getText("ASK_FOR_PREMIUM_MSG_REQUEST");
                    break;
                case TYPE_9:
					userName = app.Game.instance.getText("ASK_FOR_PREMIUM_MSG_RESPOND");
                    break;

                // Notify messages use a fixed localized name and build their icon URL from the
                // "stat_url" flash var plus a localized path.
                case TYPE_NOTIFY_MESSAGE:
                    userName = app.Game.instance.getText("ASK_FOR_PREMIUM_MSG_RESPOND");
                    userIcon = vars.getVar("stat_url") + app.Game.instance.getText("NOTIFY_MESSAGE_IMG_URL");
                    break;

                default:
                    // Senders not found among app friends are shown under the localized "BOSS"
                    // name.
                    userName = (user == null) ? app.Game.instance.getText("BOSS") : user.firstname + " " + user.lastname;
                    break;
            }
            switch(actionType)
            {
                case ACTION_TOURNAMENT_END: 
                    string place = string.Empty;
                    // Reward and place come from msgData["t"], fields "i" and "p"; either may be
                    // absent.
                    if(msgData != null && JsonDataAdapter.hasOwnProperty(msgData, "t"))
                    {
                        if(JsonDataAdapter.hasOwnProperty(msgData["t"], "i"))
                        {
                            reward = (int) msgData["t"]["i"];
                        }
                        if(JsonDataAdapter.hasOwnProperty(msgData["t"], "p"))
                        {
                            place = msgData["t"]["p"].ToString();
                        }
                    }
                    // The "PLACE" token is replaced with the place, or with an empty string when
                    // msgData has none.
                    this.text = app.Game.instance.getText("TOURNAMENT_MSG_2").Replace("PLACE", place);
                    buttonText = app.Game.instance.getText("GET");
                    break;
                case ACTION_TOURNAMENT_START: 
                    this.text = app.Game.instance.getText("TOURNAMENT_MSG_1");
                    buttonText = app.Game.instance.getText("BUTTON_ENTRANCE");
                    break;
                default:
                    // Any other action keeps the caller's text and uses the "GO_TO" button label.
                    this.text = text;
                    buttonText = app.Game.instance.getText("GO_TO");
                    break;
            }
            this.actionType = actionType;
        }
    }
}
