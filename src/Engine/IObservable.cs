/*
 * Exposes a settable change callback that takes a string and two objects.
 */
using System;

namespace Engine
{
	public interface IObservable
	{
		Action<string, object, object> OnChanged { get; set; }
	}
}
