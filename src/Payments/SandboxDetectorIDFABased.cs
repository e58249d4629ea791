/*
 * Decides tester status by comparing the device's advertising identifier, fetched asynchronously,
 * with the given accounts. A match counts only when the callback reports no error and tracking is
 * enabled. isSnadbox ignores the receipt and returns the flag that these callbacks set.
 */
using System;
using Purchases;
using UnityEngine;

namespace Payments
{
    public class SandboxDetectorIDFABased : SandboxDetector
    {
        readonly Engine.ILog _log;
        readonly Engine.Guid.IAdvertisingIdentifierProvider _advertisingIdentifierProvider;
        private bool _isTester;

        public SandboxDetectorIDFABased(Engine.ILog log, Engine.Guid.IAdvertisingIdentifierProvider advertisingIdentifierProvider)
        {
            _log = log;
            _advertisingIdentifierProvider = advertisingIdentifierProvider;
        }
        public bool isSnadbox(string receipt)
        {
            return _isTester;
        }
        /// <summary>
        /// The flag is cleared at once but can only be set when the callback runs, so isSnadbox
        /// returns false until then. The array length is taken before the async call, and a null
        /// array gives zero iterations.
        /// </summary>
        public void setTesterAccount(string[] accounts)
        {
            _isTester = false;
            var count = accounts != null ? accounts.Length : 0;
            _advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                    return;

                if (trackingEnabled)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        if (advertisingId == accounts[i])
                        {
                            _log.logFormat("TESTER DETECTED: {0}", accounts[i]);
                            _isTester = true;
                            break;
                        }
                    }
                }
            }
            );
        }

        /// <summary>
        /// Unlike setTesterAccount, this does not clear the flag first, so it can only add tester
        /// status.
        /// </summary>
        public void addTesterAccount(string account)
        {
            _advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                    return;

                if (trackingEnabled)
                {
                    if (advertisingId == account)
                    {
                        _log.logFormat("TESTER DETECTED: {0}", account);
                        _isTester = true;
                    }
                }
            }
            );
        }
    }
}
