/*
 * Loads an asset bundle by path and version, reporting through an AsyncProcess and a completion
 * callback.
 */
using System;

namespace Engine
{
	public interface IBundleLoader
	{
		AsyncProcess loadAssetBundle(string path, int version, Action<AsyncProcess> onCompleted);
	}
}
