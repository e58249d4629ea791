// Stand-in for UnityEngine.WWW, AssetBundle and AssetBundleCreateRequest (Unity engine). A WWW does
// real HTTP (System.Net.Http) and fails where nothing answers; to keep runs repeatable the request is
// made when the WWW is created (5 s timeout), so it is done by the next frame. Downloaded images
// become blank textures of the image's size; there is no asset bundle format here, so a bundle is a
// blank object standing for the data it came from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly string _url;
        private readonly int _frame = Time.frameCount;
        private byte[] _bytes = new byte[0];
        private string _error;
        private bool _disposed;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var pair in headers)
                        if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                using (HttpResponseMessage response = _client.Send(request))
                {
                    var memory = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(memory);
                    _bytes = memory.ToArray();
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        /// <summary>The cache is not kept: the bundle is downloaded every time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string url
        {
            get { return _url; }
        }

        /// <summary>As in Unity, not in the frame that made the request.</summary>
        public bool isDone
        {
            get { return Time.frameCount > _frame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return _error; }
        }

        public string text
        {
            get { checkDisposed(); return Encoding.UTF8.GetString(_bytes); }
        }

        public Texture2D texture
        {
            get
            {
                checkDisposed();
                bool png = _bytes.Length >= 24 && _bytes[1] == 'P' && _bytes[2] == 'N' && _bytes[3] == 'G';
                return png ? new Texture2D(bigEndian(16), bigEndian(20)) : new Texture2D(8, 8);
            }
        }

        public AssetBundle assetBundle
        {
            get { checkDisposed(); return _error == null ? new AssetBundle { name = _url } : null; }
        }

        private int bigEndian(int at)
        {
            return _bytes[at] << 24 | _bytes[at + 1] << 16 | _bytes[at + 2] << 8 | _bytes[at + 3];
        }

        private void checkDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException("WWW", "WWW was already disposed.");
        }

        public void Dispose()
        {
            _disposed = true;
            _bytes = new byte[0];
        }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle()
        {
        }

        /// <summary>A bundle standing for the file, or null (with an error) where there is no file.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = null;
            if (File.Exists(path))
                bundle = new AssetBundle { name = Path.GetFileName(path) };
            else
                Debug.LogError("Unable to open archive file: " + path);
            var request = new AssetBundleCreateRequest(bundle);
            request.setDone();
            return request;
        }

        /// <summary>There are no asset files: a bundle's asset is what Resources gives for its path.</summary>
        public Object LoadAsset(string name)
        {
            return Resources.Load(name);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Resources.Load<T>(name);
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            var request = new AssetBundleRequest(LoadAsset(name));
            request.setDone();
            return request;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal AssetBundleRequest(Object asset)
        {
            _asset = asset;
        }

        public Object asset
        {
            get { return _asset; }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle _bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            _bundle = bundle;
        }

        public AssetBundle assetBundle
        {
            get { return _bundle; }
        }
    }
}
