/*
 * Open-blockpost window contracts: the model closes with a cancel flag, and the presenter's next
 * press carries an isShare flag.
 */
using System;
using UnityEngine;
using Engine;
using mapLib;
namespace Kitchen
{
	public interface IOpenBlockpostModel: IWindowModel, IObservable
	{	
		void close (bool isCanceled);
	}

	public interface IOpenBlockpostPresenter: IWindowPresenter
	{
		void closePressed ();
		void nextPressed (bool isShare);
	}
}
