/*
 * Resource facade that setLocationBases gives four location bases: integrated, cache, web and obb.
 * It loads bundles, objects, text and web content, and instantiates the object at a path to return
 * one of its components.
 */
using System;
using UnityEngine;

namespace Engine
{
	public interface IResourceManager
	{
		void setLocationBases(string integrated, string cache, string web, string obb);

		AsyncProcess loadAssetBundle(string name);

		UnityEngine.Object load(string path);

		T load<T>(string path) where T : UnityEngine.Object;

		string loadText(string path);

		AsyncProcess loadAsync(string path);

		AsyncProcess loadFromWeb(string url, string type);

		T createInstanceAndGetComponent<T>(string path);
	}
}
