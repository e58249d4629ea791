namespace Engine.Localization
{
	/// <summary>
	/// The language source the game binds: TLanguageSourceImpl as it is.
	/// </summary>
	public class LanguageSource : TLanguageSourceImpl
	{
	}
}
