/*
 * Uploads queued log files for one logger and its LogConfiguration, both set by setup before each
 * sendLogs call. The sendLogs coroutine prunes old files and stale entries, checks connectivity
 * and a per-type next-send timestamp kept in PlayerPrefs, then reads and gzips queued files up to
 * a size cap. It sends them in one request through the facade method that setup picked. Only a
 * successful reply removes the sent files from the configuration and deletes them from disk, and
 * the reply's t value becomes the next allowed send time for that type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine;
using Engine.FileSystem;
using Engine.Net;
using Engine.Time;
using LitJson;
using LogSupport.helpers;
using Net;
using UnityEngine;
using Zenject;
using utils;
using Reachability = Engine.Net.Reachability;

namespace LogSupport
{
    public class SendLogController
    {
        public enum SendLogType
        {
            NONE,
            FULL,
            RESOURSES
        }
        
        /// <summary>
        /// Matches both sendFullLog and sendResLog on the server facade, so setup can pick either
        /// one.
        /// </summary>
        private delegate void SendLogDelegate(Action<object> res, Action<string> err, string id, List<FileData> data);
        private const string LOG_KEY_RESOURSES_NEXT_SEND = "LOG_KEY_RESOURSES_NEXT_SEND";
        private const string LOG_KEY_FULL_NEXT_SEND = "LOG_KEY_FULL_NEXT_SEND";
        
        private string _userId = "noId";
        private SendLogDelegate _sendLog;
        
        [Inject]
        private readonly ICoroutineHost _coroutineProvider;
        
        private readonly IServerFacade _serverFacade;
        private readonly IReachability _reachability;
        private readonly ITime _time;

        private Logger _logger;
        private LogConfiguration _configuration;
        private readonly IFileSystem _fileSystem;
        private SendLogType _logType;
        private int _nextResSendTimestamp;
        private int _nextFullSendTimestamp;

        public SendLogController(IReachability reachability,  
                                 IFileSystem fileSystem,
                                 IServerFacade serverFacade, 
                                 ITime time)
        {

            _reachability = reachability;
            _fileSystem = fileSystem;
            _serverFacade = serverFacade;
            _time = time;
            
            // Absent keys give 0, so the first send is not held back by time.
            _nextResSendTimestamp = Server.PlayerPrefsModifyHelper.GetInt(LOG_KEY_RESOURSES_NEXT_SEND, 0);
            _nextFullSendTimestamp = Server.PlayerPrefsModifyHelper.GetInt(LOG_KEY_FULL_NEXT_SEND, 0);
        }

        public void setup(Logger logger, LogConfiguration configuration, string userId, SendLogType logType)
        {
            // Clears the previous logger, configuration and id before the new ones are set.
            terminate();

            _logType = logType;
            _logger = logger;
            _configuration = configuration;
            _userId = userId;

            if (logType == SendLogType.FULL)
            {
                _sendLog = _serverFacade.sendFullLog;
            }
            else
            {
                _sendLog = _serverFacade.sendResLog;
            }
        }

        public static void resetSendTimes()
        {
            Server.PlayerPrefsModifyHelper.DeleteKey(LOG_KEY_RESOURSES_NEXT_SEND);
            Server.PlayerPrefsModifyHelper.DeleteKey(LOG_KEY_FULL_NEXT_SEND);
        }

        private void terminate()
        {
            _logger = null;
            _configuration = null;
            _userId = "noId";
        }

        public IEnumerator sendLogs(AsyncProcess ap, bool sendByCellular)
        {
            ap.progress = 0f;
            // Runs before any gate, so files over 30 days old are removed even when this send is
            // later discarded.
            _logger.deleteLogsOlderThan(30);
            clearConfiguration();
            
            Debug.LogFormat("[SendLogs] _reachability.isOnline = {0}, _reachability.isCellular = {1}, sendByCellular = {2}", _reachability.isOnline(), _reachability.isCellular(), sendByCellular);
            // Being offline always stops here; on cellular, only sends with sendByCellular true go
            // ahead, and LogManager passes true for every type except FULL.
            if (!_reachability.isOnline() || (_reachability.isCellular() && !sendByCellular))
            {
                Debug.Log("send logs discarded by connection type");
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            int unixTimeStamp = _time.unixTimeStamp();
            int currentTimeStamp = _logType == SendLogType.FULL ? _nextFullSendTimestamp : _nextResSendTimestamp;
            
            // Equal times pass: with the next send at 1000, a current time of 1000 goes ahead and
            // 999 is discarded.
            if (unixTimeStamp < currentTimeStamp)
            {
                Debug.LogFormat("send logs discarded by send time: unixTimeStamp={0}, _nextSendTimestamp={1}", unixTimeStamp, currentTimeStamp);
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            if (_configuration.logsToSend.Count == 0)
            {
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            List<FileData> filesToSend = new List<FileData>();
            List<string> logsToRemove = new List<string>();
            int totalSize = 0;

            // A 2 MiB cap on the sum of compressed sizes, checked after each file is added.
            const int maxTotalSize = 2 * 1024 * 1024;

            for (int i = 0; i < _configuration.logsToSend.Count; i++)
            {
                string logFile = _configuration.logsToSend[i];
                // The file currently being written stays queued, unless this is a RESOURSES send,
                // which also uploads the open resources file.
                if (logFile == _logger.getFileName() && _logType != SendLogType.RESOURSES)
                {
                    continue;
                }
                
                // Added before reading, so a file whose content is empty or fails to compress
                // still leaves the queue and is deleted after a successful send.
                logsToRemove.Add(logFile);
                string logPath = Path.Combine(_logger.getLogsFolder(), logFile);
                string fileName = LogExternalNameBuilder.getExternalName(_userId, logFile);

                string content = _logger.getLogContent(logPath);
                if (!string.IsNullOrEmpty(content))
                {
                    // Yielding a frame before and after compression spreads the work for large
                    // files over several frames.
                    yield return null;
                    byte[] compressed = compress(content);
                    yield return null;
                    if (compressed != null && compressed.Length > 0)
                    {
                        filesToSend.Add(new FileData(fileName, compressed));
                        totalSize += compressed.Length;
                        // The file that crosses the cap is still sent: 1.5 MiB plus 0.8 MiB sends
                        // both files and stops the loop, and later files stay queued for the next
                        // call.
                        if (totalSize > maxTotalSize)
                        {
                            break;
                        }
                    }
                }
            }

            ap.progress = 0.5f;
            
            if (filesToSend.Count > 0)
            {
                bool finished = false;
                bool isError = false;
                // The callbacks only set flags; the loop below waits a frame at a time until one
                // of them fires.
                _sendLog(res =>
                    {
                        finished = true;
                        processResponse(res);
                    }, err =>
                    {
                        finished = true;
                        isError = true;
                    },
                    _userId, filesToSend);

                while (!finished)
                {
                    yield return null;
                }

                // On error nothing is removed, so the same files are tried again on the next send.
                if (!isError)
                {
                    for (int i = 0; i < logsToRemove.Count; ++i)
                    {
                        _configuration.removeLog(logsToRemove[i]);
                        _logger.deleteLog(Path.Combine(_logger.getLogsFolder(), logsToRemove[i]));
                    }
                }
            }

            ap.progress = 1f;
            ap.isDone = true;
        }

        private string getFileNameSafeProductName()
        {
            string name = Application.productName;
            // Spaces and colons become underscores; for example, "My Game: Two" becomes
            // "My_Game__Two".
            name = name.Replace(' ', '_');
            name = name.Replace(':', '_');
            return name;
        }

        private void clearConfiguration()
        {
            // Drops queued names whose file no longer exists, except the current log file.
            for (int i = 0; i < _configuration.logsToSend.Count; i++)
            {
                string file = _configuration.logsToSend[i];
                if (file == _logger.getFileName())
                {
                    continue;
                }

                string path = Path.Combine(_logger.getLogsFolder(), file);
                if (!_fileSystem.fileExists(path))
                {
                    _configuration.removeLog(file);
                }
            }
        }

        private byte[] compress(string data)
        {
            try
            {
                byte[] bytes = GZIP.compressString(data);
                return bytes;
            }
            catch(Exception e)
            {
                Debug.LogError("compression exception: " + e.Message);
            }

            return null;
        }

        private void processResponse(object res)
        {
            var data = res as JsonData;
            // A reply without t leaves the stored next-send time unchanged. FULL sends update the
            // full key, and every other type updates the resources key.
            if (data.hasOwnProperty( "t"))
            {
                if (_logType == SendLogType.FULL)
                {
                    _nextFullSendTimestamp = (int) data["t"];
                    Server.PlayerPrefsModifyHelper.SetInt(LOG_KEY_FULL_NEXT_SEND, _nextFullSendTimestamp);
                }
                else
                {
                    _nextResSendTimestamp = (int) data["t"];
                    Server.PlayerPrefsModifyHelper.SetInt(LOG_KEY_RESOURSES_NEXT_SEND, _nextResSendTimestamp);
                }
            }
        }
    }
}
