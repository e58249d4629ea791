/*
 * Window for the login-result popup; the constructor only hands model, view and presenter to the
 * base Window.
 */
using Engine;

namespace Kitchen
{
    public class TFBConnectDiscconectWindow : Window
    {
        /// <summary>
        /// Creates new window context
        /// </summary>
        public TFBConnectDiscconectWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
