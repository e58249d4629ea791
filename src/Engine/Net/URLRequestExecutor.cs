using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Engine.Net
{
	/// <summary>
	/// Sends a request over HTTP with Unity's WWW and answers with the response text. Parameters go
	/// urlencoded: in the query of a GET, in the body of a POST; a file goes as its name and its
	/// base64 contents joined by ':'. The wait ends after the config's requestTimeout seconds.
	/// </summary>
	public class URLRequestExecutor : IURLRequestExecutor
	{
		private readonly bool _logRequests;
		private readonly ICoroutineHost _coroutineHost;
		private readonly ILog _log;
		private readonly float _timeout;

		public URLRequestExecutor(bool logRequests, ICoroutineHost coroutineHost, ILog log, NetConfig netConfig)
		{
			_logRequests = logRequests;
			_coroutineHost = coroutineHost;
			_log = log;
			_timeout = float.Parse(netConfig["requestTimeout"], CultureInfo.InvariantCulture);
		}

		public void excuteRequest(URLRequest request, Action<object> onComplete, Action<string> onError)
		{
			string query = request.isPreconfigured || request.data == null ? null : encode(request.data);
			WWW www;
			if (request.method == HttpMethod.GET)
			{
				www = new WWW(query == null ? request.url : request.url + "?" + query);
			}
			else
			{
				var headers = request.headers != null ? new Dictionary<string, string>(request.headers) : new Dictionary<string, string>();
				headers["Content-Type"] = "application/x-www-form-urlencoded";
				www = new WWW(request.url, Encoding.UTF8.GetBytes(query ?? string.Empty), headers);
			}
			if (_logRequests)
				_log.logFormat("URL_REQUEST: {0} {1}", request.method, request.url);
			_coroutineHost.StartCoroutine(waitForAnswer(www, onComplete, onError));
		}

		private IEnumerator waitForAnswer(WWW www, Action<object> onComplete, Action<string> onError)
		{
			float start = UnityEngine.Time.realtimeSinceStartup;
			while (!www.isDone && UnityEngine.Time.realtimeSinceStartup - start < _timeout)
				yield return null;

			string error = www.isDone ? www.error : "request timeout";
			if (_logRequests)
				_log.logFormat("URL_ANSWER: {0} {1}", www.url, error ?? "ok");
			if (string.IsNullOrEmpty(error))
				onComplete(www.text);
			else
				onError(error);
		}

		private static string encode(Dictionary<string, object> data)
		{
			return string.Join("&", data.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(valueText(x.Value))));
		}

		private static string valueText(object value)
		{
			var file = value as FileData;
			if (file != null)
				return file.name + ":" + Convert.ToBase64String(file.data);
			return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
