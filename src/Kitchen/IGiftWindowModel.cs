/*
 * Window model whose close takes an openInvite flag.
 */
using System;
using Models;

namespace Kitchen
{
	public interface IGiftWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool openInvite);
	}
}
