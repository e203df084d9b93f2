/*
 * Coordinates in-app purchasing through a singleton that owns one store implementation, which a
 * subclass creates, and exposes static wrappers that forward to it only after initialization has
 * succeeded. Initialize subscribes internal handlers to the static callbacks, clears the recorded
 * purchases and asks the subclass for an implementation. When OnInitialize_Success or
 * OnInitialize_Failure is invoked, those handlers move the state to Initialized or
 * InitializeFailed. The static Fire methods set product flags, record purchases and notify
 * listeners. Purchase handlers raise a change flag that LateUpdate turns into at most one
 * SetChanged call per frame. TaxSettings maps currency codes to VAT rates.
 */
using System;

using System.Collections.Generic;


using System.Linq;


using UnityEngine;



namespace TordeRel.InAppStore

{
    /// <summary>
    /// Maps ISO currency codes to a VAT rate that the store can look up through GetVAT.
    /// </summary>
    public class TaxSettings
    {
        /// <summary>
        /// The setter is private, so the rates are only filled by CreateTaxSettingsForEUSeller.
        /// </summary>
        Dictionary<string, float> VAT_perCurrency
        {
            get;set;
        }

        /// <summary>
        /// Assigns the seller country's single rate to every listed currency. For example,
        /// CreateTaxSettingsForEUSeller(0.19f) gives 0.19 for "EUR", "GBP" and the other codes. The
        /// codes are distinct, so none of the Add calls hit a duplicate key.
        /// </summary>
        public static TaxSettings CreateTaxSettingsForEUSeller (float vat_of_seller_country)
        {
            TaxSettings t = new TaxSettings ();
            t.VAT_perCurrency = new Dictionary<string, float> ();

            t.VAT_perCurrency.Add ("EUR", vat_of_seller_country);
            t.VAT_perCurrency.Add ("BGN", vat_of_seller_country);
            t.VAT_perCurrency.Add ("GBP", vat_of_seller_country);
            t.VAT_perCurrency.Add ("HRK", vat_of_seller_country);
            t.VAT_perCurrency.Add ("CZK", vat_of_seller_country);
            t.VAT_perCurrency.Add ("DKK", vat_of_seller_country);
            t.VAT_perCurrency.Add ("HUF", vat_of_seller_country);
            t.VAT_perCurrency.Add ("LTL", vat_of_seller_country);
            t.VAT_perCurrency.Add ("PLN", vat_of_seller_country);
            t.VAT_perCurrency.Add ("RON", vat_of_seller_country);
            t.VAT_perCurrency.Add ("SEK", vat_of_seller_country);
            t.VAT_perCurrency.Add ("CHF", vat_of_seller_country);
            return t;
        }

        /// <summary>
        /// Returns 0 for a null or empty code and for any code not in the table. With the EU table
        /// above, GetVAT("USD") yields 0 while GetVAT("SEK") yields the seller rate.
        /// </summary>
        internal float GetVAT (string currencyCode)
        {
            if (string.IsNullOrEmpty (currencyCode))
            {
                return 0.0f;
            }
            float vat;
            if (VAT_perCurrency.TryGetValue (currencyCode, out vat))
            {
                return vat;
            }
            return 0.0f;
        }
    }

    /// <summary>
    /// Abstract singleton base: concrete subclasses only supply _CreateImplementation, and
    /// everything else routes through the IInAppStoreImplementation stored in _implementation.
    /// </summary>
    [AddComponentMenu("TordeRel/InAppStore")]
    public abstract class InAppStore : SingletonInitializationBehaviour<InAppStore>
    {
        /// <summary>
        /// Pairs a product with the purchase details passed to a Fire method, as stored in the
        /// fired-purchase lists.
        /// </summary>
        public class ProductAndPurchaseInfo
        {
            public InAppStoreProduct product;
            public InAppStorePurchaseInfo info;
        }

