/*
 * Drives Unity IAP. init registers the products with a non-empty store id and starts
 * UnityPurchasing, with this object as the store listener. OnInitialized stores the controller,
 * rebuilds the active subscription list and starts the validation queue processor. Buy checks
 * connectivity and pings the validation server before it starts a purchase. ProcessPurchase turns
 * each receipt into JSON, queues it for validation and finishes the store transaction. The
 * processor reports back through ProductBought or TransactionFailed, which init registers, and
 * these fire the UnityEvents below.
 */
using Purchases.Validators;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Serialization;
using Zenject;

namespace Purchases
{

	public class PurchasesManager : UnityEngine.MonoBehaviour, IStoreListener, IPurchasesManager
	{
		/// <summary>
		/// Arguments are the product id, the transaction id and the sandbox flag, as passed by
		/// ProductBought.
		/// </summary>
		[Serializable]
		public class PurchaseProcessingSuccessEvent : UnityEvent<string, string, bool> { }

		/// <summary>
		/// Arguments are the product id and a failure description.
		/// </summary>
		[Serializable]
		public class PurchaseProcessingFailEvent : UnityEvent<string, string> { }

		/// <summary>
		/// Receives true from OnInitialized and false from OnInitializeFailed. On success it runs
		/// before the controller is stored, so IsInit reads false inside the handler.
		/// </summary>
		public System.Action< bool > onInitManager;
		
		[FormerlySerializedAs("onPurchaseSucceeded")]
		[UnityEngine.SerializeField]
		PurchaseProcessingSuccessEvent _onPurchaseSucceeded = new PurchaseProcessingSuccessEvent();
		[FormerlySerializedAs("onPurchaseFailed")]
		[UnityEngine.SerializeField]
		PurchaseProcessingFailEvent _onPurchaseFailed = new PurchaseProcessingFailEvent();

		public PurchaseProcessingSuccessEvent onPurchaseSucceeded
		{
			get { return _onPurchaseSucceeded; }
			set { _onPurchaseSucceeded = value; }
		}
		
		public PurchaseProcessingFailEvent onPurchaseFailed
		{
			get { return _onPurchaseFailed; }
			set { _onPurchaseFailed = value; }
		}

		IAppleConfiguration _appleConfiguration;
		ConfigurationBuilder _builder;
		/// <summary>
		/// The controller and extension provider are set only in OnInitialized, and init clears
		/// them when the product list changes. IsInit needs both.
		/// </summary>
		IStoreController _storeController;
		IExtensionProvider _storeExtensionProvider;

		[Inject]
		IValidationQueue _validationQueue;
		[Inject]
		IPurchaseValidator _purchaseValidator;
		[Inject]
		IValidationQueueProcessor _validationQueueProcessor;
		[Inject]
		SandboxDetector _sandboxDetector;

		/// <summary>
		/// Only products with a non-empty store id are kept here. _activeSubscriptions holds store
		/// id strings.
		/// </summary>
		List<ProductID> _productsIDs = new List<ProductID>();
		List<string> _activeSubscriptions = new List<string>();
		
		#region AccessMethods

		public bool IsInit { get { return _storeController != null && _storeExtensionProvider != null; } }
		
		/// <summary>
		/// The queue, validator and callbacks are set up on every call. Store initialization
		/// restarts only when the product list differs from the current one, and a null list never
		/// triggers it.
		/// </summary>
		public void init(string userId, ProductID[] productsIDs, string validatorUrl)
		{
			_validationQueue.init();
			_purchaseValidator.init(userId, validatorUrl);
			_validationQueueProcessor.setCallbacks(ProductBought, TransactionFailed);
			
			if(isProductsDifferentFromCurrent(productsIDs))
			{
				_productsIDs.Clear();
				for (int i = 0; i < productsIDs.Length; i++)
				{
					if (!string.IsNullOrEmpty(productsIDs[i].getStoreId()))
					{
						_productsIDs.Add(productsIDs[i]);
					}
				}
				_activeSubscriptions.Clear();
				// Clearing these makes IsInit false. Without this, Init would skip building the
				// new configuration.
				_storeController = null;
				_storeExtensionProvider = null;
				Init();
			}
		}

		public void setTesterAccounts(string[] testerAccounts)
		{
			_sandboxDetector.setTesterAccount(testerAccounts);
		}

		public void updateSignature( string signatureKey )
		{
			_purchaseValidator.updateSignature(signatureKey);
		}

		/// <summary>
		/// Each product is registered only under this store name, with its store id.
		/// </summary>
		private string getStore()
		{
			return "GooglePlay";
		}

		/// <summary>
		/// Does nothing when already initialized. UnityPurchasing.Initialize answers later through
		/// OnInitialized or OnInitializeFailed.
		/// </summary>
		private void Init()
		{
			if (!IsInit)
			{
				_builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
				for (int i = 0; i < _productsIDs.Count; i++)
				{
					var desc = _productsIDs[i];
					string productId = desc.getStoreId();
					_builder.AddProduct(productId, desc.type, new IDs { { productId, getStore() } });
				}
				UnityPurchasing.Initialize(this, _builder);
			}
		}
		
