using System;

namespace Engine.Guid
{
	/// <summary>
	/// Used to generate and store <see cref="IUserGuidProvider.getGuid"/> across apps installed by the same user (not saving across installations by one user yet)
	/// </summary>
	public interface IAdvertisingIdentifierProvider
	{
		/// <summary>
		/// The callback receives a string, a flag and a second string. The bool return value says
		/// whether the request was started.
		/// </summary>
		bool getGuidAsync(Action<string, bool, string> callback);
	}
}
