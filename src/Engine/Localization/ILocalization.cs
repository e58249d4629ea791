namespace Engine.Localization
{
	public interface ILocalization
	{
		/// <summary>
		/// Check isLoaded before using the indexer.
		/// </summary>
		void load();

		bool isLoaded { get; }

		/// <summary>
		/// Returns localized text for the cuttent lng
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		string this[string key] { get; }

		/// <summary>
		/// Use this before indexing, to tell a missing key apart from a present one.
		/// </summary>
		bool containsString(string key);
	}
}
