/*
 * Model for the message list window. It records whether the window was opened from a stack and
 * closes the window with a level id as the result.
 */
using Engine;
using Engine.Localization;
using System;
using Zenject;

namespace Kitchen
{
    public class MessageWindowModel : IMessageWindowModel
    {
        private readonly IUIManager _uiManager;

        public MessageWindowModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Read by the view's openWay; when true, closing for an unlock skips opening it.
        /// </summary>
        public bool isFromStack
        {
            get;
            private set;
        }

        #region IMessageWindowModel

        public int idLevel { get; set; }

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void close(int level)
        {
            // The level id is the window result; the view passes 0 for a plain close and a level
            // id when an unlock opens.
            _uiManager.closeWindow(this, level);
        }

        public void setData(bool isFromStack)
        {
            this.isFromStack = isFromStack; 
        }

        #endregion IMessageWindowModel
    }
}
