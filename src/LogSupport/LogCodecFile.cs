/*
 * Base for file-backed codecs: it buffers lines in a 128-slot in-memory cache, and subclasses
 * define how flush writes the cache out and how getContent reads it back.
 */
using System.IO;
using UnityEngine;

namespace LogSupport
{
    public abstract class LogCodecFile : LogCodec
    {
        protected int _cacheUsed;
        private Object _cacheLock = new Object();
        protected string[] _cache = new string[128];

        public void init(string file)
        {
            string directory = Path.GetDirectoryName(file);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        public void deleteLog(string fileName)
        {
            File.Delete(fileName);
        }
        
        public void write(string file, string text)
        {
            lock (_cacheLock)
            {
                // When all 128 slots are full the cache is flushed to this file first, so the
                // 129th line lands in slot 0 after flush resets _cacheUsed.
                if (_cacheUsed >= _cache.Length)
                {
                    flush(file);
                }

                _cache[_cacheUsed] = text;
                _cacheUsed++;
            }
        }

        public abstract string getContent(string file);
        public abstract void flush(string file);
    }
}
