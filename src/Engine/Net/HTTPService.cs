using System;
using System.Collections.Generic;
using externalLib;
using LitJson;
using Server;
using Zenject;

namespace Engine.Net
{
	/// <summary>
	/// Sends the game's requests. The offline server (LocalServer) answers every request, except
	/// in online mode the whitelisted commands, which go to the game server through the URLLoader,
	/// one at a time in a queue, signed and with the session added. An answer's "response" part
	/// (or the whole answer when it has none) goes to the request's onComplete.
	/// </summary>
	public class HTTPService : IHTTPService
	{
		private readonly IURLLoader _urlLoader;

		[Inject]
		private ILocalServer _localServer;

		private readonly Queue<URLRequest> _queue = new Queue<URLRequest>();
		private bool _onlineMode;
		private string[] _whiteList = new string[0];
		private string _session;
		private int _requestAttempts = 1;
		private string _signatureKey = string.Empty;

		public HTTPService(IURLLoader urlLoader)
		{
			_urlLoader = urlLoader;
		}

		public Action<string> onError { get; set; }
		public Action<string> onServerResponse { get; set; }

		public void init(string session, int requestAttempts = 1)
		{
			_session = session;
			_requestAttempts = requestAttempts;
		}

		public void sendRequest(URLRequest request, bool startImmediatelly = false)
		{
			if (!_onlineMode || !isWhiteListed(request.url))
			{
				_localServer.call(request, (answer, req) => deliver(req, Json.ToObject((string)answer)));
				return;
			}

			if (!request.isPreconfigured)
			{
				if (request.data == null)
					request.data = new Dictionary<string, object>();
				if (!string.IsNullOrEmpty(_session))
					request.data["ssn"] = _session;
				request.data["md5"] = RequestSigner.getRequestSignature(request.data, _signatureKey);
			}

			if (startImmediatelly)
			{
				load(request, _requestAttempts, null);
				return;
			}
			_queue.Enqueue(request);
			if (_queue.Count == 1)
				loadNext();
		}

		public void setOnlineMode(bool value)
		{
			_onlineMode = value;
		}

		public void setWhiteListCommands(string[] value)
		{
			_whiteList = value;
		}

		public void updateSignature(string signatureKey)
		{
			_signatureKey = signatureKey;
		}

		/// <summary>
		/// A whitelist entry is a command path ("/mo/p") or a whole url, matched against the end of
		/// the url without its query.
		/// </summary>
		private bool isWhiteListed(string url)
		{
			string path = url.Split('?')[0];
			return Array.Exists(_whiteList, command => path.EndsWith(command));
		}

		private void loadNext()
		{
			load(_queue.Peek(), _requestAttempts, () =>
			{
				_queue.Dequeue();
				if (_queue.Count > 0)
					loadNext();
			});
		}

		private void load(URLRequest request, int attempts, Action onDone)
		{
			_urlLoader.sendRequest(request, answer =>
			{
				JsonData json = (JsonData)answer;
				if (onServerResponse != null)
					onServerResponse(json.ToJson());
				deliver(request, json);
				if (onDone != null)
					onDone();
			}, error =>
			{
				if (attempts > 1)
				{
					load(request, attempts - 1, onDone);
					return;
				}
				if (request.onError != null)
					request.onError(error);
				if (onError != null)
					onError(error);
				if (onDone != null)
					onDone();
			});
		}

		private static void deliver(URLRequest request, JsonData answer)
		{
			if (request.onComplete != null)
				request.onComplete(answer.IsObject && answer.ContainsKey("response") ? answer["response"] : answer);
		}
	}
}