        /// <summary>
        /// NotInitialized is both the start state and the state after DeInitialize. The static
        /// state property also reports it when no singleton instance exists.
        /// </summary>
        public enum InitializationState
        {
            NotInitialized,
            DuringInitialization,
            Initialized,
            InitializeFailed
        }

        // All purchases fired in the last Initialize() run. Reset at Initialize() run.
        static List<ProductAndPurchaseInfo> _firedPurchases = new List<ProductAndPurchaseInfo>();
        // All validated purchases fired in the last Initialize() run. Reset at Initialize() run.
        static List<ProductAndPurchaseInfo> _firedValidatedPurchases = new List<ProductAndPurchaseInfo>();

        public static System.Action OnInitialize_Success;
        public static System.Action<string> OnInitialize_Failure;

        public bool disabled = false;
        /// <summary>
        /// Products configured on the component. Lookups by productID search this array, and
        /// Initialize resets each entry's purchased flag.
        /// </summary>
        [SerializeField]
        public InAppStoreProduct[] products;

        public static System.Action OnProductInfoObtain_Success;
        public static System.Action OnProductInfoUpdate_Success;
        public static System.Action<string> OnProductInfoObtain_Failure;
        public static System.Action<string> OnProductInfoUpdate_Failure;

        public static System.Action OnRestoreTransactions_Success;
        public static System.Action<string> OnRestoreTransactions_Failure;

        /// <summary>
        /// Product, OrderID, Token
        /// </summary>
        public static event System.Action<InAppStoreProduct, InAppStorePurchaseInfo> OnProductPurchase_Success;
        /// <summary>
        /// Raised with the product and a string; there is no purchase info object on failure.
        /// </summary>
        public static event System.Action<InAppStoreProduct, string> OnProductPurchase_Failure;
        public static event System.Action<InAppStoreProduct, InAppStorePurchaseInfo> OnProductPurchaseValidationSucceeded;
        public static event System.Action<InAppStoreProduct, InAppStorePurchaseInfo> OnProductPurchaseValidationFailed;

        /// <summary>
        /// Sets the flag and records the purchase before invoking listeners, so a handler that
        /// queries GetAllSuccessfulProductPurchases or product.purchased already sees this
        /// purchase. The record is added every time the method is called, so repeated calls for one
        /// product produce repeated entries.
        /// </summary>
        public static void FireProductPurchaseSucceeded(
            InAppStoreProduct _product,
            InAppStorePurchaseInfo _info)
        {
            _product.purchased = true;

            _firedPurchases.Add(new ProductAndPurchaseInfo
            {
                product = _product,
                info = _info
            });

            OnProductPurchase_Success?.Invoke(_product, _info);
        }

        /// <summary>
        /// Returns the live list rather than a copy. It is emptied at the start of the next
        /// Initialize from NotInitialized.
        /// </summary>
        public static List<ProductAndPurchaseInfo> GetAllSuccessfulProductPurchases()
        {
            return _firedPurchases;
        }

        public static List<ProductAndPurchaseInfo> GetAllValidatedProductPurchases()
        {
            return _firedValidatedPurchases;
        }

        public static void FireProductPurchaseFailed(InAppStoreProduct product, string token)
        {
            OnProductPurchase_Failure?.Invoke(product, token);
        }

        /// <summary>
        /// Mirrors FireProductPurchaseSucceeded for validation, setting purchasedAndValidated and
        /// appending to the validated list before notifying listeners.
        /// </summary>
        public static void FireProductPurchaseValidationSucceeded(
            InAppStoreProduct _product,
            InAppStorePurchaseInfo _info)
        {
            _product.purchasedAndValidated = true;

            _firedValidatedPurchases.Add(new ProductAndPurchaseInfo
            {
                product = _product,
                info = _info
            });

            OnProductPurchaseValidationSucceeded?.Invoke(_product, _info);
        }


