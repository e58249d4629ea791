/*
 * Max-item window contracts: the model offers close and the presenter takes close presses.
 */
using System;
using UnityEngine;
using Engine;
using kitchenLib;

namespace Kitchen
{
	public interface IMaxItemModel: IWindowModel, IObservable
	{	
		void close ();
	}

	public interface IMaxItemPresenter: IWindowPresenter
	{
		void closePressed ();
	}
}
