/*
 * Unity component that routes engine log messages into a full log and non-empty resource-change
 * events into a resources log, and flushes both loggers on pause, focus loss, quit and destroy.
 * Each logger has its own LogConfiguration listing the files queued for upload. Any error, assert
 * or exception marks the current full log there, and every resource change marks the current
 * resources file. sendLogs hands the matching logger and configuration to SendLogController and
 * runs its upload as a coroutine.
 */
using System;
using LogSupport.helpers;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Debug = UnityEngine.Debug;

namespace LogSupport
{
    public class LogManager: MonoBehaviour
    {
        [Inject(Id="fullLogsLogger")]
        private readonly Logger _fullLogger;

        [Inject(Id="resLogsLogger")]
        private readonly Logger _resLogger;
        
        [Inject]
        private readonly Engine.Time.ITime _time;

        [Inject]
        private readonly Engine.FileSystem.IFileSystem _fileSystem;

        [Inject]
        private readonly SendLogController _sendLogController;
        
        private string _userId = "noId";
        private LogConfiguration _configuration;
        private LogConfiguration _configurationRes;
        
        private long _startTick;
        /// <summary>
        /// Static, so message numbering is shared by all LogManager instances; the count sets the
        /// header index and decides whether a blank-line separator comes first.
        /// </summary>
        private static int _messagesWritten;
        private static int _resMessagesWritten;
        
        public void Awake()
        {
            // An empty header makes Logger.writeLine return at once, so this call opens no file;
            // the resources call below does create the first resources log file.
            _fullLogger.writeLine(string.Empty, string.Empty, string.Empty);
            _resLogger.writeLine("initialize", string.Empty,null);
            
            // Subscribing before dumpSystemAndApplicationInfo routes its Debug.Log output through
            // handleLog into the full log.
            Application.logMessageReceived += handleLog;
            LocalDataManager.onUserResourseChanged.AddListener(onUserResourseChanged);
            
            // Start tick for the millisecond offsets in every header.
            _startTick = _time.getTimer();
            
            dumpSystemAndApplicationInfo();
            _configuration = new LogConfiguration(_fullLogger.getLogsFolder(), _fileSystem);
            _configuration.load();

            _configurationRes = new LogConfiguration(_resLogger.getLogsFolder(), _fileSystem);
            _configurationRes.load();
        }

        public Logger getFullLogsLogger()
        {
            return _fullLogger;
        }

        public Logger getResLogsLogger()
        {
            return _resLogger;
        }

        public void OnDestroy()
        {
            _fullLogger.flush();
            _resLogger.flush();
            
            Application.logMessageReceived -= handleLog;
            LocalDataManager.onUserResourseChanged.RemoveListener(onUserResourseChanged);
        }

        public void OnApplicationPause(bool isPaused)
        {
            // Flushing here writes out lines the codec may still hold in memory.
            if (isPaused)
            {
                _fullLogger.flush();
                _resLogger.flush();
            }
        }

        public void OnApplicationFocus(bool isFocused)
        {
            if (!isFocused)
            {
                _fullLogger.flush();
                _resLogger.flush();
            }
        }
        
        public void OnApplicationQuit()
        {
            _fullLogger.flush();
            _resLogger.flush();
        }

        public void setUserId(string id)
        {
            // A null or empty id is ignored, which keeps the previous id or the "noId" default.
            if (!String.IsNullOrEmpty(id))
            {
                _userId = id;
            }
        }


        private void onUserResourseChanged(string log)
        {
            // Empty messages are skipped. Each other change queues the current resources file for
            // upload and flushes cached lines before the new entry is written.
            if (log != string.Empty)
            {
                string breakLine = "\n\n";
                if (_resMessagesWritten == 0)
                {
                    breakLine = string.Empty;
                }

                long relativeTick = _time.getTimer() - _startTick;
                // Example: with 3 earlier messages and 1500 ms elapsed the header is
                // "\n\n3(resources), 1500ms:"; the first message has no leading blank lines.
                string header =
                    string.Format("{3}{0}({1}), {2}ms:", _resMessagesWritten,
                        "resources", relativeTick, breakLine);
                
                _configurationRes.addLog(_resLogger.getFileName());
                _resLogger.flush();
          
                _resLogger.writeLine(header, log,null);
                _resMessagesWritten++;
            }
        }

