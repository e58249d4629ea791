/*
 * Loads Unity objects, typed assets or text by path, either from the default source or from a
 * given AssetBundle. Each load can run synchronously or as an AsyncProcess with a completion
 * callback, and loadFromWeb fetches content by URL in the same asynchronous way.
 */
using System;
using UnityEngine;

namespace Engine
{
	public interface IResourceLoader
	{
		UnityEngine.Object load(string path);

		T load<T>(string path) where T : UnityEngine.Object;

		AsyncProcess loadAsync(string path, Action<AsyncProcess> onCompleted);

		string loadText(string path);

		UnityEngine.Object load(string path, AssetBundle bundle);

		T load<T>(string path, AssetBundle bundle) where T : UnityEngine.Object;

		AsyncProcess loadAsync(string path, AssetBundle bundle, Action<AsyncProcess> onCompleted);

		string loadText(string path, AssetBundle bundle);

		AsyncProcess loadFromWeb(string url, Action<AsyncProcess> onCompleted);
	}
}
