/*
 * Sends a URLRequest and reports either a result object or an error string through callbacks.
 */
using System;

namespace Engine.Net
{
	public interface IURLLoader
	{
		void sendRequest(URLRequest request, Action<object> onComplete, Action<string> onError);
	}
}
