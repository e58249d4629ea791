using System;
using System.Collections.Generic;

namespace Engine.Net
{
	/// <summary>
	/// One request to a server: address, method, parameters and the two answer callbacks.
	/// </summary>
	public class URLRequest
	{
		public string url;

		public HttpMethod method = HttpMethod.POST;

		/// <summary>
		/// Parameters sent urlencoded; the offline server reads them as they are.
		/// </summary>
		public Dictionary<string, object> data;

		public Dictionary<string, string> headers;

		/// <summary>
		/// The url already holds everything: nothing is added to the request when it is sent.
		/// </summary>
		public bool isPreconfigured;

		public Action<object> onComplete;

		public Action<string> onError;
	}
}
