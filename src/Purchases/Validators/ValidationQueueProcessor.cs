/*
 * Drains the stored validation queue one entry at a time on a coroutine. Each pass takes the
 * oldest entry, rebuilds its PurchaseReceipt from JSON, asks the IPurchaseValidator and waits for
 * the reply before going on. A valid result calls the success callback with product id,
 * transaction id and sandbox flag, and an invalid result calls the fail callback. The entry is
 * deleted only after its callback returns without throwing, so an exception there leaves it for a
 * later pass. The loop ends once the queue is empty, and start can launch it again after that.
 */
using System.Collections;
using UnityEngine;

using Engine;
using externalLib;

namespace Purchases.Validators
{
    public class ValidationQueueProcessor : IValidationQueueProcessor
    {
        private readonly IValidationQueue _validationQueue;
        private readonly IPurchaseValidator _purchaseValidator;
        private readonly ICoroutineHost _coroutineHost;
        private readonly SandboxDetector _sandboxDetector;
        private readonly ILog _log;

        private System.Action<string, string, bool> _onSuccess;
        private System.Action<string, string> _onFail;

        /// <summary>
        /// True while the loop coroutine is running. It stops start from launching a second loop
        /// and is cleared by update when the queue empties.
        /// </summary>
        private bool _isStarted;

        public ValidationQueueProcessor(IValidationQueue validationQueue, IPurchaseValidator purchaseValidator, ICoroutineHost coroutineHost, ILog log, SandboxDetector sandboxDetector)
        {
            _validationQueue = validationQueue;
            _purchaseValidator = purchaseValidator;
            _coroutineHost = coroutineHost;
            _log = log;
            _sandboxDetector = sandboxDetector;
        }

        public void start()
        {
            if (!_isStarted)
            {
                _log.log("QueueProcessor: started");

                _isStarted = true;
                _coroutineHost.StartCoroutine(update());
            }
            else
            {
                _log.logWarning("QueueProcessor: already started");
            }
        }

        /// <summary>
        /// The callbacks are invoked without a null check. A throw from them is logged and the
        /// entry is kept.
        /// </summary>
        public void setCallbacks(System.Action<string, string, bool> success, System.Action<string, string> fail)
        {
            _onSuccess = success;
            _onFail = fail;
        }

        private IEnumerator update()
        {
            // One WaitForSeconds object is reused for the 1 s pause between entries.
            var waiter = new WaitForSeconds(1);

            while (true)
            {
                string commandToSend = _validationQueue.getFirstCommand();

                if (!string.IsNullOrEmpty(commandToSend))
                {
                    // Unity runs the nested IEnumerator to its end before this loop continues, so
                    // only one entry is in flight at a time.
                    yield return executeCommand(commandToSend);
                }
                else
                {
                    // Cleared before exiting so that a later start() can begin a new loop.
                    _isStarted = false;

                    _log.log("QueueProcessor: finished");

                    yield break;
                }

                yield return waiter;
            }
        }

        private IEnumerator executeCommand(string commandToSend)
        {
            PurchaseReceipt receipt;
            string productId;

            // Failing to read, deserialise or reach productId is logged, and the entry is left in
            // place.
            try
            {
                string json = _validationQueue.getCommandContent(commandToSend);

                receipt = json.ToObject<PurchaseReceipt>();

                // When deserialisation leaves ParsedPayload null, it is rebuilt before productId
                // is read from it.
                if (receipt.ParsedPayload == null)
                {
                    _log.logWarning("QueueProcessor: ParsedPayload lost and will be reparsed");

                    receipt.reparseLostPayload();
                }

                productId = receipt.ParsedPayload.ParsedJson.productId;
            }
            catch (System.Exception e)
            {
                _log.logException(e);

                yield break;
            }

            PurchaseValidationResult result = null;

            // The callback only stores the reply. The loop below polls for it.
            _purchaseValidator.ValidatePurchaseOnServer(
                receipt,
                res => result = res
                );

            // Checks once per frame until the validator has answered.
            while (result == null)
            {
                yield return null;
            }

            switch (result.type)
            {
                case PurchaseValidationResult.RESULT_VALID_PURCHASE:
                    try
                    {
                        // The sandbox flag comes from the raw Payload, not the parsed one.
                        bool isSandbox = _sandboxDetector.isSnadbox(receipt.Payload);

                        _onSuccess(productId, receipt.TransactionID, isSandbox);
                    }
                    catch (System.Exception e)
                    {
                        _log.logException(e);

                        break;
                    }

                    // Reached only if the success callback returned normally.
                    _validationQueue.removeElement(commandToSend);

                    _purchaseValidator.ValidatePurchaseOnServer(receipt, res => {});
                    
                    break;

                case PurchaseValidationResult.RESULT_INVALID_PURCHASE:
                    try
                    {
                        _onFail(productId, "invalid payment");
                    }
                    catch (System.Exception e)
                    {
                        _log.logException(e);

                        break;
                    }

                    // Reached only if the fail callback returned normally.
                    _validationQueue.removeElement(commandToSend);
                    
                    break;

                case PurchaseValidationResult.RESULT_TEST:
                    // Only logged. The entry stays on disk and is sent again on a later pass.
                    _log.logError(result.error);
                    break;
            }
        }
    }
}
