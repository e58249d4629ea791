/*
 * Level-complete model that adds only close to the window model lifecycle.
 */
using System;

namespace Kitchen
{
	public interface ILevelCompleteModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