        private void handleLog(string condition, string stacktrace, LogType type)
        {
            string breakLine = "\n\n";
            if (_messagesWritten == 0)
            {
                breakLine = string.Empty;
            }

            long relativeTick = _time.getTimer() - _startTick;
            string header =
                string.Format("{3}{0}({1}), {2}ms:", _messagesWritten,
                    type, relativeTick, breakLine);

            // Plain Log messages drop their stack trace, which StacktraceWriter then records as
            // the empty marker. Warnings keep theirs. Every other type, such as errors, asserts
            // and exceptions, also queues the current full log for upload.
            if (type == LogType.Log)
            {
                stacktrace = string.Empty;
            }
            else if (type != LogType.Warning)
            {
                markCurrentFullLogToSend();
            }
        
            _fullLogger.writeLine(header, condition,stacktrace);
            _messagesWritten++;
        }

        public void markCurrentFullLogToSend()
        {
            // Queues the current full log file name, flushes it so its content reaches disk, and
            // deletes the persisted next-send timestamps.
            _configuration.addLog(_fullLogger.getFileName());
            _fullLogger.flush();
            SendLogController.resetSendTimes();
        }
        
        public Engine.AsyncProcess sendLogs(SendLogController.SendLogType logType = SendLogController.SendLogType.FULL)
        { 
            Engine.AsyncProcess res = new Engine.AsyncProcess();
            // FULL uses the full logger and its configuration; any other type, NONE included, uses
            // the resources pair.
            if (logType == SendLogController.SendLogType.FULL)
            {
                _sendLogController.setup(_fullLogger, _configuration, _userId, logType);
            }
            else
            {
                _sendLogController.setup(_resLogger, _configurationRes, _userId, logType);
            }
            
            // Cellular upload is allowed for every type except FULL. The returned AsyncProcess is
            // marked done by the coroutine when it finishes or discards the send.
            StartCoroutine(_sendLogController.sendLogs(res, logType != SendLogController.SendLogType.FULL));
            return res;
        }

        private void dumpSystemAndApplicationInfo()
        {
            // Format slots are not in argument order: slots 20 to 23 (operating system, sandbox
            // type, cache path, language) come after the screen size, so a new field must match
            // both its index and its argument position.
            Debug.Log(string.Format(
              "Application:\n" +
              "  bundleIdentifier: {0}\n" +
              "  appVersion: {1}\n" +
              "  unityVersion: {2}\n" +
              "  genuine: {3}\n" +
              "  genuineCheckAvailable: {4}\n" +
              "  sandboxType: {21}\n" +
              "  cachePath: {22}\n" +
              "Platform:\n" +
              "  platform: {5}\n" +
              "  deviceModel: {6}\n" +
              "  operatingSystem: {20}\n" +
              "  deviceName: {7}\n" +
              "  deviceType: {8}\n" +
              "  processorCount: {9}\n" +
              "  processorType: {10}\n" +
              "  systemMemorySize: {11}\n" +
              "  graphicsDeviceID: {12}\n" +
              "  graphicsDeviceName: {13}\n" +
              "  graphicsDeviceVendor: {14}\n" +
              "  graphicsDeviceVendorID: {15}\n" +
              "  graphicsDeviceVersion: {16}\n" +
              "  graphicsMemorySize: {17}\n" +
              "  screenSize = {18}x{19}\n" +
              "  systemLanguage = {23}",
              Application.identifier,
              Application.version,
              Application.unityVersion,
              Application.genuine,
              Application.genuineCheckAvailable,

              Application.platform,
              SystemInfo.deviceModel,
              SystemInfo.deviceName,
              SystemInfo.deviceType,
              SystemInfo.processorCount,
              SystemInfo.processorType,
              SystemInfo.systemMemorySize,
              SystemInfo.graphicsDeviceID,
              SystemInfo.graphicsDeviceName,
              SystemInfo.graphicsDeviceVendor,
              SystemInfo.graphicsDeviceVendorID,
              SystemInfo.graphicsDeviceVersion,
              SystemInfo.graphicsMemorySize,
              Screen.width,
              Screen.height,
              SystemInfo.operatingSystem,
              Application.sandboxType,
              Application.temporaryCachePath,
              Application.systemLanguage
            ));
        }
    }
}
