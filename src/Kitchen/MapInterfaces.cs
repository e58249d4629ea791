/*
 * Map window contracts: the model offers backToMenu, the presenter takes back presses, and the
 * view adds nothing to IWindowView.
 */
using System;
using UnityEngine;
using Engine;
using LitJson;
using utils;
using Models;

namespace Kitchen
{
	public interface IMapModel: IWindowModel, IObservable
	{	
		void backToMenu();
	}

	public interface IMapPresenter: IWindowPresenter
	{
		void backPressed ();
	}

	public interface IMapView: IWindowView
	{
	}
}
