using System;
using UnityEngine;

namespace Engine.Net
{
	/// <summary>
	/// Downloads a url with Unity's WWW, trying again on failure until requestAttempts tries are
	/// used. The result is the text, or the texture for type "texture".
	/// </summary>
	public class DownloadManager : IDownloadManager
	{
		private readonly ICoroutineHost _coroutineHost;
		private readonly ILog _log;

		public DownloadManager(ICoroutineHost coroutineHost, ILog log)
		{
			_coroutineHost = coroutineHost;
			_log = log;
		}

		public void load(Action<object> completeHandler, Action<string> errorHandler, string url, string type = "text", int requestAttempts = 1)
		{
			var www = new WWW(url);
			var res = new AsyncProcess();
			_coroutineHost.StartCoroutine(Utils.waitForWWW(www, res, () =>
			{
				if (res.error == null)
				{
					completeHandler(type == "texture" ? (object)www.texture : www.text);
				}
				else if (requestAttempts > 1)
				{
					_log.logWarningFormat("download failed, trying again: url={0}, error={1}", url, res.error);
					load(completeHandler, errorHandler, url, type, requestAttempts - 1);
				}
				else
				{
					errorHandler(res.error);
				}
			}));
		}
	}
}
