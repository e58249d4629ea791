using System;
using externalLib;
using LitJson;

namespace Engine.Net
{
	/// <summary>
	/// Loads a request through the executor and reads the server's JSON answer: an answer holding
	/// "error" is reported as "errorCode: &lt;error&gt;", any other answer is handed on as JsonData.
	/// </summary>
	public class URLLoader : IURLLoader
	{
		private readonly IURLRequestExecutor _executor;

		public URLLoader(IURLRequestExecutor executor)
		{
			_executor = executor;
		}

		public void sendRequest(URLRequest request, Action<object> onComplete, Action<string> onError)
		{
			_executor.excuteRequest(request, result =>
			{
				JsonData answer;
				try
				{
					answer = Json.ToObject((string)result);
				}
				catch (Exception ex)
				{
					onError("wrong answer: " + ex.Message);
					return;
				}
				if (answer.IsObject && answer.ContainsKey("error"))
					onError("errorCode: " + answer["error"]);
				else
					onComplete(answer);
			}, onError);
		}
	}
}
