namespace Engine
{
	/// <summary>
	/// The layer a modal window is shown on; DEFAULT is the free layer above the busy ones.
	/// </summary>
	public enum UIPriority
	{
		DEFAULT = UIManager.FREE_LAYER
	}
}
