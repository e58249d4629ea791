/*
 * Sends purchase and ping requests to a callback URL as signed POSTs and turns the server's JSON
 * "response.status" into results for the caller. init stores the user id and URL and subscribes to
 * game change events, so a "flashVarsUpdated" change can replace the user id. updateSignature
 * supplies the key used to sign every request, and init must run first so that _callbackUrl is
 * set. Validation maps status "0", "1" and "2" to the invalid, valid and already-processed
 * results. Parse failures, unknown statuses and communication errors all come back as RESULT_TEST
 * with an error text.
 */
using UnityEngine;

using Engine.Net;

namespace Purchases
{
	public class PurchaseValidator : IPurchaseValidator
	{
        /// <summary>
        /// Values sent under the key "t" so the server can tell which kind of request this is.
        /// </summary>
        const int PING_ACTION    = 0;
        const int BUY_ACTION     = 1;
        const int SUBSCRIBE_ACTION   = 2;
        const int TEST_MODE = 3;
        
        protected const string PLATFORM_IOS = "ios";
        protected const string PLATFORM_ANDROID = "android";
        
        /// <summary>
        /// Zenject fills these fields by injection after construction, so the constructor cannot
        /// use them.
        /// </summary>
        [Zenject.Inject] private readonly IURLRequestExecutor   _urlRequestExecutor;
        [Zenject.Inject] private readonly Engine.ILog           _log;
        [Zenject.Inject] private readonly FlashVars             _flashVars;

        private readonly string _platformId;

        private string _userId;
        private string _callbackUrl;
        /// <summary>
        /// Set by updateSignature and passed to RequestSigner for every request this class sends.
        /// </summary>
        private string _sign;

        public PurchaseValidator(string platformId)
        {
            _platformId = platformId;
        }

        /// <summary>
        /// Both values are read when a request is built, so this must run before
        /// PingValidationServer or ValidatePurchaseOnServer.
        /// </summary>
        public void init(string userId, string callbackUrl)
        {
            _userId = userId;
            _callbackUrl = callbackUrl;

            app.Game.instance.OnChanged += OnChanged;
        }
        
        public void updateSignature(string signatureKey)
        {
            _sign = signatureKey;
        }

        /// <summary>
        /// Only the "flashVarsUpdated" field is acted on. It reloads _userId from the flash vars so
        /// that later validation requests send the current id. Every other field is ignored.
        /// </summary>
        private void OnChanged(string field, object o, object arg3)
        {
            switch (field)
            {
                case "flashVarsUpdated":
                    _userId = _flashVars.getVar(FlashVars.USER_ID).ToString();
                    break;
            }
        }

	    /// <summary>
	    /// Sends t=0 with device headers. On status "1" the handler receives string.Empty. On
	    /// status "0" it receives the server's message. On an empty status or a transport error it
	    /// receives an error text.
	    /// </summary>
	    public void PingValidationServer(System.Action<string> resultHandler)
        {
            _log.logFormat("Ping PlatformID={0}", _platformId);

            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                { "mobile-device", AppConstants.PLATFORM },
                { "mobile-device-version", Application.version },
            };
            