		/// <summary>
		/// Returns null, with an error log, while the store is not initialized. WithID can also
		/// return null for an unknown id.
		/// </summary>
		public Product GetProduct( string productID )
		{
			if (IsInit)
			{
				return _storeController.products.WithID( productID );
			}
			UnityEngine.Debug.LogErrorFormat( "Purchasing product was not found for id {0}", productID );
			return null;
		}
		
		public string GetProductPrice( XmlNode model, string defaultPrice = "" )
		{
			string productID = utils.XmlDataAdapter.attrAsString( model, "purchase_id" );
			return GetPriceByProductID( productID, model, defaultPrice );
		}

		public string GetOldProductPrice( XmlNode model, string defaultPrice = "" )
		{
			string productID = utils.XmlDataAdapter.attrAsString( model, "old_purchase_id" );
			return GetPriceByProductID( productID, model, defaultPrice );
		}

		/// <summary>
		/// Falls back in this order: the store's localized price, then "USD " plus defaultPrice,
		/// then "USD " plus the model's price attribute. For example, when the store is not
		/// initialized and defaultPrice is "4.99", the result is "USD 4.99".
		/// </summary>
		private string GetPriceByProductID( string productID, XmlNode model, string defaultPrice = "" )
		{
			Product product = IsInit ? _storeController.products.WithID( productID ) : null;
			if ( product != null )
			{
				string result = product.metadata.localizedPriceString;
				UnityEngine.Debug.Log( product.metadata.localizedPrice.ToString() + " < product : " + productID + " | price : " + product.metadata.isoCurrencyCode );
				return result;
			}
			else if ( !string.IsNullOrEmpty( defaultPrice ) )
			{
				UnityEngine.Debug.Log( "product " + productID + " | default price : USD " + defaultPrice );
				return "USD " + defaultPrice;
			}
			UnityEngine.Debug.Log( "product " + productID + " | xml price : USD " + utils.XmlDataAdapter.attrAsString( model, "price" ) );
			return "USD " + utils.XmlDataAdapter.attrAsString( model, "price" );
		}
		
		/// <summary>
		/// Reflects only the list built by checkSubscriptions and extended by activateSubscription,
		/// so it is false for every id before initialization.
		/// </summary>
		public bool isSubscriptionActive(string productID)
		{
			return _activeSubscriptions.Contains(productID);
		}

		/// <summary>
		/// Every failure goes through TransactionFailed, so onPurchaseFailed fires. Success is
		/// reported later, after ProcessPurchase and validation. IsInit is checked when the online
		/// callback runs, not when Buy is called.
		/// </summary>
		public void Buy( string productID )
		{
			OnlineChecker.checkOnline( () => 
			{
				if ( IsInit )
				{
					PingValidationServer( ( string error ) =>
					{
						if ( !string.IsNullOrEmpty( error ) )
						{
							TransactionFailed( productID, "PING: " + error );
						}
						else
						{
							Product product = _storeController.products.WithID( productID );
							if ( product == null )
							{
								TransactionFailed( productID, "product not found" );
							}
							else if ( !product.availableToPurchase )
							{
								TransactionFailed( productID, "not available for purchase" );
							}
							else
							{
								_storeController.InitiatePurchase( product );
							}
						}
					} );
				}
				else
				{
					TransactionFailed( productID, "not initialized" );
				}
			} );
		}

		private void PingValidationServer( Action< string > onDoneHandler )
		{
			_purchaseValidator.PingValidationServer( onDoneHandler );
		}
		
		/// <summary>
		/// Called by the queue processor once validation succeeds. The subscription is activated
		/// before the event fires, so handlers already see isSubscriptionActive as true.
		/// </summary>
		private void ProductBought( string productId, string transactionID, bool isSandbox )
		{
			activateSubscription(productId);
			UnityEngine.Debug.LogFormat("PRODUCT_BOUGHT: productId={0}, transactionID={1}", productId, transactionID);
			onPurchaseSucceeded.Invoke( productId, transactionID, isSandbox);
		}

		public void TransactionFailed( string productId, string descr )
		{
			UnityEngine.Debug.LogFormat("TRANSACTION_FAILED: productId={0}, descr={1}", productId, descr);
			onPurchaseFailed.Invoke( productId, descr );
		}
		
		/// <summary>
		/// Compares the lists as sets of equal items, ignoring order. For example, a current list
		/// [A,B] and a new list [B,A] have equal lengths, and each new item is found, so the result
		/// is false and no re-initialization happens.
		/// </summary>
		private bool isProductsDifferentFromCurrent(ProductID[] productsIDs)
		{
			// A null list means "keep the current setup".
			if (productsIDs == null)
			{
				return false;
			}
			if(_productsIDs == null)
			{
				return true;
			}
			int currentLen = _productsIDs.Count;
			int newLen = productsIDs.Length;
			if(currentLen != newLen)
			{
				return true;
			}
			for(int i = 0; i < newLen; ++i)
			{
				var newPr = productsIDs[i];
				var hasEqual = _productsIDs.Find( x => {return x.Equals(newPr);} ) != null;
				if(!hasEqual)
				{
					return true;
				}
			}
			return false;
		}

