using System;

namespace DTDEditor
{
    /// <summary>
    /// Pages of the analytics editor window, serializable so the editor can keep the selected page.
    /// </summary>
    [Serializable]
    public enum DTDEditorWindow
    {
        /// <summary>
        /// Select window
        /// </summary>
        Choise,
        /// <summary>
        /// Analytics settings window
        /// </summary>
        Analytics,
        /// <summary>
        /// Notifications settings window
        /// </summary>
        Notifications,
    }
}
