/*
 * Starts loading an asset bundle, either from a URL through the download cache keyed by version or
 * from a local file, and returns an AsyncProcess at once. A coroutine on the injected host fills
 * in its result and then calls onCompleted.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class BundleLoader : IBundleLoader
    {
        private ICoroutineHost _coroutineHost;

        public BundleLoader(ICoroutineHost coroutineHost)
        {
            _coroutineHost = coroutineHost;
        }

        public AsyncProcess loadAssetBundle(string path, int version, Action<AsyncProcess> onCompleted)
        {
            var res = new AsyncProcess();

            // Any path beginning with http, including https, takes the web branch.
            var isWeb = path.StartsWith("http");
            if (isWeb)
            {
                var www = WWW.LoadFromCacheOrDownload(path, version);
                _coroutineHost.StartCoroutine(Utils.waitForWWW(www, res, () => {
                    // The result is treated as the finished WWW and replaced by its asset bundle;
                    // when it is null, onCompleted still runs.
                    if(res.result != null){
                        res.result = ((WWW)res.result).assetBundle;
                    }

                    if (onCompleted != null)
                    {
                        onCompleted(res);
                    }
                }));
            } else {
                var request = AssetBundle.LoadFromFileAsync(path);
                _coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(request, res, () => {
                    res.result = request.assetBundle;

                    if (onCompleted != null)
                    {
                        onCompleted(res);
                    }
                }));
            }

            return res;
        }

    }
}
