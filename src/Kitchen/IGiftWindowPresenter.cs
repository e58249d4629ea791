/*
 * Presenter exposing the connection state, a connect press that reports a bool through its
 * callback, and a close press with an openInvite flag.
 */
using System;

namespace Kitchen
{
	public interface IGiftWindowPresenter : Engine.IWindowPresenter
	{
		void connectFbPressed( Action<bool> callback);
		void closePressed(bool openInvite);

        bool isFbConnected { get; }
    }
}
