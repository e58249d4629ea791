/*
 * Model for the save-progress window. setData computes the reward panel data and publishes it
 * through OnChanged under "fbReward". connect starts a social login whose success hides the login
 * button on the main menu.
 */
using Server;
using System;
using System.Xml;
using Engine;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class SaveProgressModel : ISaveProgressModel
    {
        [Inject] private readonly ISocialManager _socialManager;
        
        [Inject] private readonly app.ILibrary _library;
        
        private readonly IUIManager _uiManager;

        public SaveProgressModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        { 
        }

        public void destroy()
        {
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
        }

        public void connect()
        {
            _socialManager.login(fbLoginCallback);
        }

        /// <summary>
        /// A failed login does nothing; on success the main menu window is looked up and its view
        /// is cast to IMainMenuView.
        /// </summary>
        private void fbLoginCallback(bool loginResult)
        {
            if (!loginResult)
                return;


            Window win = _uiManager.findWindow(typeof(MainMenuWindow));

            IMainMenuView view = (IMainMenuView)win.view;
            view.hideFbLogInButton();
        }


        /// <summary>
        /// The presenter's handler must already be attached to OnChanged or the panel data reaches
        /// nobody; the old value passed is always null.
        /// </summary>
        public void setData(XmlNode rewardNode)
        {

            SavePanelData data = RewardCalculation.CalculateReward(rewardNode, _library);
            WindowModelHelper.safeCall(OnChanged, "fbReward", null, data);
        }
    }
}
