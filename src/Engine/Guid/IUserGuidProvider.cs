namespace Engine.Guid
{
	/// <summary>
	/// Require non-empty <see cref="IAdvertisingIdentifierProvider"/>,
	/// becuase generate the Guid from GooglePlay id and store it in PlayerPrefs, where ID could not be found
	/// </summary>
	public interface IUserGuidProvider
	{
		/// <summary>
		/// Returns the user GUID. The provider's own comment states it depends on a non-empty
		/// advertising identifier.
		/// </summary>
		string getGuid();
	}
}
