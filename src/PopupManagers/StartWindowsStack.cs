using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using Kitchen;
using Models;

namespace PopupManagers
{
	/// <summary>
	/// The windows shown when the player reaches the map: each one the user's server data asks
	/// for is stacked, then they are shown in turn, the next one once the last has closed.
	/// </summary>
	public class StartWindowsStack
	{
		private readonly IUIManager _uiManager;
		private readonly IMUser _user;

		private readonly Stack<Func<Window>> _windows = new Stack<Func<Window>>();

		public StartWindowsStack(IUIManager uiManager, IMUser user)
		{
			_uiManager = uiManager;
			_user = user;
		}

		/// <summary>
		/// finished is called after the last window has closed, or at once when none is due.
		/// </summary>
		public IEnumerator start(Action finished)
		{
			fill();
			while (_windows.Count > 0)
			{
				yield return _windows.Pop()();
			}
			if (finished != null) finished();
		}

		/// <summary>
		/// Pushed in reverse order: the birthday's greeting shows first, then the daily bonus, the
		/// first offer, the tournament's results and the update's warning.
		/// </summary>
		private void fill()
		{
			_windows.Clear();
			// "su" is the seconds left before the game's update.
			if (_user.secondsToUpdate > 0)
			{
				_windows.Push(() =>
				{
					Window window = _uiManager.showWindow(typeof(WarningUpdateWindow), -1);
					((IWarningUpdateModel) window.model).seconds = _user.secondsToUpdate;
					return window;
				});
			}
			// "to" lists the players of the ended tournament and "uto" holds the player's own result.
			if (_user.appPlayersTourney != null && _user.appUserTourney != null)
			{
				_windows.Push(() => _uiManager.showWindow(typeof(ResultTourneyWindow), -1));
			}
			// The server asks for the first offer with "fe".
			if (_user.openFirstOffer && _user.firstOffer.Count > 0)
			{
				_windows.Push(() => _uiManager.showWindow(typeof(FirstOfferPopup), -1).setData(_user.firstOffer));
			}
			// "da" is an object with the current day while today's bonus is not taken, false after.
			if (_user.dailyBonusData != null && _user.dailyBonusData.IsObject)
			{
				_windows.Push(() => _uiManager.showWindow(typeof(TDailyBonusWindow), -1).setData(_user.dailyBonusData));
			}
			// "x" asks for the birthday's greeting: once.
			if (_user.needShowBDWin != 0)
			{
				_user.needShowBDWin = 0;
				_windows.Push(() => _uiManager.showWindow(typeof(THappyBirthdayWindow), -1));
			}
		}
	}
}
