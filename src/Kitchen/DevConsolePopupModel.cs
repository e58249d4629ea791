/*
 * Backs the developer console: advertising id display, tester registration, log sending, level win
 * and lose cheats, resource edits, tutorial toggle and server host selection. Most values live in
 * properties that raise OnChanged with the field name, old value and new value, and most do so
 * only when the value changes. Resource edits write both the local server user and the game user.
 * The host list is built on first read of hosts, then persisted in PlayerPrefs and pushed to
 * FlashVars when one is chosen.
 */
using System;
using System.Text;
using Engine;
using analytics;
using app;
using Engine.Guid;
using kitchenLib;
using LogSupport;
using LogSupport.helpers;
using Net;
using Purchases;
using Server;
using Social;
using UnityEngine;
using UnityEngine.Purchasing;
using externalLib;

namespace Kitchen
{
	public class DevConsolePopupModel: IDevConsolePopupModel {
		/// <summary>
		/// One selectable server host; isActive marks the host currently in use.
		/// </summary>
		public class HostInfo {
			public readonly string name, url;
			public bool isActive;

			public HostInfo() { }

			public HostInfo(
				string name, string url,
				bool isActive) {
				this.name = name;
				this.url = url;
				this.isActive = isActive;
			}
		}

		private readonly IUIManager _uiManager;
		private readonly ILog _log;
		private readonly ProgressTransfer _progressTransfer;
		private readonly FlashVars _flashVars;
		private readonly IAdvertisingIdentifierProvider _advertisingIdentifierProvider;
		private readonly IServerFacade _serverFacade;
		private readonly SandboxDetector _sandboxDetector;
		private readonly IUserGuidProvider _guidProvider;
		private readonly LogManager _logManager;


		/// <summary>
		/// Set by the level resource actions and checked in close.
		/// </summary>
		private bool _needToRefresh;

        private const string HOSTS_KEY = "HOSTS_KEY";

