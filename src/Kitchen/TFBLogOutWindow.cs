using Engine;

namespace Kitchen
{
    /// <summary>
    /// Window context for the logout notice.
    /// </summary>
    public class TFBLogOutWindow : Window
    {
        /// <summary>
        /// Creates new window context
        /// </summary>
        public TFBLogOutWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
