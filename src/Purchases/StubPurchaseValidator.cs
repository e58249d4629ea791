/*
 * IPurchaseValidator that contacts no server. A ping reports null and every validation reports
 * RESULT_VALID_PURCHASE. Each reply comes after a random 0.1–0.5 s delay run on the coroutine
 * host, so callers still see an asynchronous answer. init and updateSignature only store their
 * arguments.
 */
using System.Collections;
using UnityEngine;
using Engine;

namespace Purchases
{
	public class StubPurchaseValidator : IPurchaseValidator
	{
		private readonly ICoroutineHost _coroutineHost;
        private string _userId;
        private string _callbackUrl;
        private string _sign;
		
		public StubPurchaseValidator(Engine.ICoroutineHost coroutineHost)
		{
			_coroutineHost = coroutineHost;
		}
		
        public void init(string userId, string callbackUrl)
        {
            _userId = userId;
            _callbackUrl = callbackUrl;
        }

        public void updateSignature(string signatureKey)
        {
            _sign = signatureKey;
        }
		
		public void PingValidationServer(System.Action<string> resultHandler)
		{
			_coroutineHost.StartCoroutine(callHandlerWithDelay(() => resultHandler(null)));
		}

		public void ValidatePurchaseOnServer (PurchaseReceipt receipt, System.Action<PurchaseValidationResult> resultHandler)
		{
			_coroutineHost.StartCoroutine(callHandlerWithDelay(() => resultHandler(new PurchaseValidationResult(PurchaseValidationResult.RESULT_VALID_PURCHASE))));
		}
		
		/// <summary>
		/// Waits one random interval, then invokes the action if it is not null.
		/// </summary>
		private IEnumerator callHandlerWithDelay(System.Action resultHandler)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
			
			if(resultHandler != null)
			{
				resultHandler();
			}
		}
	}
}
