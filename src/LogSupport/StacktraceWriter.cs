/*
 * Each trace becomes one of three entries in the log: STACKTRACE_NEW with its text,
 * STACKTRACE_INDEX with the number of an earlier new trace, or STACKTRACE_CLEAR_DICTIONARY when
 * numbering restarts.
 */
using System.Collections.Generic;

namespace LogSupport
{
    /// <summary>
    /// Writes each distinct stack trace once and uses its index after that. Each writer, and so
    /// each log file, has its own dictionary.
    /// </summary>
    public class StacktraceWriter
    {
        private readonly Dictionary<string, int> _stringsDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Static, so the cap of 2048 distinct traces applies to every writer.
        /// </summary>
        private static int _maxDictionarySize = 2048;
        private readonly string _logPath;
        private readonly LogCodec _codec;
        
        public StacktraceWriter(string logPath, LogCodec codec)
        {
            _logPath = logPath;
            _codec = codec;
        }

        public void writeStacktrace(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                _codec.write(_logPath, "STACKTRACE_EMPTY");
                return;
            }
            
            int index;
            if (!_stringsDictionary.TryGetValue(text, out index))
            {
                // Once 2048 distinct traces are stored, the next new one clears the dictionary,
                // writes the clear marker and gets index 0 again.
                if (_stringsDictionary.Count >= _maxDictionarySize)
                {
                    _stringsDictionary.Clear();
                    _codec.write(_logPath, "STACKTRACE_CLEAR_DICTIONARY");
                }

                // Indices follow insertion order: 0, 1, 2 and so on.
                index = _stringsDictionary.Count;
                _stringsDictionary.Add(text, index);
                
                _codec.write(_logPath, "STACKTRACE_NEW\n"+text);
            }
            else
            {
                _codec.write(_logPath, "STACKTRACE_INDEX "+index);
            }
        }
    }
}
