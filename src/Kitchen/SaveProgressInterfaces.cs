/*
 * Save progress contracts: the model takes a reward XML node in setData, closes with a cancel flag
 * and connects, and the presenter takes the matching presses.
 */
using System;
using System.Xml;
using Engine;

namespace Kitchen
{
	public interface ISaveProgressModel: IWindowModel, IObservable
	{
		void close (bool isCanceled);
		void connect ();
		void setData (XmlNode rewardNode);
	}

	public interface ISaveProgressPresenter: IWindowPresenter
	{
		void closePressed ();
		void connectPressed ();
	}
}
