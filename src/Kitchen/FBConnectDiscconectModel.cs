/*
 * Holds the outcome of a social-network login for a result popup. setData raises OnChanged with
 * the key "loginSuccess" and the bool as the third argument, and close asks the UI manager to
 * close this window.
 */
using Engine;

namespace Kitchen
{
    public class FBConnectDiscconectModel : IFBConnectDiscconectModel
    {
        private readonly IUIManager _uiManager;

        public FBConnectDiscconectModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public System.Action<string, object, object> OnChanged { get; set; }

        public void setData(bool loginSucces)
        {
            WindowModelHelper.safeCall(OnChanged, "loginSuccess", null, loginSucces);
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void init()
        {
        }

        public void destroy()
        {
        }
    }
}
