/*
 * Partial window model for the agreement popup, adding only close.
 */
using System;

namespace Kitchen
{
	public partial interface IAgreementPopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
