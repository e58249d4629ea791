using System.Collections.Generic;
using System.Linq;
using Engine.Cache;
using Engine.FileSystem;
using Engine.Net;
using externalLib;
using LitJson;
using UnityEngine;

namespace Engine.DataUpdater
{
	/// <summary>
	/// Keeps the updatable data files up to date; the config maps each file's path to the version
	/// of its integrated copy. With a server url set, update asks the server (url?v=appVersion) for
	/// a JSON object of settings (logsUrl, installsUrl, testerAccounts, activeClientVersion,
	/// signatureKey, optional userReward) and files (path -> {"version", "url"}); each file whose
	/// version differs from the copy in use is downloaded into the file cache, where the resource
	/// manager reads it, the cached copy it replaces being backed up. Without a server url nothing
	/// is fetched: the copies in use stay and succeeded is false.
	/// </summary>
	public class DataUpdater : IDataUpdater
	{
		private readonly Dictionary<string, string> _integratedVersions;
		private readonly IDownloadManager _downloadManager;
		private readonly IFileCache _fileCache;
		private readonly IFileSystem _fileSystem;
		private readonly ILog _log;
		private string _serverUrl;

		/// <summary>
		/// Files replaced by the last update, and whether a cached copy was backed up for each.
		/// </summary>
		private readonly Dictionary<string, bool> _updated = new Dictionary<string, bool>();

		public DataUpdater(string configName, IResourceManager resourceManager, IDownloadManager downloadManager,
		                   IFileCache fileCache, IFileSystem fileSystem, ILog log)
		{
			_integratedVersions = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, resourceManager);
			_downloadManager = downloadManager;
			_fileCache = fileCache;
			_fileSystem = fileSystem;
			_log = log;
		}

		public string logsUrl { get; private set; }
		public string installsUrl { get; private set; }
		public string[] testerAccounts { get; private set; }
		public string activeClientVersion { get; private set; }
		public string signatureKey { get; private set; }
		public bool succeeded { get; private set; }
		public object userReward { get; private set; }

		public void setServerUrl(string serverUrl)
		{
			_serverUrl = serverUrl;
		}

		public AsyncProcess update()
		{
			var ap = new AsyncProcess();
			succeeded = false;
			_updated.Clear();
			if (string.IsNullOrEmpty(_serverUrl))
			{
				_log.log("DataUpdater: no server url, the data files in use stay");
				finish(ap);
				return ap;
			}

			_downloadManager.load(res =>
			{
				JsonData settings = Json.ToObject((string)res);
				JsonData files = settings["files"];
				List<string> paths = _integratedVersions.Keys
					.Where(path => files.ContainsKey(path) && (string)files[path]["version"] != versionInUse(path)).ToList();
				download(ap, settings, paths, 0);
			}, error => fail(ap, error), _serverUrl + "?v=" + Application.version);
			return ap;
		}

		public void restoreAll()
		{
			foreach (KeyValuePair<string, bool> file in _updated)
			{
				if (file.Value)
					_fileCache.restoreFile(file.Key);
				else
					_fileSystem.deleteFile(_fileCache.getFullPath(file.Key));
			}
			_updated.Clear();
		}

		public void resetReward()
		{
			userReward = null;
		}

		private string versionInUse(string path)
		{
			return _fileCache.containsFile(path) ? _fileCache.getVersion(path) : _integratedVersions[path];
		}

		private void download(AsyncProcess ap, JsonData settings, List<string> paths, int index)
		{
			ap.progress = (float)index / (paths.Count + 1);
			if (index == paths.Count)
			{
				logsUrl = (string)settings["logsUrl"];
				installsUrl = (string)settings["installsUrl"];
				testerAccounts = settings["testerAccounts"].Cast<JsonData>().Select(x => (string)x).ToArray();
				activeClientVersion = (string)settings["activeClientVersion"];
				signatureKey = (string)settings["signatureKey"];
				userReward = settings.ContainsKey("userReward") ? settings["userReward"] : null;
				succeeded = true;
				finish(ap);
				return;
			}

			string path = paths[index];
			JsonData file = settings["files"][path];
			_downloadManager.load(text =>
			{
				bool backedUp = _fileCache.containsFile(path);
				if (backedUp)
					_fileCache.backupFile(path);
				_fileCache.addFile(path, (string)text, (string)file["version"]);
				_updated[path] = backedUp;
				download(ap, settings, paths, index + 1);
			}, error => fail(ap, error), (string)file["url"]);
		}

		private void fail(AsyncProcess ap, string error)
		{
			_log.logErrorFormat("data update failed: {0}", error);
			ap.error = error;
			finish(ap);
		}

		private static void finish(AsyncProcess ap)
		{
			ap.progress = 1f;
			ap.isDone = true;
		}
	}
}
