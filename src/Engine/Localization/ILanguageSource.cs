/*
 * Observable holder of the active language, which can be read and set as a string.
 */
namespace Engine.Localization
{
	public interface ILanguageSource : IObservable
	{
		string activeLanguage { get; set; }
	}
}
