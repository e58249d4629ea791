using System;
using UnityEngine;

namespace Engine
{
	/// <summary>
	/// Loads assets with Unity's Resources, or from an asset bundle when one is given. A path may
	/// carry a file extension ("config/ui.json"); assets are found by the path without it.
	/// </summary>
	public class ResourceLoader : IResourceLoader
	{
		private readonly ICoroutineHost _coroutineHost;

		public ResourceLoader(ICoroutineHost coroutineHost)
		{
			_coroutineHost = coroutineHost;
		}

		public UnityEngine.Object load(string path)
		{
			return Resources.Load(Utils.removeFileExtension(path));
		}

		public T load<T>(string path) where T : UnityEngine.Object
		{
			return Resources.Load<T>(Utils.removeFileExtension(path));
		}

		public AsyncProcess loadAsync(string path, Action<AsyncProcess> onCompleted)
		{
			ResourceRequest request = Resources.LoadAsync(Utils.removeFileExtension(path));
			return waitForRequest(request, () => request.asset, onCompleted);
		}

		/// <summary>
		/// Null when there is no text asset at the path.
		/// </summary>
		public string loadText(string path)
		{
			TextAsset asset = load<TextAsset>(path);
			return asset != null ? asset.text : null;
		}

		public UnityEngine.Object load(string path, AssetBundle bundle)
		{
			return bundle.LoadAsset(path);
		}

		public T load<T>(string path, AssetBundle bundle) where T : UnityEngine.Object
		{
			return bundle.LoadAsset<T>(path);
		}

		public AsyncProcess loadAsync(string path, AssetBundle bundle, Action<AsyncProcess> onCompleted)
		{
			AssetBundleRequest request = bundle.LoadAssetAsync(path);
			return waitForRequest(request, () => request.asset, onCompleted);
		}

		public string loadText(string path, AssetBundle bundle)
		{
			TextAsset asset = load<TextAsset>(path, bundle);
			return asset != null ? asset.text : null;
		}

		/// <summary>
		/// The process's result is the finished WWW.
		/// </summary>
		public AsyncProcess loadFromWeb(string url, Action<AsyncProcess> onCompleted)
		{
			var res = new AsyncProcess();
			_coroutineHost.StartCoroutine(Utils.waitForWWW(new WWW(url), res, () =>
			{
				if (onCompleted != null)
					onCompleted(res);
			}));
			return res;
		}

		private AsyncProcess waitForRequest(AsyncOperation request, Func<UnityEngine.Object> asset, Action<AsyncProcess> onCompleted)
		{
			var res = new AsyncProcess();
			_coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(request, res, () =>
			{
				res.result = asset();
				if (onCompleted != null)
					onCompleted(res);
			}));
			return res;
		}
	}
}
