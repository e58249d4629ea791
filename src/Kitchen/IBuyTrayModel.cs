/*
 * Model exposing a TItem to buy, with a close that takes an optional result.
 */
using System;
using itemsLib;

namespace Kitchen
{
	public interface IBuyTrayModel : Engine.IWindowModel, Engine.IObservable
	{
		TItem item { get; }

		void close(object result = null);

		void buy();
	}
}
