/*
 * Level-goals model that adds only close to the window model lifecycle.
 */
using System;

namespace Kitchen
{
	public interface ILevelGoalsModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