        /// <summary>
        /// Only notifies listeners; no flag or list is changed.
        /// </summary>
        public static void FireProductPurchaseValidationFailed(
            InAppStoreProduct product, 
            InAppStorePurchaseInfo info)
        {
            OnProductPurchaseValidationFailed?.Invoke(product, info);
        }
        /// <summary>
        /// Try to purchase a product with a specific id. Beware that this may not work if your implementation is not active, or in other terms not
        /// meant for the current platform.
        /// </summary>
        /// <param name="productID">The product identifier. This identifier is NOT the implementation specific id, it is the identifier that you 
        /// define yourself.</param>
        /// <returns>Returns whether purchase was started successfully. Note that purchasing may fail later.</returns>
        public static bool Purchase(string productID)
        {
            // Also false when no singleton instance exists, because state then reports
            // NotInitialized.
            if(state != InitializationState.Initialized)
            {
                return false;
            }
            // A true result means the request was handed to the implementation. The outcome
            // arrives later through the purchase events.
            return instance._Purchase(productID);
        }

        /// <summary>
        /// Fails with false and an error log when the ID matches no configured product, and fails
        /// silently when no implementation exists.
        /// </summary>
        protected bool _Purchase(string productID)
        {
            if (_implementation != null)
            {
                InAppStoreProduct product = _GetProduct(productID);
                if (product != null)
                {
                    _implementation.Purchase(product);
                    return true;
                }
                else
                {
                    Debug.LogError("No product with ID " + productID + " found to purchase.");
                }
            }
            return false;
        }

        /// <summary>
        /// Get the id for a product that is used by a specific implementation.
        /// </summary>
        /// <returns>Returns the id of the product in the specific product store, or null if no entry is found or the specified id is no valid identifier for a product in the specific implementation.</returns>
        /// <param name="product">Product.</param>
        public static string GetProductImplementationID(InAppStoreProduct product)
        {
            if (state != InitializationState.Initialized)
            {
                return null;
            }
            // Looks up the product's store-specific ID using the active implementation's ID as the
            // key into the product's implementationID container.
            return product.implementationID[instance._implementation.GetImplementationID()];
        }

        /// <summary>
        /// Tries to restore prior transactions.
        /// </summary>
        /// <returns>true if the request was send. false if no request was sent.</returns>
        public static bool RestoreTransactions()
        {
            // True only means the restore request was forwarded; restored purchases are reported
            // through the events.
            if (state != InitializationState.Initialized)
            {
                return false;
            }
            instance._RestoreTransactions();
            return true;
        }

        /// <summary>
        /// Initializes the object. Must be called before any other function is called.
        /// Initialization happens asynchronously. The result is reported in OnInitialize_Success() or
        /// OnInitialize_Failure()
        /// </summary>
        public static void Initialize()
        {
            // A repeated call is ignored unless DeInitialize ran in between, because _Initialize
            // acts only from NotInitialized.
            instance._Initialize();
        }

        public static void DeInitialize()
        {
            instance._DeInitialize();
        }

        /// <summary>
        /// Lets static callers check readiness without forcing a singleton instance into existence.
        /// </summary>
        public static InitializationState state
        {
            get
            {
                if (DoesSingletonInstanceExist())
                {
                    return instance._initializationState;
                }
                return InitializationState.NotInitialized;
            }
        }
        public static bool wasProductInfoObtained
        {
            get
            {
                if (DoesSingletonInstanceExist())
                    return instance._productInfoObtained;
                return false;
            }
        }
        /// <summary>
        /// Set by the handler for OnProductInfoObtain_Success and read through
        /// wasProductInfoObtained; nothing shown here resets it.
        /// </summary>
        protected bool _productInfoObtained;
        void _MyOnProductInfoObtain_Success()
        {
            _productInfoObtained = true;
        }
        /// <summary>
        /// Subscribed to both the purchase success and the validation success events. It only
        /// raises the flag, and LateUpdate consumes it later.
        /// </summary>
        void _MyOnProductPurchase_Changed(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            // As this is only an entry in a dictionary and not an entire object, we mark the InAppStore object
            // for saving instead of logging the products.
            changed = true;
        }
        /// <summary>
        /// Uses _implementation, so it relies on _CreateImplementation having assigned it before
        /// the success callback fires.
        /// </summary>
        void _MyOnInitialize_Success()
        {
            Debug.LogFormat("[InAppStore]: Initialization success ({0})", _implementation.GetType().ToString());
            _initializationState = InitializationState.Initialized;
        }
        void _MyOnInitialize_Failure(string error)
        {
            Debug.LogWarningFormat("[InAppStore]: Purchases not supported ({0}) - Error: {1}", _implementation.GetType().ToString(), error);
            _initializationState = InitializationState.InitializeFailed;
        }
        /// <summary>
        /// Written by _Initialize, _DeInitialize and the two initialization handlers.
        /// </summary>
        protected InitializationState _initializationState = InitializationState.NotInitialized;

