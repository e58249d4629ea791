/*
 * Model for the gift window whose close removes the window through the UI manager and, when asked,
 * then opens FbInviteFriendsWindow.
 */
using System;
using Engine;

namespace Kitchen
{
    public class GiftWindowModel : IGiftWindowModel
    {
        private readonly IUIManager _uiManager;

        public GiftWindowModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void destroy()
        {}

        public void close(bool openInvite)
        {
            _uiManager.closeWindow(this, null);
            
            // The invite window is requested only after this window's close call.
            if(openInvite)
                _uiManager.showWindow(typeof(FbInviteFriendsWindow), -1, null);     
        }
    }
}
