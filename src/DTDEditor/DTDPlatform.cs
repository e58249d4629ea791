using System;

namespace DTDEditor
{
    /// <summary>
    /// Target platforms offered by the analytics editor, serializable for editor settings. Members
    /// have implicit values counting from zero, so inserting one in the middle shifts every later
    /// stored value.
    /// </summary>
    [Serializable]
    public enum DTDPlatform
    {
        /// <summary>
        /// Android platform support
        /// </summary>
        Android,

        /// <summary>
        /// iOS platforms support
        /// </summary>
        iOS,

        /// <summary>
        /// macOS platforms support
        /// </summary>
        MacOS,

        /// <summary>
        /// Windows platforms support
        /// </summary>
        Windows,

        /// <summary>
        /// WebGL platform support
        /// </summary>
        WebGL,

        /// <summary>
        /// Windows Store platform support
        /// </summary>
        WinStore
    }
}
