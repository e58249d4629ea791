/// <summary>
/// Where to look for the PropertyChange notification with targeted field. If none - use the value above
/// </summary>
namespace Engine.Bindings
{
	public enum ValueSourceType
	{
		/// <summary>
		/// none means no notification source is used, only the fixed value.
		/// </summary>
		none,
		model,
		view,
		presenter,
		sourceProvider
	}
}
