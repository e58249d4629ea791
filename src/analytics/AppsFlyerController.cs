/*
 * Sends attribution events to AppsFlyer. Start initializes the SDK and hooks level completion and
 * Firebase token updates, and Construct hooks successful purchases. Non-sandbox purchases report
 * af_purchase with the product's currency and price. first_payment and af_level_achieved fire at
 * most once per install, guarded by PlayerPrefs keys. sendAgreeRequest posts an OpenGDPR access
 * request carrying the device advertising id through the static instance, and marks it sent only
 * after an HTTP success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Messaging;
using Net;
using Server;
using UnityEngine;
using Zenject;
using ModestTree;
using app;

namespace analytics
{
    public class AppsFlyerController : MonoBehaviour

    {
        private Purchases.IPurchasesManager _purchaseManager;
        
        private const string APPSFLAYER_API_TOKEN = "YOUR_APPSFLYER_API_TOKEN";
        
        /// <summary>
        /// Set in Start and cleared in OnDestroy. The static sendAgreeRequest needs it non-null to
        /// start its coroutine.
        /// </summary>
        private static AppsFlyerController _instance;

        private bool tokenSent = false;
        
        [Inject]
        public void Construct(Purchases.IPurchasesManager purchaseManager)
        {
            // The interface is cast to the concrete PurchasesManager to reach its success event,
            // so another implementation would fail here.
            _purchaseManager = purchaseManager;
            (_purchaseManager as Purchases.PurchasesManager).onPurchaseSucceeded.AddListener(onPurchaseDoneHandler);
        }

        private void Start()
        {
            _instance = this;
            ServerFacade.OnLevenComplete += onLevelCompleteHandler;
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID(AppConstants.BUNDLE_ID);
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
            AppsFlyer.enableUninstallTracking(AppConstants.BUNDLE_ID);

            FirebaseMessaging.TokenReceived += OnTokenReceived;
        }

        /// <summary>
        /// Forwards each Firebase messaging token to AppsFlyer as the uninstall-tracking token.
        /// </summary>
        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            AppsFlyer.updateServerUninstallToken(token.Token);
            Debug.LogFormat("AF : OnTokenReceived -> token = {0}", token.Token);
        }

        public void OnDestroy()
        {
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            _instance = null;
        }
        
        /// <summary>
        /// The mere presence of these keys marks one-time events as already sent; the stored value
        /// is not read.
        /// </summary>
        private const string SINGLE_EVENT_KEY_firstPayment = "SINGLE_EVENT_KEY_firstPayment";
        private const string SINGLE_EVENT_KEY_thirdLevelCompleted = "SINGLE_EVENT_KEY_thirdLevelCompleted";
        private const string SINGLE_EVENT_KEY_agreeRequestSent = "SINGLE_EVENT_KEY_agreeRequestSent";

        private const string ID_KEY_subjectRequestId = "ID_KEY_subjectRequestId";
                
        public static void inAppPurchase(string productId, string currency, double revenue, int quantity)
        {
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_currency", currency);
            // The revenue is formatted with the current culture, and a comma decimal separator is
            // swapped for a dot. For example, 4,99 becomes "4.99".
            eventValues.Add("af_revenue", revenue.ToString().Replace(',','.'));
            eventValues.Add("af_quantity", quantity.ToString());
            AppsFlyer.trackRichEvent("af_purchase", eventValues);
            Debug.Log("[ AF ] trackRichEvent | productId = " + productId);

            if (!PlayerPrefsModifyHelper.HasKey(SINGLE_EVENT_KEY_firstPayment))
            {
                PlayerPrefsModifyHelper.SetInt(SINGLE_EVENT_KEY_firstPayment, 1);
                Dictionary<string, string> eventValues2 = new Dictionary<string, string>();
                eventValues2.Add("productId", productId);
                AppsFlyer.trackRichEvent("first_payment", eventValues2);
            }
        }

        public static void thirdLevelCompleted()
        {
            if (!PlayerPrefsModifyHelper.HasKey(SINGLE_EVENT_KEY_thirdLevelCompleted))
            {
                PlayerPrefsModifyHelper.SetInt(SINGLE_EVENT_KEY_thirdLevelCompleted, 1);
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                eventValues.Add("value", "1");
                AppsFlyer.trackRichEvent("af_level_achieved", eventValues);
            }   
        }
        
                
        /// <summary>
        /// Creates the id once and persists it, so every request from this install reuses the same
        /// subject request id.
        /// </summary>
        private static string getSavedOrCreateGuid(string key)
        {
            string id = PlayerPrefsModifyHelper.GetString(key, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                PlayerPrefsModifyHelper.SetString(key, id);
            }
            return id;
        }
                
        /// <summary>
        /// The flag is set only in the success callback, so a failed request is retried on the next
        /// call. A call made while a request is running starts another request.
        /// </summary>
        public static void sendAgreeRequest()
        {
            if (!PlayerPrefsModifyHelper.HasKey(SINGLE_EVENT_KEY_agreeRequestSent))
            {
                _instance.StartCoroutine(sendAgreeRequestImp(() => {                
                    PlayerPrefsModifyHelper.SetInt(SINGLE_EVENT_KEY_agreeRequestSent, 1);
                }));
            }
        }
        
        /// <summary>
        /// Waits frame by frame for the advertising id callback. It stops early if the platform
        /// refuses the request or returns an empty id.
        /// </summary>
        private static IEnumerator sendAgreeRequestImp(System.Action onSuccess)
        {            
            string advertisingId = string.Empty;
            bool completed = false;
            bool res = Application.RequestAdvertisingIdentifierAsync(
                 delegate(string advId, bool trackingEnabled, string error)
                 {
                    advertisingId = advId;
                    completed = true;               
                 }
            );            

            if (!res) yield break;
            
            while(!completed) 
            {
                yield return null;
            }
            
            if (string.IsNullOrEmpty(advertisingId)) yield break;

            string subject_request_id = getSavedOrCreateGuid(ID_KEY_subjectRequestId);

            string timeRFC3339 = System.DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture); 

            // The identity type is fixed to the Android advertising id regardless of the runtime
            // platform.
            string identityType = "android_advertising_id";

            Dictionary<string, string> subject_identities = new Dictionary<string, string>()
            {
                {"identity_type", identityType},
                {"identity_value", advertisingId },
                {"identity_format", "raw" }
            };
            
            Dictionary<string, object> obj = new Dictionary<string, object>()
            {
                {"subject_request_id", subject_request_id},
                {"subject_request_type", "access" },
                {"submitted_time", timeRFC3339 },
                {"property_id", Application.identifier },
                {"subject_identities", new System.Object[] { subject_identities} }
            };

            string requestPayload = externalLib.Json.ToJson(obj, false, false);
            Debug.Log("GDPR requestPayload: " + requestPayload);

            Dictionary<string,string> headers = new Dictionary<string, string>()
            {
                { "Accept", "application/json" } ,
                { "Content-Type", "application/json" } 
            };
            
            // Passing a body makes WWW send a POST with the JSON headers above.
            var www = new WWW("https://hq1.appsflyer.com/gdpr/opengdpr_requests?api_token=" + APPSFLAYER_API_TOKEN, System.Text.Encoding.UTF8.GetBytes(requestPayload), headers);

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("GDPR success: " + www.text);
                if (onSuccess != null) onSuccess();
            }
            else
            {
                Debug.Log("GDPR error: " + www.error);
            }
        }

        /// <summary>
        /// Sandbox purchases are skipped. The price comes from the product's localized metadata and
        /// is cast from decimal to double.
        /// </summary>
        private void onPurchaseDoneHandler(string productId, string transactionID, bool isSandbox)
        {
            Debug.Log("[ Purchase ] onPurchaseDone | sandbox = " + isSandbox);

            if (isSandbox)
                return;

            string currency = _purchaseManager.GetProduct(productId).metadata.isoCurrencyCode;
            double price = (double)_purchaseManager.GetProduct(productId).metadata.localizedPrice;
            inAppPurchase(productId, currency, price, 1);
        }
        
        /// <summary>
        /// Only id 2 triggers the third-level event, which itself fires at most once per install.
        /// </summary>
        private void onLevelCompleteHandler(int levelId)
        {
            if (levelId == 2)
                thirdLevelCompleted();
        }
    }
}
