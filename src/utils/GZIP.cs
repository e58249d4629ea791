/*
 * Gzip-compresses text as UTF-8 bytes through a GZipStream into a memory buffer.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace utils {
    public static class GZIP {

        /// <summary>
        /// The text as UTF-8, gzip-compressed.
        /// </summary>
        public static byte[] compressString(string text) {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream()) {
                using (var gzip = new GZipStream(output, CompressionMode.Compress)) {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                // Read only after the GZipStream is disposed, which flushes the final block and
                // gzip footer into output.
                return output.ToArray();
            }
        }
    }
}
