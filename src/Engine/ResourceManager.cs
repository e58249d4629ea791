using System.Collections.Generic;
using System.IO;
using Engine.Cache;
using UnityEngine;
using Zenject;

namespace Engine
{
	/// <summary>
	/// Loads resources from four locations. Text comes first from the file cache (files the data
	/// updater stored there). An asset whose path starts with a prefix named in the config
	/// (prefix -> bundle name) comes from that bundle once it is loaded, under the bundles' asset
	/// folder; everything else comes from the integrated resources.
	/// </summary>
	public class ResourceManager : IResourceManager
	{
		private readonly Dictionary<string, string> _bundleOfPrefix;
		private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
		private readonly string _bundleAssetsPath;
		private readonly IResourceLoader _loader;
		private readonly IBundleLoader _bundleLoader;
		private readonly IFileCache _fileCache;
		private readonly DiContainer _container;

		private string _integrated = string.Empty;
		private string _cache = string.Empty;
		private string _web = string.Empty;
		private string _obb = string.Empty;

		public ResourceManager(string configName, string bundleAssetsPath, IResourceLoader loader, IBundleLoader bundleLoader,
		                       IFileCache fileCache, DiContainer container)
		{
			_bundleAssetsPath = bundleAssetsPath;
			_loader = loader;
			_bundleLoader = bundleLoader;
			_fileCache = fileCache;
			_container = container;
			_bundleOfPrefix = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, loader);
		}

		public void setLocationBases(string integrated, string cache, string web, string obb)
		{
			_integrated = integrated;
			_cache = cache;
			_web = web;
			_obb = obb;
		}

		/// <summary>
		/// The bundle file is taken from the cache folder, else from the obb folder, else from the web.
		/// </summary>
		public AsyncProcess loadAssetBundle(string name)
		{
			string path = Path.Combine(_cache, name);
			if (!File.Exists(path))
				path = File.Exists(Path.Combine(_obb, name)) ? Path.Combine(_obb, name) : _web + name;

			return _bundleLoader.loadAssetBundle(path, 0, res =>
			{
				if (res.result != null)
					_bundles[name] = (AssetBundle)res.result;
			});
		}

		public UnityEngine.Object load(string path)
		{
			AssetBundle bundle = bundleOf(path);
			return bundle != null ? _loader.load(_bundleAssetsPath + path, bundle) : _loader.load(_integrated + path);
		}

		public T load<T>(string path) where T : UnityEngine.Object
		{
			AssetBundle bundle = bundleOf(path);
			return bundle != null ? _loader.load<T>(_bundleAssetsPath + path, bundle) : _loader.load<T>(_integrated + path);
		}

		public string loadText(string path)
		{
			if (_fileCache.containsFile(path))
				return _fileCache.getText(path);

			AssetBundle bundle = bundleOf(path);
			return bundle != null ? _loader.loadText(_bundleAssetsPath + path, bundle) : _loader.loadText(_integrated + path);
		}

		public AsyncProcess loadAsync(string path)
		{
			AssetBundle bundle = bundleOf(path);
			return bundle != null ? _loader.loadAsync(_bundleAssetsPath + path, bundle, null) : _loader.loadAsync(_integrated + path, null);
		}

		/// <summary>
		/// The result is the text, or the texture for type "texture".
		/// </summary>
		public AsyncProcess loadFromWeb(string url, string type)
		{
			return _loader.loadFromWeb(url, res =>
			{
				var www = res.result as WWW;
				if (www != null)
					res.result = type == "texture" ? (object)www.texture : www.text;
			});
		}

		/// <summary>
		/// The copy is made inactive and injected before it wakes, then activated.
		/// </summary>
		public T createInstanceAndGetComponent<T>(string path)
		{
			GameObject prefab = load<GameObject>(path);
			bool wasActive = prefab.activeSelf;
			prefab.SetActive(false);
			GameObject instance = UnityEngine.Object.Instantiate(prefab);
			prefab.SetActive(wasActive);

			_container.InjectGameObject(instance);
			instance.SetActive(true);
			return instance.GetComponent<T>();
		}

		private AssetBundle bundleOf(string path)
		{
			AssetBundle bundle;
			foreach (KeyValuePair<string, string> pair in _bundleOfPrefix)
			{
				if (path.StartsWith(pair.Key) && _bundles.TryGetValue(pair.Value, out bundle))
					return bundle;
			}
			return null;
		}
	}
}
