/*
 * Periodically pushes locally stored progress to the server and applies the server's reply. A
 * coroutine waits SYNC_TIME seconds; restartSyncTime then re-arms it and, when canSend holds,
 * sends the progress and last level through the server facade. A flash-vars update resets the
 * interval, enables sending by setting the zero-package flag, and tries to sync at once. Level
 * start and end events block sending during play and can trigger a sync at level end. A successful
 * reply feeds returned user data into LocalDataManager and raises the static events.
 */
using app;
using Engine;
using Engine.Net;
using LitJson;
using Net;
using Social;
using System;
using UnityEngine;
using utils;
using Zenject;

namespace Server
{
    public class SyncProgressManager : ISyncProgressManager
    {
        private const string TAG_USER_DATA = "ud";
        private const string TAG_PROGRESS = "p";
        private const string TAG_LEVEL = "c";

        private const int DEBUG_MODE = 0;

        /// <summary>
        /// Seconds between syncs. It starts at the minimum and is replaced from flash vars on each
        /// flashVarsUpdated event.
        /// </summary>
        private int SYNC_TIME = AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS;

        private IServerFacade _serverFacade;
        private FlashVars _flashVars;
        private ICoroutineHost _coroutineProvider;
        private ILog _log;

        private bool _isPlaying;
        /// <summary>
        /// Set only on flashVarsUpdated, so canSend stays false and nothing is sent until the first
        /// such event.
        /// </summary>
        private bool _zeroPackageSent;
        private bool _isLevelEndSyncEnabled;

        private Coroutine _timerCoroutine;
        private bool _userDataWasUpdated;

        public SyncProgressManager() { }

        /// <summary>
        /// Zenject calls this after construction; the two subscriptions route flash-vars, level and
        /// logout events into this instance.
        /// </summary>
        [Inject]
        public void Construct(ILog log, Net.IServerFacade serverFacade, FlashVars flashVars, ISocialManager sManager, ICoroutineHost coroutineProvider)
        {
            Game.instance.OnChanged += onFlashVarsUpdateHandler;
            SocialManager.OnLogout += onLogoutHandler;

            _log = log;
            _serverFacade = serverFacade;
            _flashVars = flashVars;
            _coroutineProvider = coroutineProvider;
        }

        private void onFlashVarsUpdateHandler(string type, object arg2, object arg3)
        {
            switch(type)
            {
                case "flashVarsUpdated":
                    // arg2 counts only when it is a bool; any other value, including null, is
                    // taken as false.
                    _userDataWasUpdated = arg2 != null && arg2 is bool ? (bool)arg2 : false;

                    // Falls back to 30 seconds when the var is missing, and any value under the
                    // minimum is raised to the minimum.
                    SYNC_TIME = int.Parse(_flashVars.getVar(FlashVars.SECONDS_TO_MARGE_PROGRESS, 30).ToString());
                    // A missing MERGE_AFTER_LVL_END counts as disabled.
                    _isLevelEndSyncEnabled = int.Parse(_flashVars.getVar(FlashVars.MERGE_AFTER_LVL_END, 0).ToString()) == 1;
                    if (SYNC_TIME < AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS)
                    {
                        SYNC_TIME = AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS;
                    }

                    // Starts a fresh timer; restartSyncTime below replaces it again and may sync
                    // right away.
                    updateTimerDelay();

                    // Marking progress as changed and the zero package as sent lets canSend pass,
                    // so this update syncs immediately when the other conditions hold.
                    LocalDataManager.progressDataChanged = _zeroPackageSent = true;
                    restartSyncTime();
                    break;

                case "INGAME_START":
                    onLevelStart();
                    break;

                case "INGAME_END":
                    onLevelEnd();
                    break;
            }
        }

        private void updateTimerDelay()
        {
            if (_timerCoroutine != null)
            {
                _coroutineProvider.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
            }

            _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(SYNC_TIME));
        }

        // Timer coroutine
        private System.Collections.IEnumerator syncTimer(int delayTime)
        {
            // A one-shot wait. restartSyncTime, reached through onTicHandler, starts the next
            // wait, which makes the timer repeat.
            yield return new WaitForSeconds(delayTime);

            onTicHandler();
        }

