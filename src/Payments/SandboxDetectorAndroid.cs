/*
 * Fetches the device's accounts once, in the constructor, as a single string from a Java helper's
 * getAccounts called with the current Unity activity. A tester account is detected when it occurs
 * as a substring of that string. isSnadbox ignores the receipt and returns the tester flag.
 */
using Purchases;
using UnityEngine;

namespace Payments
{
    public class SandboxDetectorAndroid : SandboxDetector
    {
        readonly Engine.ILog _log;
        private readonly string _deviceAccounts;
        bool _isTester;

        public SandboxDetectorAndroid(Engine.ILog log)
        {
            _log = log;
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jclass = new AndroidJavaClass("com.ixtatia.utils.AccountsAccess");
            _deviceAccounts = jclass.CallStatic<string>("getAccounts", currentActivity);
        }
        public bool isSnadbox(string receipt)
        {
            return _isTester;
        }
        /// <summary>
        /// Clears the flag first, then stops at the first matching account. A null or empty array
        /// leaves the flag false.
        /// </summary>
        public void setTesterAccount(string[] accounts)
        {
            _isTester = false;
            var count = accounts != null ? accounts.Length : 0;
            for(int i = 0; i < count; ++i)
            {
                addTesterAccount(accounts[i]);
                if(_isTester)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Does not reset the flag, so once set it stays true until setTesterAccount runs again.
        /// </summary>
        public void addTesterAccount(string account)
        {
            if (_deviceAccounts.Contains(account))
            {
                _log.logFormat("TESTER DETECTED: {0}", account);
                _isTester = true;
            }
        }
    }
}
