using System;
using Engine;
using UnityEngine;

namespace LogSupport.Logs
{
    /// <summary>
    /// ILog on Unity's Debug log, which LogManager writes into the full log; resource lines go to
    /// the resource log through LocalDataManager's resource channel.
    /// </summary>
    public class Log : ILog
    {
        public void log(string text)
        {
            Debug.Log(text);
        }

        public void logResource(string text)
        {
            LocalDataManager.onUserResourseChanged.Invoke(text);
        }

        public void logFormat(string text, params object[] args)
        {
            Debug.LogFormat(text, args);
        }

        public void logWarning(string text)
        {
            Debug.LogWarning(text);
        }

        public void logWarningFormat(string text, params object[] args)
        {
            Debug.LogWarningFormat(text, args);
        }

        public void logError(string text)
        {
            Debug.LogError(text);
        }

        public void logErrorFormat(string text, params object[] args)
        {
            Debug.LogErrorFormat(text, args);
        }

        public void logException(Exception ex)
        {
            Debug.LogException(ex);
        }
    }
}