	#endregion
	
	#region StoreListener
	
		/// <summary>
		/// The controller must be stored before checkSubscriptions, because createChecker passes it
		/// to the checker. The queue processor starts only once the store is ready.
		/// </summary>
		public void OnInitialized( IStoreController controller, IExtensionProvider extensions )
		{
			UnityEngine.Debug.Log( "Purchasing manager is inited" );
			if ( onInitManager != null )
				onInitManager( true );
			_storeController = controller;
			_storeExtensionProvider = extensions;
			_appleConfiguration = _builder.Configure< IAppleConfiguration >();
			checkSubscriptions();
			_validationQueueProcessor.start();
		}
		
		public void OnInitializeFailed( InitializationFailureReason error )
		{
			if ( onInitManager != null )
				onInitManager( false );
			UnityEngine.Debug.LogErrorFormat("PurchasesManager.OnInitializeFailed error={0}", error);
		}
		
		/// <summary>
		/// Always returns Complete, even when the receipt cannot be parsed or parsing throws; after
		/// that, the purchase is followed only through the validation queue and the callbacks.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Product product = e.purchasedProduct;
			UnityEngine.Debug.LogFormat("PurchasesManager.ProcessPurchase. ProductID={0}, Type={1}, AvailableToPurchase={2}", product.definition.id, product.definition.type, product.availableToPurchase);
			try
			{
				// The last argument tells the parser whether the product is a subscription.
				PurchaseReceipt receipt = PurchaseReceipt.Parse(product.receipt, product.definition.id, product.definition.type == ProductType.Subscription);
				if (receipt != null)
				{
					string jsonReceipt = externalLib.Json.ToJson(receipt);
					_validationQueue.addElement(jsonReceipt);
					// Starts the processor right away, so the new receipt is handled without
					// waiting.
					_validationQueueProcessor.start();
				}
				else
				{
					TransactionFailed(product.definition.id, string.Format("Error while parsing receipt for product {0}", product.definition.id));
				}
				UnityEngine.Debug.LogFormat("PurchasesManager.ProcessPurchase return {0} successfully for {1}", PurchaseProcessingResult.Pending, product.definition.id);
			}
			catch( Exception ex )
			{
				UnityEngine.Debug.LogErrorFormat("PurchasesManager.ProcessPurchase exception was caught. Msg={0}, StackTrace={1}", ex.Message, ex.StackTrace);
				TransactionFailed(product.definition.id, string.Format("Exception while parsing receipt for product {0}", product.definition.id));
			}
			UnityEngine.Debug.LogFormat("PurchasesManager.ProcessPurchase return {0} successfully for {1}", PurchaseProcessingResult.Complete, product.definition.id);
			return PurchaseProcessingResult.Complete;
		}
		
		public void OnPurchaseFailed( Product i, PurchaseFailureReason p )
		{
			UnityEngine.Debug.LogErrorFormat( "PurchasesManager.OnPurchaseFailed product ID={0}, Reason={1}", i.definition.id, p );
			TransactionFailed( i.definition.id, p.ToString() );
		}
		
		#endregion
		
		#region SubscriptionsCheck
		
		/// <summary>
		/// Rebuilds the list from scratch and asks the checker only about subscription-type
		/// products, skipping duplicate ids.
		/// </summary>
		private void checkSubscriptions()
		{
			_activeSubscriptions.Clear();
			var checker = createChecker();
			for(int i = 0; i < _productsIDs.Count; ++i)
			{
				ProductID productId = _productsIDs[i];
				if (productId.type == ProductType.Subscription)
				{
					string productIdString = productId.getStoreId();
					if(checker.isSubscriptionActive(productIdString) && !_activeSubscriptions.Contains(productIdString))
					{
						_activeSubscriptions.Add(productIdString);
					}
				}
			}
			for(int i = 0; i < _activeSubscriptions.Count; ++i)
			{
				UnityEngine.Debug.LogFormat("activeSubscription: i={0}, id={1}", i, _activeSubscriptions[i]);
			}
		}

		/// <summary>
		/// Always uses the Google checker, whatever the platform.
		/// </summary>
		private ISubscriptionChecker createChecker()
		{
			return new GoogleSubscriptionChecker(_storeController);
		}
		
		/// <summary>
		/// An unknown id logs an error. Products that are not subscriptions are ignored without a
		/// log, and an already active one only logs.
		/// </summary>
		public void activateSubscription(string productID)
		{
			ProductID product = _productsIDs.Find(x => { return x.getStoreId() == productID; });
			if(product != null)
			{
				if (product.type == ProductType.Subscription)
				{
					if(!_activeSubscriptions.Contains(productID))
					{
						_activeSubscriptions.Add(productID);
					}
					else
					{
						UnityEngine.Debug.LogFormat("Subscription is already active: {0}", productID);
					}
				}
			}
			else
			{
				UnityEngine.Debug.LogErrorFormat("Product not found: {0}", productID);
			}
		}
		
		#endregion
	}

}
