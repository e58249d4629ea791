/*
 * Tracks whether the game server is reachable and reports each change through OnChanged. After
 * Construct injects services and reads the request URL, init seeds the state from device
 * reachability, starts a polling coroutine and listens to HTTP responses. Any server response
 * marks the server reachable and restarts the ping interval. Otherwise, once more than PING_TIME
 * passes, the request URL is fetched with one-second timeouts and the outcome sets the state.
 */
using System.Collections;
using Engine;
using Engine.Net;
using Engine.Time;
using UnityEngine;
using Zenject;

namespace Server
{
    public class CheckConnectionHelper : ICheckConnectionHelper
    {
        public static event ConnectionHelperEvent onConnectionChaged;

        /// <summary>
        /// Compared with differences of _timer.getTimer() values, so it is in that timer's units.
        /// </summary>
        private const int PING_TIME = 10000;
        /// <summary>
        /// Passed as both the total and the no-progress timeout of WWWHelper, which measures them
        /// in seconds of Time.time.
        /// </summary>
        private const int SERVER_RESPONSE_DELAY = 1;

        private ITime _timer;
        private ILog _log;
        private ICoroutineHost _coroutineHost;
        private FlashVars _flashVars;
        private IHTTPService _httpService;
        private IReachability _reachability;

        private string _host = string.Empty;
        private string _currentConnectionType;
        private bool _isServerReachable;
        private int _lastCheckTime;

        public System.Action<string, object, object> OnChanged { get; set; }
        public bool isServerReachable { get { return _isServerReachable; } }

        [Inject]
        public void Construct(ILog log, ITime timer, ICoroutineHost coroutineHost, FlashVars flashVars,
            IHTTPService httpService, IReachability reachability)
        {
            _timer = timer;
            _log = log;
            _coroutineHost = coroutineHost;
            _flashVars = flashVars;
            _httpService = httpService;
            _reachability = reachability;

            _host = _flashVars.getVar(FlashVars.REQUEST_URL, null).ToString();
        }

        public void init()
        {
            updateReachability(_reachability.isOnline());
            _coroutineHost.StartCoroutine(checkServerReachability());
            _httpService.onServerResponse += result =>
            {
                _log.log("REACHABILITY_UPDATED_FROM_RESPONSE");
                _lastCheckTime = _timer.getTimer();
                updateReachability(true);
            };
        }

        private IEnumerator checkServerReachability()
        {
            _lastCheckTime = _timer.getTimer();
            _log.log("REACHABILITY_COROUTINE_STARTED");
            while (true)
            {
                yield return null;
                int time = _timer.getTimer();
                // Checked every frame; a server response resets _lastCheckTime, so pings happen
                // only after a quiet period.
                if (time - _lastCheckTime > PING_TIME)
                {
                    _lastCheckTime = _timer.getTimer();
                    _log.log("CHECK_REACHABILITY_BY_TIME");
                    // yield return waits for the request coroutine to finish, so checks never
                    // overlap. An empty or null error means reachable, and a timeout message or
                    // request error means unreachable.
                    yield return _coroutineHost.StartCoroutine(WWWHelper.loadAccountingTimeout(_host, SERVER_RESPONSE_DELAY, SERVER_RESPONSE_DELAY,
                            (s, www) => { updateReachability(string.IsNullOrEmpty(s)); }));
                }
            }
        }

        private void updateReachability(bool isReachable)
        {
            // OnChanged is raised only on a real change, with the new state as its third argument.
            if (isReachable != _isServerReachable)
            {
                _isServerReachable = isReachable;
                WindowModelHelper.safeCall(OnChanged, "ConnectionEvent", null, _isServerReachable);
             
            }
        }
    }
}
