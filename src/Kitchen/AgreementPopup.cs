/*
 * Agreement popup that opens the privacy policy or the terms in the active language, or closes
 * itself. The view calls the presenter, the presenter calls the model, and the model either opens
 * a localized link or asks the UI manager to close. AgreementPopupWindow.show gates the popup on a
 * PlayerPrefs flag. The popup keeps appearing until it has been closed once, and the agree request
 * is sent either on that close or at once when the flag already exists.
 */
using System;
using Engine;
using Engine.Localization;
using Server;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    public partial interface IAgreementPopupModel : IWindowModel
    {
        string error { get; }

        void showPrivacy();
        void showTerms();
    }

    public interface IAgreementPopupPresenter : IWindowPresenter
    {
        void closePressed();
        void privacyPressed();
        void termsPressed();
    }

    public class AgreementPopupModel : IAgreementPopupModel
    {
        private readonly IUIManager _uiManager;
        private readonly ILanguageSource _languageSource;

        public AgreementPopupModel(IUIManager uiManager, ILanguageSource languageSource) 
        {
            _uiManager = uiManager;
            _languageSource = languageSource;
        }

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
           
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void showPrivacy()
        {
            // The active language is read at click time, so a language change while the popup is
            // open is respected.
            UrlHelper.openLocalizedUrl(AppConstants.PRIVACY_POLICY_LINK, _languageSource.activeLanguage);
        }

        public void showTerms()
        {
            UrlHelper.openLocalizedUrl(AppConstants.TERMS_LINK, _languageSource.activeLanguage);
        }

        /// <summary>
        /// Always passes an empty string as the old value, whatever the previous error was, and the
        /// new text as the new value.
        /// </summary>
        public void setData(string error)
        {
            this.error = error;
            WindowModelHelper.safeCall(OnChanged, "error", string.Empty, error);
        }

        public void destroy()
        {
        }
    }

    public class AgreementPopupPresenter : IAgreementPopupPresenter
    {
        private IAgreementPopupModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IAgreementPopupModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void privacyPressed()
        {
            _model.showPrivacy();
        }

        public void termsPressed()
        {
            _model.showTerms();
        }

        public void destroy()
        {
        }
    }

    public class AgreementPopupWindow : Window
    {
        private const string AGREEMENT_ACCEPTED_KEY = "AGREEMENT_ACCEPTED_KEY";

        public AgreementPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }

        public static void show(IUIManager uiManager)
        {
            if (!PlayerPrefsModifyHelper.HasKey(AGREEMENT_ACCEPTED_KEY)) {
                // The close callback ignores the result, so any close, including the close button,
                // stores the flag and sends the request.
                uiManager.showWindow(typeof(AgreementPopupWindow), 4, (wnd, result) => {
                    PlayerPrefsModifyHelper.SetInt(AGREEMENT_ACCEPTED_KEY, 1);
                    analytics.AppsFlyerController.sendAgreeRequest();
                });
                return;
            }
            // When the flag already exists the popup is skipped and the request goes out straight
            // away, so a call to show sends it either now or when the popup closes.
            analytics.AppsFlyerController.sendAgreeRequest();
        }
    }
}
