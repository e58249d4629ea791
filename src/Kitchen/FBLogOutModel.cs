/*
 * Model for a logout notice that holds no data of its own; close is its only action and asks the
 * UI manager to close this window.
 */
using Engine;

namespace Kitchen
{
    public class FBLogOutModel : IFBLogOutModel
    {
        private readonly IUIManager _uiManager;

        public FBLogOutModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public System.Action<string, object, object> OnChanged { get; set; }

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
