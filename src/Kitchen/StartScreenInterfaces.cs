/*
 * Start screen contracts: the model starts the game, closes, reports login state and logs in or
 * out; the presenter mirrors these and exposes its model.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IStartScreenModel: IWindowModel, IObservable
	{
		void close ();
		void startGame ();
		bool IsLoggedIn ();
		void LogIn ();
		void LogOut ();
	}

	public interface IStartScreenPresenter: IWindowPresenter
	{
		void LogIn ();
		void LogOut ();
		void StartGame ();
		IStartScreenModel model { get; }
	}
}