		public DevConsolePopupModel(
			IUIManager uiManager,
			ILog log,
			ProgressTransfer progressTransfer,
			FlashVars flashVars,
			IAdvertisingIdentifierProvider advertisingIdentifierProvider,
			IServerFacade serverFacade,
			SandboxDetector sandboxDetector,
			IUserGuidProvider guidProvider,
			LogManager logManager
			) {
			_uiManager = uiManager;
			_log = log;
			_progressTransfer = progressTransfer;
			_flashVars = flashVars;
			_advertisingIdentifierProvider = advertisingIdentifierProvider;
			_serverFacade = serverFacade;
			_sandboxDetector = sandboxDetector;
			_guidProvider = guidProvider;
			_logManager = logManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void close() {
			_uiManager.closeWindow(this, null);

			if (_needToRefresh) {
				_log.logError("NO REFRESH CODE");
			}
		}

		public void destroy() { }

		#region advertisingId
		public const string field_advertisingId = "advertisingId";
		private string _advertisingId = string.Empty;
		/// <summary>
		/// The async callback sets one of three states. An error shows error: plus the message,
		/// tracking off shows tracking disabled, and a real id is shown and enables tester
		/// registration. If the request cannot start at all, a fixed message is shown instead.
		/// </summary>
		public void init() {
			var succeed = _advertisingIdentifierProvider.getGuidAsync(
				(advertisingId, trackingEnabled, error) => {
					if (!string.IsNullOrEmpty(error)) {
						addAsTesterEnabled = false;
						this.advertisingId = "error: " + error;
					} else if (!trackingEnabled) {
						addAsTesterEnabled = false;
						this.advertisingId = "tracking disabled";
					} else {
						addAsTesterEnabled = true;
						this.advertisingId = advertisingId;
					}
				});

			if (!succeed) {
				addAsTesterEnabled = false;
				this.advertisingId = "can't to get idfa";
			}

			// The log name combines the user guid with the full log file name, and sendLog copies
			// it.
			logName = LogExternalNameBuilder.getExternalName(_guidProvider.getGuid(), _logManager.getFullLogsLogger().getFileName());
		}

		/// <summary>
		/// Fetches the id again and does nothing on error or disabled tracking. On server success
		/// it records the id with the sandbox detector and turns the button off.
		/// </summary>
		public void addAsTester() {
			_advertisingIdentifierProvider.getGuidAsync(
				(advertisingId, trackingEnabled, error) => {
					if (!string.IsNullOrEmpty(error)) {
						return;
					}
					if (!trackingEnabled) {
						return;
					}

					_serverFacade.registerTester(
						(res) => {
							_log.log("REGISTER_TESTER: success");
							_sandboxDetector.addTesterAccount(advertisingId);
							addAsTesterEnabled = false;
						},
						(err) => {
							_log.log("REGISTER_TESTER: fail");
						},
						advertisingId);
				});
		}

		public string advertisingId {
			get { 
				return _advertisingId;
			}
			set {
				_log.log("set advId=" + value);
				// Every assignment is logged, but OnChanged fires only when the text differs.
				if (_advertisingId != value) {
					string old = _advertisingId;
					_advertisingId = value;
					WindowModelHelper.safeCall(OnChanged, field_advertisingId, old, _advertisingId);
                }
            }
        }
		#endregion // advertisingId

		#region addAsTesterEnabled
		public const string field_addAsTesterEnabled = "addAsTesterEnabled";
		private bool _addAsTesterEnabled;
		public bool addAsTesterEnabled {
			// Stays false whenever the sandbox detector reports a sandbox, whatever was stored.
			get { return _addAsTesterEnabled && !_sandboxDetector.isSnadbox(String.Empty); }
			set {
				if (_addAsTesterEnabled != value) {
					bool old = _addAsTesterEnabled;
					_addAsTesterEnabled = value;
					WindowModelHelper.safeCall(OnChanged, field_addAsTesterEnabled, old, _addAsTesterEnabled);
				}
			}
		}

		#endregion

		#region logName

		public string logName {
			get;
			private set;
		}

		/// <summary>
		/// Copies the log name to the clipboard and marks the current full log to be sent.
		/// </summary>
		public void sendLog() {
			UniClipboard.SetText(logName);
			_logManager.markCurrentFullLogToSend();
		}


		#endregion // logName

		#region cheats

		/// <summary>
		/// Nothing happens and the window stays open when no TKitchen instance exists.
		/// </summary>
		public void win() {
			if (TKitchen.instance != null) {
				TKitchen.instance.CheatLevelWin();
				_uiManager.closeWindow(this, null);
			}
		}

		public void lose() {
			if (TKitchen.instance != null) {
				TKitchen.instance.CheatLevelLose();
				_uiManager.closeWindow(this, null);
			}
		}

        /// <summary>
        /// goldToAdd, moneyToAdd and keysToAdd are added to both the local server user and the game
        /// user. A zero amount is skipped.
        /// </summary>
        public void addResource(string kind) {
            switch (kind) {
                case "gold":
                    if (goldToAdd!=0) {
                        Server.LocalServer.instance.user.addGold(goldToAdd);
                        Game.instance.user.gold += goldToAdd;
                    }
                    break;

                case "money":
                    if (moneyToAdd!=0) {
                        Server.LocalServer.instance.user.addMoney(moneyToAdd);
                        Game.instance.user.money += moneyToAdd;
                    }
                    break;

                case "keys":
                    if (keysToAdd!=0) {
                        Server.LocalServer.instance.user.addKeys(keysToAdd);
                        Game.instance.user.starKeys += keysToAdd;
                    }
                    break;

                case "level":
                    _needToRefresh = true;
                    _log.logFormat("set {0}: {1}", kind, passedLevel);
                    _log.logError("level are not supported yet");
                    break;
            }
        }

        /// <summary>
        /// The same fields serve as absolute values here. A zero value leaves the resource as it
        /// is.
        /// </summary>
        public void setResource(string kind) {
            switch (kind) {
                case "gold":
                    if (goldToAdd!=0) {
                        Server.LocalServer.instance.user.setGold(goldToAdd);
                        Game.instance.user.gold = goldToAdd;
                    }
                    break;

                case "money":
                    if (moneyToAdd!=0) {
                        Server.LocalServer.instance.user.setMoney(moneyToAdd);
                        Game.instance.user.money = moneyToAdd;
                    }
                    break;

                case "keys":
                    if (keysToAdd!=0) {
                        Server.LocalServer.instance.user.setKeys(keysToAdd);
                        Game.instance.user.starKeys = keysToAdd;
                    }
                    break;

                case "goLevel":
                    _needToRefresh = true;
                    _log.logFormat("set {0}: {1}", kind, passedLevel);
                    _log.logError("level are not supported yet");
                    break;
                case "level":
                    _needToRefresh = true;
                    _log.logFormat("set {0}: {1}", kind, passedLevel);
                    _log.logError("level are not supported yet");
                    break;
            }
        }
		#endregion

		#region resources

		#region goldToAdd
		public const string field_goldToAdd = "goldToAdd";
		private int _goldToAdd;
		public int goldToAdd {
			get {
				return _goldToAdd;
			}
			set {
				if (_goldToAdd != value) {
					int old = _goldToAdd;
					_goldToAdd = value;
					WindowModelHelper.safeCall(OnChanged, field_goldToAdd, old, _goldToAdd);
				}
			}
		}
		#endregion // goldToAdd

		#region moneyToAdd
		public const string field_moneyToAdd = "moneyToAdd";
		private int _moneyToAdd;
		public int moneyToAdd {
			get {
				return _moneyToAdd;
			}
			set {
				if (_moneyToAdd != value) {
					int old = _moneyToAdd;
					_moneyToAdd = value;
					WindowModelHelper.safeCall(OnChanged, field_moneyToAdd, old, _moneyToAdd);
				}
			}
		}
		#endregion // moneyToAdd

		#region keysToAdd
		public const string field_keysToAdd = "keysToAdd";
		private int _keysToAdd;
		public int keysToAdd {
			get {
				return _keysToAdd;
			}
			set {
				if (_keysToAdd != value) {
					int old = _keysToAdd;
					_keysToAdd = value;
					WindowModelHelper.safeCall(OnChanged, field_keysToAdd, old, _keysToAdd);
				}
			}
		}
		#endregion // keysToAdd

		#endregion // resources

		#region lvl

		public const string field_passedLevel = "passedLevel";
        private int _passedLevel;

        public int passedLevel {
            get {
                return _passedLevel;
            }
            set {
                if (_passedLevel != value) {
                    int old = _passedLevel;
                    _passedLevel = value;
                    WindowModelHelper.safeCall(OnChanged, field_passedLevel, old, _passedLevel);
                }
            }
        }

		#endregion // lvl

		#region progress
		public void copyProgressToClipboard() {
			if (_progressTransfer != null) {
				_progressTransfer.copyProgressToClipboard();
			}
		}
		#endregion // progress


		#region TUTORIAL

		public void changeTutorialState(bool state) {
			Game.instance.enableTutorial = state;
		}

		#endregion // TUTORIAL

		#region HOSTS
		public const string field_hosts = "hosts";
		private HostInfo[] _hosts;

		/// <summary>
		/// Expects _hosts already loaded through the hosts getter. Every host whose name matches is
		/// marked active, and the first active one's url goes to FlashVars. The list is then saved,
		/// and reassigning hosts raises OnChanged.
		/// </summary>
		public void setActiveHost(string name) {
			_log.logFormat("HOST_SELECTED: {0}", name);
			for (int i = 0; i < _hosts.Length; i++) {
				_hosts[i].isActive = name == _hosts[i].name;
			}
			var activeHost = Array.Find(_hosts, x => x.isActive);
			if (activeHost != null) {
				_flashVars.updateHost(activeHost.url);
			}

			saveHostSettings();
			hosts = _hosts;
		}

		private void saveHostSettings() {
			// The whole array, including the active flags, is stored as JSON under HOSTS_KEY.
			var currentHosts = Json.ToJson(_hosts, false, false);

			PlayerPrefs.SetString(HOSTS_KEY, currentHosts);
		}

		private void initHosts() {
                        _hosts = new[] {
					new HostInfo("dev", "https://dev.game.example", false),
					new HostInfo("prod", "https://prod.game.example", false),
					new HostInfo("test2", "https://test2.game.example", false)
				};

			// A saved list replaces the three built-in hosts.
			var currentHostSettings = Server.PlayerPrefsModifyHelper.GetString(HOSTS_KEY, string.Empty);
			if (!string.IsNullOrEmpty(currentHostSettings)) {
				_hosts = Json.ToObject<HostInfo[]>(currentHostSettings);
			}

			// Active flags are recomputed from the request URL, so a host is active when that URL
			// starts with its url, whatever flag was saved.
			var currentHost = _flashVars.getVar(FlashVars.REQUEST_URL).ToString();
			for (int i = 0; i < _hosts.Length; i++) {
				_hosts[i].isActive = currentHost.StartsWith(_hosts[i].url);
			}
		}

		/// <summary>
		/// The first read builds the list through initHosts.
		/// </summary>
		public HostInfo[] hosts {
			get {
				if (_hosts == null) {
					initHosts();
                }
                return _hosts;
            }
			// Raises OnChanged on every assignment, even when the same array is set again.
			set {
				var old = _hosts;
				_hosts = value;
				WindowModelHelper.safeCall(OnChanged, field_hosts, old, _hosts);
        }
    }

		#endregion // HOSTS
    }
}
