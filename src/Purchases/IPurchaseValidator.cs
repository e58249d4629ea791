/*
 * Declares a receipt validator set up with a user ID and callback URL, whose ping and validation
 * results arrive through handler callbacks rather than return values.
 */
using System;

namespace Purchases
{
	public interface IPurchaseValidator
	{
		void init (string userId, string callbackUrl);

		void updateSignature (string signatureKey);

		void PingValidationServer (Action<string> resultHandler);

		void ValidatePurchaseOnServer (PurchaseReceipt receipt, Action<PurchaseValidationResult> resultHandler);
	}
}
