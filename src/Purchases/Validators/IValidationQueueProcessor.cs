/*
 * Declares a queue processor that is started and reports through success and fail callbacks.
 */
using System;

namespace Purchases.Validators
{
	public interface IValidationQueueProcessor
	{
		void start ();

		void setCallbacks (Action<string, string, bool> success, Action<string, string> fail);
	}
}
