/*
 * Model for the start screen: login, logout and starting the game. Changes reach the presenter
 * through OnChanged, with the action name first and a bool as data. LogIn disables the buttons
 * before calling the social manager. On success it reports USER_LOGIN_CHANGED true, and on failure
 * it logs and turns the buttons back on. LogOut reports false at once.
 */
using System;
using app;
using Engine;
using Engine.Localization;
using Net;
using Social;
using UnityEngine;

namespace Kitchen {
	public class StartScreenAction {
		public const string USER_LOGIN_CHANGED = "userLoginChanged";
		public const string TOGGLE_BUTTONS_INTERACTIBILITY = "toggleButtonsInteractibility";
	}

	public class StartScreenModel : IStartScreenModel {
		private readonly IUIManager _uiManager;
		private readonly ISocialManager _socialManager;
		private readonly ILibrary _library;
		private readonly ILog _log;
		
		#region IWindowModel impl
		public string error { get; private set; }
		public Action<string, object, object> OnChanged { get; set; }
		#endregion

		public StartScreenModel(IUIManager uiManager, ISocialManager socialManager, ILog log, ILibrary library) {
			_uiManager = uiManager;
			_socialManager = socialManager;
			_log = log;
			_library = library;
		}

		public bool IsLoggedIn() {
			return _socialManager.isLoggedIn;
		}

		public void LogIn() {
			ModelUpdated(StartScreenAction.TOGGLE_BUTTONS_INTERACTIBILITY, false);
			_socialManager.login(result => {
				// On success the buttons are not re-enabled here; only the login-changed action is
				// sent.
				if (result) {
					ModelUpdated(StartScreenAction.USER_LOGIN_CHANGED, true);
					return;
				}

				_log.logError(" -- Cannot log in ! --");
				ModelUpdated(StartScreenAction.TOGGLE_BUTTONS_INTERACTIBILITY, true);
			});
		}

		public void startGame() {
			Game.instance.showStartWindowClosed(this);
		}

		public void LogOut() {
			_socialManager.logout();
			ModelUpdated(StartScreenAction.USER_LOGIN_CHANGED, false);
		}

		/// <summary>
		/// data becomes OnChanged's second argument, which the presenter casts to bool.
		/// </summary>
		private void ModelUpdated(string action, object data = null) {
			WindowModelHelper.safeCall(OnChanged, action, data);
		}

		#region IWindowModel impl

		public void init() {
			
		}

		public void destroy() {
			
		}

		public void close() {
			
			_uiManager.closeWindow(this);
		}

		#endregion
	}
}
