/*
 * Model for the invite friends popup. receive starts a friend invite through the social manager,
 * posts the "typeFbPost5" analytics event and closes with a RECEIVE result; close closes with
 * CANCEL. Result tells the closing window handler which way the popup was closed.
 */
using System;
using analytics;
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class InviteFriendsPopupModel : IInviteFriendsPopupModel
    {   
        private readonly IUIManager _uiManager;
        
        [Zenject.Inject] private readonly Social.ISocialManager _socManager;
        [Zenject.Inject] private ILog _log;

        public InviteFriendsPopupModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void receive()
        {   
            // The invite callback does nothing, and the window closes without waiting for it.
            _socManager.inviteFriend(b => { });
            DevToDevController.postEvent("typeFbPost5");

            _uiManager.closeWindow(this, new Result(Result.RECEIVE));
        }

        public void close()
        {
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
        }
        
        public void destroy()
        {
        }

        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string RECEIVE = "RESULT_RECEIVE";

            public readonly string type;

            public Result(string type)
            {
                this.type = type;
            }
        }
    }
}
