/*
 * Plain-text codec: flush appends each cached line with a newline to the file and empties the
 * cache. getContent returns the whole file, or an empty string when the file does not exist.
 */
using System.IO;

namespace LogSupport
{
    public class LogCodecText : LogCodecFile
    {
        public override void flush(string file)
        {
            using(StreamWriter sw = new StreamWriter(file,true))
            {
                for (int i = 0; i < _cacheUsed; i++)
                {
                    sw.WriteLine(_cache[i]);
                }
                
                _cacheUsed = 0;
            }
        }

        public override string getContent(string file)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }
            
            return File.ReadAllText(file);
        }
    }
}