        public void onLevelStart()
        {
            _isPlaying = true;
        }

        private void onLevelEnd()
        {
            _isPlaying = false;

            // Syncing after a level happens only when MERGE_AFTER_LVL_END was 1 in the latest
            // flash vars.
            if (_isLevelEndSyncEnabled)
            {
                restartSyncTime();
            }
        }

        private void onLogoutHandler()
        {
            // Level-end sync is disabled only when a timer was running. After logout the timer
            // stays stopped until init or a flash-vars update restarts it.
            if (_timerCoroutine != null)
            {
                _coroutineProvider.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
                _isLevelEndSyncEnabled = false;
            }
        }

        public void init()
        {
            _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(SYNC_TIME));
        }

        private void onTicHandler()
        {
            restartSyncTime();
        }

        private void restartSyncTime()
        {
            if (_timerCoroutine != null)
            {
                _coroutineProvider.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;

                _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(SYNC_TIME));
            }
            else
            {
                init();
            }

            // The timer is re-armed even when nothing is sent.
            if (canSend)
            {
                trySynchronizeProgress();
            }
        }

        /// <summary>
        /// Clears the changed flag before the request, and onSyncError does not set it back, so
        /// after a failure canSend stays false until something sets the flag again.
        /// </summary>
        private void trySynchronizeProgress()
        {
            //Send progress
            LocalDataManager.progressDataChanged = false;

            string progress = LocalDataManager.getProgress();
            var objL = LocalDataManager.getDataByKey(TAG_PROGRESS, TAG_LEVEL);
            // A missing level is sent as "0".
            var l = "0";
            if (objL != null)
            {
                l = objL.ToString();
            }
            _serverFacade.syncProgress(onSyncComplete, onSyncError, progress, l, DEBUG_MODE); //l (last level)
        }

        private void onSyncError(string obj)
        {
            _userDataWasUpdated = false;
            onError(obj);
        }

        private void onSyncComplete(object obj)
        {
            JsonData decorData = obj as JsonData;

            _log.log("[ PROGRESS SYNC SUCCESS ]");

            // A reply with ud passes the returned user data to updateProgress and updateAi, then
            // lets ProgressManagerHelper raise the update events. A reply without ud raises
            // onProgressUpdate directly, with the flag from the last flash-vars update.
            if (JsonDataAdapter.hasOwnProperty(decorData, TAG_USER_DATA))
            {
                _log.log("[ PROGRESS RESPONSE ] :: " + decorData[TAG_USER_DATA].ToJson());

                LocalDataManager.updateProgress(decorData[TAG_USER_DATA] as JsonData);
                LocalDataManager.updateAi(decorData[TAG_USER_DATA] as JsonData, false);

                ProgressManagerHelper.checkAfterProgressUpdate(decorData[TAG_USER_DATA] as JsonData, onProgressUpdate, onProgressUiUpdate);
            }
            else
            {
                _log.log("[ PROGRESS RESPONSE ] :: " + decorData.ToJson());

                //actions on progress update executed AFTER all updating
                onProgressUpdate(_userDataWasUpdated);
            }

            // Reset after either branch, so the flag applies only to the first sync that follows a
            // flash-vars update.
            _userDataWasUpdated = false;
        }

        public bool canSend
        {
            get
            {
                // Sending needs all five conditions: online, unsynced changes, a prior flash-vars
                // update, no level in play, and a non-empty session var.
                return Game.instance.isOnline && LocalDataManager.progressDataChanged && _zeroPackageSent && !_isPlaying 
                    && !System.String.IsNullOrEmpty(_flashVars.getVar(FlashVars.SESSION, null).ToString());
            }
        }

        /// <summary>
        /// The events are static, so their handlers are shared by every instance.
        /// </summary>
        public static event SyncProgressManagerEvent onProgressUpdate;
        public static event SyncProgressManagerErrorEvent onError;
        public static event SyncProgressManagerUiUpdateEvent onProgressUiUpdate;
    }
}
