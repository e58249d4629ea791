/*
 * Compressed codec: each flush appends one record, a 4-byte length followed by the ZLIB-compressed
 * cached lines. getContent reads the records back in order and joins their decompressed text.
 */
using System.IO;
using System.Text;

namespace LogSupport
{
    public class LogCodecZ : LogCodecFile
    {
        public override void flush(string file)
        {
            using (Stream fileStream = new FileStream(file, FileMode.Append, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                // An empty cache writes no record, so no zero-length blocks appear in the file.
                if (_cacheUsed > 0)
                {
                    // Newlines are appended in place to the cached strings before compression,
                    // which keeps the lines apart once the decompressed text of all records is
                    // joined.
                    addLineEndings(_cache, _cacheUsed);
                    byte[] data = ZLIB.compressStrings(_cache, _cacheUsed);
                    writer.Write(data.Length);
                    writer.Write(data);
                    _cacheUsed = 0;
                }
            }
        }

        private void addLineEndings(string[] text, int length)
        {
            for (int i = 0; i < length; i++)
            {
                text[i] += System.Environment.NewLine;
            }
        }

        public override string getContent(string file)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }
            
            StringBuilder content = new StringBuilder(8 * 1024);
            
            using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
            using (var reader = new BinaryReader(fileStream))
            {
                int remainingBytes = (int)fileStream.Length;
                
                while (remainingBytes > 0)
                {
                    int dataLength = reader.ReadInt32();
                    byte[] data = reader.ReadBytes(dataLength);
                    content.Append(ZLIB.decompressString(data));
                    // Each record takes its payload plus the 4-byte length prefix, so a 100-byte
                    // block reduces remainingBytes by 104.
                    remainingBytes -= (dataLength + sizeof (int));
                }
            }
            
            return content.ToString();
        }
    }
}
