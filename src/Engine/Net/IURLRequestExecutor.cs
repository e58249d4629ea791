/*
 * Executes a URLRequest with the same result-object and error-string callbacks as IURLLoader.
 */
using System;

namespace Engine.Net
{
	public interface IURLRequestExecutor
	{
		void excuteRequest(URLRequest request, Action<object> onComplete, Action<string> onError);
	}
}
