/// <summary>
/// Store the changed value as
/// </summary>
namespace Engine.Bindings
{
	/// <summary>
	/// Format used to store a changed value.
	/// </summary>
	public enum SaveValueType
	{
		asInt,
		asString
	}
}