        TaxSettings taxSettings;

        /// <summary>
        /// Internal so that implementations in this assembly can set the store country; read
        /// through GetStoreCountryCode.
        /// </summary>
        internal string _storeCountryCode;

        public static InAppStoreProduct GetProduct(string productID)
        {
            return instance._GetProduct(productID);
        }

        protected InAppStoreProduct _GetProduct(string productID)
        {
            // Returns the first product whose productID matches exactly, or null when none does. A
            // duplicate productID entry is never reached.
            return instance.products.FirstOrDefault(x => x.productID == productID);
        }

        /// <summary>
        /// The guard keeps the handlers from being subscribed twice to the static delegates. Their
        /// subscriptions are only undone in _DeInitialize.
        /// </summary>
        protected void _Initialize()
        {
            if (_initializationState == InitializationState.NotInitialized)
            {
                // Init events for intern use.
                OnInitialize_Failure += _MyOnInitialize_Failure;
                OnInitialize_Success += _MyOnInitialize_Success;

                OnProductInfoObtain_Success += _MyOnProductInfoObtain_Success;

                OnProductPurchase_Success += _MyOnProductPurchase_Changed;
                OnProductPurchaseValidationSucceeded += _MyOnProductPurchase_Changed;

                // The purchase records are static, so they survive a DeInitialize and are dropped
                // only here.
                _firedPurchases.Clear();
                _firedValidatedPurchases.Clear();

                // Set before _CreateImplementation, so a callback fired synchronously during
                // creation can still move the state to Initialized or InitializeFailed.
                _initializationState = InitializationState.DuringInitialization;

                // Only purchased is reset here. purchasedAndValidated keeps whatever value the
                // product already had.
                for (int i = 0; i < products.Length; i++)
                {
                    products[i].purchased = false;
                }

                // The subclass is expected to assign _implementation here. Every forwarding method
                // checks that field or the state before using it.
                _CreateImplementation();
            }
        }

        /// <summary>
        /// Tears down the implementation, returns to NotInitialized and removes exactly the
        /// handlers that _Initialize added, which allows a later Initialize to run again.
        /// </summary>
        protected void _DeInitialize()
        {
            if (_initializationState != InitializationState.NotInitialized)
            {
                _implementation.DeInitialize();
                _implementation = null;
                _initializationState = InitializationState.NotInitialized;

                // Remove events for intern use.
                OnInitialize_Failure -= _MyOnInitialize_Failure;
                OnInitialize_Success -= _MyOnInitialize_Success;

                OnProductInfoObtain_Success -= _MyOnProductInfoObtain_Success;

                OnProductPurchase_Success -= _MyOnProductPurchase_Changed;
                OnProductPurchaseValidationSucceeded -= _MyOnProductPurchase_Changed;
            }
        }


        /// <summary>
        /// Updates the product infos.
        /// </summary>
        /// <returns><c>true</c>, if product infos was updated, <c>false</c> otherwise.</returns>
        public static bool UpdateProductInfos()
        {
            // True means the request was forwarded to the implementation. It does not mean the
            // product infos have already been updated.
            if (state != InitializationState.Initialized)
            {
                return false;
            }
            instance._UpdateProductInfos();
            return true;
        }

