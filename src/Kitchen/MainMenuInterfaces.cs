/*
 * Main menu window contracts: an observable model with shop and start-screen actions, a presenter
 * for floor and map navigation, fb login and a settable scrollDirection, and a view that shows,
 * deletes and scrolls maps using the shared ScrollMapDirection values.
 */
using System;
using UnityEngine;
using Engine;
using mapLib;

namespace Kitchen
{
	public enum ScrollMapDirection {None, Up, Down, NextMap, PrevMap, ToActiveFloor, CenterLevel};
	public interface IMainMenuModel: IWindowModel, IObservable
	{
		void openShop ();
		void ShowStartScreen();
	}
	public interface IMainMenuPresenter: IWindowPresenter
	{
		void prevFloor ();
		void nextFloor ();
		void activeFloor ();
		void prevMap ();
		void nextMap ();
		void mapScrollProgress (float progress);
		void fbLogin ();
		void fbLogOut ();
		void destroy ();
		void shopPressed ();
		int getLastOpenedFloor ();
		int getActiveFloorId ();
		ScrollMapDirection scrollDirection { set; get; }
		void ShowStartScreen();
	}

	public interface IMainMenuView: IWindowView
	{
		void showMap (TMap map, bool fromLowerFloor);
		void deleteCurrentMap ();
		/// <summary>
		/// When callers omit activeFloorIndex it arrives as -1, and the default comes from this
		/// declaration whenever the call is made through the interface type.
		/// </summary>
		void scrollMap (ScrollMapDirection scrollDirection, int activeFloorIndex = -1);
		void hideFbLogInButton ();
	}
}
