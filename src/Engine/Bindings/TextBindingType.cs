/// <summary>
/// Found the target field in localization dictionary to set locale text to
/// </summary>
namespace Engine.Bindings
{
	/// <summary>
	/// Controls how locale text and a bound value combine into the displayed text.
	/// </summary>
	public enum TextBindingType
	{
		simpleText,
		formattedText,
		formattedKey,
		valueAsString,
		localeTextPlusValue,
		localeTextReplaceValue
	}
}