            URLRequest request = new URLRequest
            {
                url = _callbackUrl,
                method = HttpMethod.POST,
                data = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "t", PING_ACTION }
                },
                headers = headers,
            };
            
            // The signature is computed from request.data as it stands here and is then stored
            // under "md5", so every field must be added before this line.
            request.data["md5"] = RequestSigner.getRequestSignature(request.data, _sign);

            _urlRequestExecutor.excuteRequest(
                request,
                delegate(object result)
                {
                    var json = (string)result;

                    LitJson.JsonData resultObj = LitJson.JsonMapper.ToObject(json);
                    // Treats the parsed root as an object before it is indexed by key.
                    resultObj.SetJsonType(LitJson.JsonType.Object);

                    var status = resultObj["response"]["status"].ToString();

                    if (!string.IsNullOrEmpty(status))
                    {
                        if (status == "1")
                        {
                            resultHandler(string.Empty);
                        }
                        else if (status == "0")
                        {
                            resultHandler(string.Format("ping failed. server returned status: {0}, message: {1}", status, resultObj["response"]["message"]));
                        }
                    }
                    else
                    {
                        resultHandler("ping failed. error: undefined server response");
                    }
                },
                delegate(string error)
                {
                    resultHandler(string.Format("ping failed. communication error: {0}", error));
                });
        }

        /// <summary>
        /// Logs the receipt details, then sends one signed POST that carries the receipt JSON, its
        /// signature, the platform, user, device and app version. The server's status is then
        /// mapped to a PurchaseValidationResult for resultHandler.
        /// </summary>
        public void ValidatePurchaseOnServer (PurchaseReceipt receipt, System.Action<PurchaseValidationResult> resultHandler)
        {
            _log.log("----- TRY TO VALIDATE PURCHASE ON SERVER -----");
            _log.logFormat("PlatformID={0}", _platformId);
            _log.logFormat("Transaction={0}", receipt.TransactionID);
            _log.logFormat("Receipt={0}", receipt.ParsedPayload.Json);
            _log.logFormat("Signature={0}", receipt.ParsedPayload.Signature);
            _log.logFormat("UserId={0}", _userId);
            _log.logFormat("PurchaseState={0}", receipt.ParsedPayload.ParsedJson.purchaseState);
            
            // Sent below as "l", with -1 in its place when this lookup returns null.
            var lastSmallShot = LocalDataManager.getDataByKey("p", "c");
            
            // Subscription receipts are sent with action 2 and all other receipts with action 1.
            int type = receipt.isSubscription ? SUBSCRIBE_ACTION : BUY_ACTION;

            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                { "mobile-device", AppConstants.PLATFORM },
                { "mobile-device-version", Application.version },
            };
            
            URLRequest request = new URLRequest
            {
                url     = _callbackUrl,
                method  = HttpMethod.POST,
                data    = new System.Collections.Generic.Dictionary<string, object>(),
                headers = headers,
            };
            // Arguments alternate key then value. "a" is the INSTALL_TIME player pref as a string,
            // with 0 when it is not set.
            Engine.Utils.addKeyValues(request.data, "a", Server.PlayerPrefsModifyHelper.GetInt(AppConstants.INSTALL_TIME, 0).ToString(),
                "t", type, "d", receipt.ParsedPayload.Json, "p", _platformId, "s", receipt.ParsedPayload.Signature,
                "w", _userId, "e", SystemInfo.deviceUniqueIdentifier, "v", Application.version,
                "l", lastSmallShot ?? -1);

            request.data["md5"] = RequestSigner.getRequestSignature(request.data, _sign);

            _urlRequestExecutor.excuteRequest(
                request,
                delegate(object result)
                {
                    PurchaseValidationResult validationResult;

                    string status;

                    // Parsing is wrapped so that a malformed reply still produces a result. The
                    // status becomes a "PARSING_EXCEPTION: ..." string, which reaches the default
                    // case below and is reported as RESULT_TEST.
                    try
                    {
                        var json = (string) result;

                        LitJson.JsonData resultObj = LitJson.JsonMapper.ToObject(json);
                        resultObj.SetJsonType(LitJson.JsonType.Object);
                        status = resultObj["response"]["status"].ToString();
                    }
                    catch(System.Exception e)
                    {
                        _log.logException(e);
                        status = "PARSING_EXCEPTION: " + e;
                    }

                    // Example: status "2" gives RESULT_ALREADY_PROCESSED. Status "5" gives
                    // RESULT_TEST with "undefined server response: 5".
                    if (!string.IsNullOrEmpty(status))
                    {
                        switch (status)
                        {
                            case "0":   // invalid payment
                                validationResult = new PurchaseValidationResult(PurchaseValidationResult.RESULT_INVALID_PURCHASE);
                                break;
                            case "1":   // payment is valid
                                validationResult = new PurchaseValidationResult(PurchaseValidationResult.RESULT_VALID_PURCHASE);
                                break;
                            case "2":   // already processed
                                validationResult = new PurchaseValidationResult(PurchaseValidationResult.RESULT_ALREADY_PROCESSED);
                                break;
                            default:
                                validationResult = new PurchaseValidationResult(PurchaseValidationResult.RESULT_TEST, "undefined server response: " + status);
                                break;
                        }
                    }
                    else
                    {
                        validationResult = new PurchaseValidationResult(PurchaseValidationResult.RESULT_TEST, "undefined server response");
                    }

                    resultHandler(validationResult);
                },
                delegate(string error)
                {
                    // Transport failures are reported as RESULT_TEST as well, so the caller gets a
                    // result object from either of the executor's callbacks.
                    resultHandler(new PurchaseValidationResult(PurchaseValidationResult.RESULT_TEST, "communication error: " + error));
                });
        }
	}
}
