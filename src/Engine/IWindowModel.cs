/*
 * Observable window model that adds init and destroy lifecycle calls.
 */
using System;

namespace Engine
{
	public interface IWindowModel : IObservable
	{
		void init();

		void destroy();
	}
}
