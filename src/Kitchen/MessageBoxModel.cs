/*
 * Runs a simple message box with a title, body text and close-button label. Each property setter
 * fires OnChanged with the field name, old value and new value, but only when the value really
 * changes. setData fills only non-empty arguments. close turns the button pressed into "cancel" or
 * "ok" and hands it to the UI manager.
 */
using Engine;
using Engine.Localization;
using System;

namespace Kitchen
{
    public class MessageBoxModel : IMessageBoxModel
    {
        /// <summary>
        /// Field names passed as the first OnChanged argument so the view can tell which property
        /// changed.
        /// </summary>
        public const string field_title = "title";
        public const string field_text = "text";
        public const string field_closeButtonText = "closeButtonText";

        private readonly IUIManager _uiManager;
        private readonly ILocalization _localization;

        private string _title;
        private string _text;
        private string _closeButtonText;

        public MessageBoxModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
            _localization = localization;

            // The close label starts as the localized "CLOSE_TEXT" until setData or the setter
            // replaces it.
            _closeButtonText = _localization["CLOSE_TEXT"];
        }

        #region IWindowModel

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        #endregion IWindowModel

        public void close(bool isCanceled)
        {
            var buttonResult = isCanceled ? "cancel" : "ok";

            // With disableClose set, the result goes through sendWindowResult instead of
            // closeWindow.
            if (disableClose == true)
            {
                _uiManager.sendWindowResult(this, buttonResult);
            }
            else
            {
                _uiManager.closeWindow(this, buttonResult);
            }
           
        }
        

        public bool disableClose { get; set; }

        /// <summary>
        /// Null or empty arguments leave the current value; for example, setData("Hi", "", null)
        /// changes only the title.
        /// </summary>
        public void setData(string title, string text, string closeButtonText)
        {
            if (string.IsNullOrEmpty(title) == false) this.title = title;

            if (string.IsNullOrEmpty(text) == false) this.text = text;

            if (string.IsNullOrEmpty(closeButtonText) == false) this.closeButtonText = closeButtonText;
        }

        public void destroy()
        {
        }

        public string title
        {
            get { return _title; }
            set
            {
                // Assigning the same string raises no change event.
                if (_title != value)
                {
                    var oldTitle = _title;
                    _title = value;
                    WindowModelHelper.safeCall(OnChanged, field_title, oldTitle, _title);
                }
            }
        }

        public string text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    var oldText = _text;
                    _text = value;
                    WindowModelHelper.safeCall(OnChanged, field_text, oldText, _text);
                }
            }
        }

        public string closeButtonText
        {
            get { return _closeButtonText; }
            set
            {
                if (_closeButtonText != value)
                {
                    var oldValue = _closeButtonText;
                    _closeButtonText = value;
                    WindowModelHelper.safeCall(OnChanged, field_closeButtonText, oldValue, _closeButtonText);
                }
            }
        }
    }
}