        protected void _UpdateProductInfos()
        {
            if (_implementation != null)
            {
                _implementation.UpdateProductInfos();
            }
        }

        protected void _RestoreTransactions()
        {
            if (_implementation != null)
            {
                _implementation.RestoreTransactions();
            }
        }

        /// <summary>
        /// Shows general terms and conditions of implemented in App Store Service.
        /// </summary>
        /// <returns>false iff the call is independent of the current state.</returns>
        public static bool ShowGeneralTermsAndConditions()
        {
            if (state != InitializationState.Initialized)
            {
                return false;
            }
            instance._ShowGeneralTermsAndConditions();
            return true;
        }

        protected void _ShowGeneralTermsAndConditions()
        {
            if (_implementation != null)
            {
                _implementation.ShowGeneralTermsAndConditions();
            }
        }


        /// <summary>
        /// Gets the features supported by the store implementation.
        /// </summary>
        /// <returns>The supported features.</returns>
        public static InAppStoreImplementationFeatures GetSupportedFeatures()
        {
            // Unlike most wrappers this ignores the initialization state and only needs an
            // implementation to exist. It logs an error and returns null otherwise.
            if (instance != null && instance._implementation != null)
            {
                return instance._implementation.GetSupportedFeatures();
            }
            Debug.LogError("No InAppStore implementation exists in GetSupportedFeatures()");
            return null;
        }

        /// <summary>
        /// Gets the current implementation in use.
        /// </summary>
        /// <returns>The implementation.</returns>
        public static IInAppStoreImplementation GetImplementation()
        {
            if (state != InitializationState.Initialized)
            {
                return null;
            }
            return instance._implementation;
        }

        /// <summary>
        /// Gets the currently used implementation.
        /// </summary>
        /// <returns>The implementation identifier.</returns>
        public static string GetImplementationID()
        {
            // Also reads the implementation without checking the state, so it can report the ID
            // while initialization is still in progress.
            if (instance._implementation == null)
            {
                return null;
            }
            return instance._implementation.GetImplementationID();
        }

        /// <summary>
        /// Returns the available products after Initialize() has been executed
        /// </summary>
        public static InAppStoreProduct[] GetProducts()
        {
            return instance.products;
        }

        /// <summary>
        /// Subclasses create the platform-specific implementation here and store it in
        /// _implementation.
        /// </summary>
        protected abstract void _CreateImplementation();

        protected IInAppStoreImplementation _implementation;

        /// <summary>
        /// Tears down the implementation and the static handler subscriptions before the base class
        /// destroy logic runs.
        /// </summary>
        protected override void OnDestroyEx()
        {
            _DeInitialize();
            base.OnDestroyEx();
        }

        /// <summary>
        /// Stores the settings on the instance. Nothing in this class reads them except
        /// GetTaxSettings.
        /// </summary>
        public static void SetTaxSettings(TaxSettings tax)
        {
            instance.taxSettings = tax;
        }

        public static TaxSettings GetTaxSettings()
        {
            return instance.taxSettings;
        }

        public static string GetStoreCountryCode()
        {
            return instance._storeCountryCode;
        }


        /// <summary>
        /// Turns any number of purchase events in one frame into a single SetChanged call.
        /// </summary>
        void LateUpdate()
        {
            if (changed)
            {
                SetChanged();
                changed = false;
            }
        }


        public virtual bool IsAccessible()
        {
            // Null features count as unsupported, because null == true is false. The method then
            // falls back to internet reachability. Without an implementation, GetSupportedFeatures
            // logs an error and the result depends only on whether the device has a network.
            return GetSupportedFeatures()?.supportsSMSInterface == true || _IsInternetReachable();
        }


        protected bool _IsInternetReachable()
        {
            return (Application.internetReachability != NetworkReachability.NotReachable);
        }

        /// <summary>
        /// Raised by the purchase event handler and cleared in LateUpdate after SetChanged.
        /// </summary>
        bool changed = false;
    }
}
