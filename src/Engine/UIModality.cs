namespace Engine
{
	/// <summary>
	/// How a window shown through IUIManager.showWindow relates to the windows behind it.
	/// </summary>
	public enum UIModality
	{
		/// <summary>
		/// Not modal: the window goes on the base layer 0, which has no blocking mask.
		/// </summary>
		NONE,

		/// <summary>
		/// Modal: the window goes on an upper layer whose mask blocks the windows behind it.
		/// </summary>
		BACK_BLOCK
	}
}
