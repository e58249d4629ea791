using System;

namespace Engine.Net
{
	public interface IHTTPService
	{
		/// <summary>
		/// Sets the session and the number of attempts used for later requests.
		/// </summary>
		void init(string session, int requestAttempts = 1);

		/// <summary>
		/// Add an URLLoader request to a queue. For POST request content-type is urlencoded
		/// </summary>
		/// <param name="request"></param>
		/// <param name="startImmediatelly"></param>
		void sendRequest(URLRequest request, bool startImmediatelly = false);

		void setOnlineMode(bool value);

		/// <summary>
		/// Sets a whitelist of command names.
		/// </summary>
		void setWhiteListCommands(string[] value);

		/// <summary>
		/// Changes the key used to sign requests, for example with the data updater's signatureKey.
		/// </summary>
		void updateSignature(string signatureKey);

		Action<string> onError { get; set; }
		Action<string> onServerResponse { get; set; }
	}
}
