/*
 * Polls the server for resources accrued to this device and applies them. A request goes out only
 * when the device is online and the current Unix time is past a next-send timestamp, which the
 * server returns and PlayerPrefs keeps across runs. The server reply decides what follows: apply
 * resources and ask again, ask again at once, or retry once after a fixed delay through a
 * coroutine timer. _status is sent with each request and becomes 1 after the first reply whose e
 * code is 0 or 1.
 */
using System.Collections;
using Engine;
using Engine.Guid;
using Engine.Net;
using Engine.Time;
using LitJson;
using Net;
using UnityEngine;
using utils;
using Reachability = Engine.Net.Reachability;

namespace LogSupport
{
    public class ResourcesAccruingController : IResourcesAccruingController
    {
        private const string ASK_RESOURCES_KEY_NEXT_SEND = "ASK_RESOURSES_KEY_NEXT_SEND";
        private string _deviceID = "noId";
        private readonly ICoroutineHost _coroutineHost;
        private readonly IServerFacade _serverFacade;
        private readonly IReachability _reachability;
        private readonly ITime _time;
        private readonly IUserGuidProvider _guidProvider;
        private int _status;
        private int _nextSendTimestamp;
        private Coroutine _timerCoroutine;

        public ResourcesAccruingController(IUserGuidProvider guidProvider,  
                                           ITime time, 
                                           IReachability reachability,
                                           IServerFacade serverFacade,
                                           ICoroutineHost coroutineHost)
        {
            _guidProvider = guidProvider;
            _time = time;
            _coroutineHost = coroutineHost;
            _serverFacade = serverFacade;
            _reachability = reachability;

            _deviceID = _guidProvider.getGuid();
            // A missing key gives 0, which allowSendRequest treats as already due.
            _nextSendTimestamp = Server.PlayerPrefsModifyHelper.GetInt(ASK_RESOURCES_KEY_NEXT_SEND, 0);
        }

        public void init()
        {
            initialize();
        }
        
        private void initialize()
        {
            // On init the timer starts only when a timestamp was stored and has passed; a stored 0
            // does not start it, and nothing is sent right away.
            if (allowSendRequest && _nextSendTimestamp > 0)
            {
                startTimer();
            }
        }

        private void startTimer()
        {
            // Cancelling first keeps at most one pending timer.
            stopTimer();
            _timerCoroutine = _coroutineHost.StartCoroutine(syncTimer(AppConstants.TIME__POLLING_RESOURSES_FREQUENCY));
        }

        private void stopTimer()
        {
            if (_timerCoroutine != null)
            {
                _coroutineHost.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
            }
        }
        private IEnumerator syncTimer(int delayTime)
        {     
            // One-shot: it waits once, sends one request and ends; another wait comes only from a
            // later startTimer call.
            yield return new WaitForSeconds(delayTime);
            onTicHandler();
        }

        private void onTicHandler()
        {
            sendRequest();
        }
        
        public bool allowSendRequest
        {
            get
            {
                int unixTimeStamp = _time.unixTimeStamp();
                // Strictly later: if the stored value equals the current second, sending is not
                // yet allowed.
                return unixTimeStamp > _nextSendTimestamp;
            }
        }

        public void startPollingServer()
        {
            sendRequest();
        }
        
        private void sendRequest()
        {
            _coroutineHost.StartCoroutine(initRequest(new AsyncProcess()));
        }
        
        private IEnumerator initRequest(AsyncProcess ap)
        {
            ap.progress = 0;

            if (!_reachability.isOnline())
            {
                Debug.Log("send logs discarded by connection type");
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            if (!allowSendRequest)
            {
                Debug.LogFormat("ask resourses discarded by send time: unixTimeStamp={0}, _nextSendTimestamp={1}", _time.unixTimeStamp(), _nextSendTimestamp);
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            bool finished = false;
            bool isError = false;
            string errorTxt = "noError";

            // The callbacks only set flags; the loop below polls them once per frame until either
            // callback runs.
            _serverFacade.reachResourses((res) =>
            {
                finished = true;
                processResponse(res);

            }, (err) =>
            {
                finished = true;
                isError = true;
                errorTxt = err;
                
            }, _deviceID, _status.ToString());

            while (!finished)
            {
                yield return null;
            }

            // Errors are only logged; timestamp, status and timer stay as they were.
            if (isError)
            {
                Debug.LogFormat("Asking resourses discarded by error: error={0}", errorTxt);
            }

            ap.progress = 1f;
            ap.isDone = true;
        }

        public void processResponse(object res)
        {
            JsonData data = res as JsonData;
            // A status of 0 ends handling before the timestamp is stored, so the old next-send
            // time still applies.
            if (data.hasOwnProperty( "status"))
            {
                int status = (int)data["status"];
                if ( status == 0)
                {
                    Debug.LogFormat("Asking resourses discarded by server status : status={0}", status);
                    return;
                }
            }
            
            // A missing t stores 0, which allows the next request at once.
            _nextSendTimestamp = data.hasOwnProperty("t") ? (int) data["t"] : 0;
            Server.PlayerPrefsModifyHelper.SetInt(ASK_RESOURCES_KEY_NEXT_SEND, _nextSendTimestamp);
            
            if (data.hasOwnProperty("e"))
            {
                // Example: e = 0 with t in the future stores t, applies the resources and calls
                // sendRequest, but the time check drops that request until t passes; with t
                // missing, the request goes to the server straight away.
                switch ((int) data["e"])
                {
                    case 0:
                        stopTimer();
                        helpers.ResourcesAccruingHelper.updateUserResources(data);
                        _status = 1;
                        sendRequest();
                        break;
                    case 1:
                        stopTimer();
                        _status = 1;
                        sendRequest();
                        break;
                    case 2:
                        // e = 2 only rearms the delayed timer; any other e value, or no e, changes
                        // nothing further.
                        startTimer();
                        break;
                }
            }
        }
    }
}
