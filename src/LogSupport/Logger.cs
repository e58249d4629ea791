/*
 * Writes one log file per session into a folder under Unity's temporary cache path. The first
 * non-empty header names the file by UTC time; after that, header, content and an optional stack
 * trace go through the codec. It also reads, deletes and ages out log files in that folder by
 * their time-stamped names.
 */
using System;
using System.Globalization;
using System.IO;
using Engine.FileSystem;
using UnityEngine;

namespace LogSupport
{
    public class Logger
    {
        private string _logFile;
        private string _logPath;

        private readonly LogCodec _codec;
        private readonly IFileSystem _fileSystem;
        private readonly string _dir;
        
        private StacktraceWriter _stacktraceWriter;

        public Logger(string directory, LogCodec codec, IFileSystem fileSystem)
        {
            _codec = codec;
            _fileSystem = fileSystem;
            _dir = directory;
        }
        
        public void writeLine(string header, string content, string stacktrace)
        {
            if (string.IsNullOrEmpty(header))
            {
                return;
            }
            
            // The file is chosen on first write, and a fresh StacktraceWriter starts with an empty
            // dictionary for it.
            if (string.IsNullOrEmpty(_logFile))
            {
                createFileName();
                _stacktraceWriter = new StacktraceWriter(_logPath, _codec);
            }
            
            _codec.write(_logPath, header);
            _codec.write(_logPath, content);
            // A null stack trace writes nothing, while an empty string still writes the empty
            // marker.
            if (stacktrace != null)
            {
                _stacktraceWriter.writeStacktrace(stacktrace);
            }
        }

        public void flush()
        {
            _codec.flush(_logPath);
        }

        public string getLogContent(string fileName)
        {
            return _codec.getContent(fileName);
        }
        
        public void deleteLog(string fileName)
        {
            _codec.deleteLog(fileName);
        }

        public string getFileName()
        {
            return _logFile;
        }

        public string getLogsFolder()
        {
            return Path.Combine(Application.temporaryCachePath, _dir);
        }
        
        private void createFileName()
        {
            // Names follow yyyy_MM_dd_hh_mm_ss, where hh is the 12-hour field, so 14:05:09 UTC
            // appears as _02_05_09 in the name.
            _logFile = DateTime.UtcNow.ToString ("yyyy_MM_dd_hh_mm_ss", CultureInfo.InvariantCulture) + ".log";
            _logPath = Path.Combine(getLogsFolder(), _logFile);
            _codec.init(_logPath);
        }

        public void deleteLogsOlderThan(int days)
        {
            string[] files = _fileSystem.getFiles(getLogsFolder(), "*.log");
            for (int i = 0; i < files.Length; i++)
            {
                string fn = Path.GetFileName(files[i]);
                // The current session file is never deleted, and names that do not parse are kept.
                if (fn != getFileName() && isOlderThan(fn, days))
                {
                    deleteLog(Path.Combine(getLogsFolder(), fn));
                }
            }
        }

        private bool isOlderThan(string fn, int days)
        {
            DateTime dt;
            string name = Path.GetFileNameWithoutExtension(fn);
            if (DateTime.TryParseExact(
                name, 
                "yyyy_MM_dd_hh_mm_ss",
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal, out dt))
            {
                double diff = (DateTime.UtcNow-dt).TotalDays;
                // The comparison is strictly greater: with days = 30, a file 30.5 days old is
                // removed and one exactly 30 days old is not.
                return diff>days;
            }

            return false;
        }
    }
}
