/*
 * Model for the settings window: it switches social login, opens the language picker, opens
 * community, store, privacy and terms pages, and runs the support flow. Support first uploads
 * resource logs in a coroutine on the injected host. Once that upload reports done, it composes a
 * support email with server and client timestamps, user id and active language. Banner entries
 * come from BannersXmlWrapper and may be null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using JetBrains.Annotations;
using Engine;
using Engine.Localization;
using Engine.Time;
using LogSupport;
using Models;
using Server;
using Social;
using UnityEngine;
using utils;
using Xmls;
using Zenject;
using app;
using Debug = UnityEngine.Debug;

namespace Kitchen
{
    public class SettingsWindowModel : ISettingsWindowModel
    {
        /// <summary>
        /// Zenject fills the [Inject] fields after the constructor runs, so they cannot be used
        /// inside the constructor.
        /// </summary>
        [Inject] private readonly FlashVars _flashVars;
        [Inject] private readonly ITime _time;
        [Inject] private readonly ILanguageSource _languageSource;
        [Inject] private readonly LogManager _logManager;
        [Inject] private readonly IResourcesAccruingController _accruingController;
        [Inject] private readonly ICoroutineHost _coroutineHost;

        private readonly IUIManager _uiManager;

        private readonly ISocialManager _socialManager;
        private readonly BannersXmlWrapper _bannersXML;

        public SettingsWindowModel(IUIManager uiManager, ISocialManager socialManager, BannersXmlWrapper bannersXML, ILanguageSource languageSource)
        {
            _uiManager = uiManager;
            _socialManager = socialManager;
            _bannersXML = bannersXML;
            _languageSource = languageSource;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public bool isLoggedIn()
        {
            return _socialManager.isLoggedIn;    
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// Logs in when logged out and logs out otherwise, then closes the window at once; after a
        /// login, the callback closes it again.
        /// </summary>
        public void connect()
        {
            if (!_socialManager.isLoggedIn)
            {
                _socialManager.login(isLoggedIn);
            }
            else
            {
                _socialManager.logout();
            }

            _uiManager.closeWindow(this);
        }

        /// <summary>
        /// Login callback that closes the window whatever success is.
        /// </summary>
        private void isLoggedIn(bool success)
        {
            _uiManager.closeWindow(this);
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        /// <summary>
        /// LangsWindow opens on top; when it closes with a non-null result, this window closes as
        /// well and passes that result on.
        /// </summary>
        public void chooseLang()
        {
            _uiManager.showWindow(typeof(LangsWindow), -1,
                (sender, done) =>
                {
                    if (done != null)
                    {
                        _uiManager.closeWindow(this, done);
                    }
                });
        }

        public void goCommunity()
        {
            Application.OpenURL(_flashVars.getVar(FlashVars.GROUP_LINK).ToString());
        }

        public void goSupport()
        {
            _coroutineHost.StartCoroutine(startSendResourcesLog());
        }
        
        /// <summary>
        /// Polls the log upload once per frame until it is done, then sends the email.
        /// </summary>
        private IEnumerator startSendResourcesLog()
        {
            Debug.Log("Start Send Resources Logs ");
            AsyncProcess ap = _logManager.sendLogs(LogSupport.SendLogController.SendLogType.RESOURSES);
            while (!ap.isDone)
            {
                Debug.Log("\t sending resources logs ...");
                yield return null;
            }

            sendEmail();
            yield return null;
        }

        private void sendEmail()
        {
            UnityEngine.Debug.Log("Start Send Email ");
            // Server polling is restarted only when requests are allowed.
            if (_accruingController.allowSendRequest)
            {
                _accruingController.startPollingServer();
            }
            
            // The server timestamp comes from the flash vars when online and from LocalServer's
            // unix time when offline; the client timestamp comes from ITime.
            string serverTimestamp = Game.instance.isOnline ? _flashVars.getVar(FlashVars.CURRENT_TIMESTAMP).ToString() : LocalServer.instance.unixTime.ToString();
            string clientTimestamp = _time.unixTimeStamp().ToString(); 
            string supportMail = AppConstants.SUPPORT_EMAIL;
            string locale = _languageSource.activeLanguage;
            MailClient.send(serverTimestamp, clientTimestamp, supportMail, _flashVars.getVar(FlashVars.USER_ID).ToString(), locale);
        }

        /// <summary>
        /// The support button follows the same allowSendRequest flag that gates server polling.
        /// </summary>
        public bool isSupportButtonEnable()
        {
            return _accruingController.allowSendRequest;
        }

        public string userId()
        {
            return _flashVars.getVar(FlashVars.USER_ID).ToString();
        }

        [CanBeNull]
        public List<XmlNode> banners()
        {
            return _bannersXML.getBanners();
        }

        /// <summary>
        /// Opens the store page for bundleId only when the app is not detected as installed; if it
        /// is installed, nothing happens here.
        /// </summary>
        public void redirectByUrl(string bundleId, string ios_scheme_id)
        {
            if (!RedirectUtils.IsAppInstalled(bundleId, ios_scheme_id))
            {
                Application.OpenURL(AppConstants.STORE_PREFFIX + bundleId);
            }
        }

        public void showPrivacy()
        {
            // The active language is formatted into the privacy link pattern; showTerms works the
            // same way with the terms pattern.
            Application.OpenURL(string.Format(AppConstants.PRIVACY_POLICY_LINK_2, _languageSource.activeLanguage));
        }

        public void showTerms()
        {
            Application.OpenURL(string.Format(AppConstants.TERMS_LINK_2, _languageSource.activeLanguage));
        }
    }
}
