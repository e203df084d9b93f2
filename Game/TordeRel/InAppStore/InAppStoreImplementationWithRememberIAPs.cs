/*
 * Keeps a per-product PlayerPrefs entry for purchases of non-consumable products and replays them
 * into InAppStore as restored purchases. A subclass sets _store and _playerPrefPrefix, records
 * purchases with _RememberProductPurchase, and later calls _ReportAllRememberedNoneConsumables.
 * Consumable products are never replayed, and the whole mechanism is skipped when
 * rememberNoneConsumablePurchases is off.
 */
using UnityEngine;
using UnityEngine.Assertions;



namespace TordeRel.InAppStore
{
    /// <summary>
    /// Stores all purchases of none consumable InAppStoreProducts that are not yet validated in player prefs. 
    /// </summary>
    public class InAppStoreImplementationWithRememberIAPs : MonoBehaviour
    {
        public bool rememberNoneConsumablePurchases = true;

        protected InAppStore _store;

        protected string _playerPrefPrefix;

        /// <summary>
        /// For every non-consumable product whose stored value is above 0, fires a purchase success
        /// and then a validation success. Each uses an info object marked restoredPurchase and
        /// carrying no order data. A missing key reads as 0 in PlayerPrefs, so products that were
        /// never remembered are skipped.
        /// </summary>
        protected void _ReportAllRememberedNoneConsumables()
        {
            if (!rememberNoneConsumablePurchases)
            {
                return;
            }
            if (_store.products == null)
            {
                return;
            }
            foreach(InAppStoreProduct product in _store.products)
            {
                if (product != null)
                {
                    if (!product.consumable)
                    {
                        if (PlayerPrefs.GetInt(_GetPlayerPrefProductID(product)) > 0)
                        {
                            Debug.Log("Report Remembered Product Purchase: " + product.productID);
                            InAppStorePurchaseInfo info = new InAppStorePurchaseInfo();
                            info.restoredPurchase = true;
                            InAppStore.FireProductPurchaseSucceeded(product, info);
                            InAppStore.FireProductPurchaseValidationSucceeded(product, info);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The key is the prefix followed by the product ID, so the prefix "store_" and the product
        /// "noAds" give the key "store_noAds".
        /// </summary>
        protected string _GetPlayerPrefProductID(InAppStoreProduct product)
        {
            return _playerPrefPrefix + product.productID; 
        }
        /// <summary>
        /// Prior to calling this you have to set _playerPrefPrefix
        /// </summary>
        /// <param name="product"></param>
        /// <param name="purchased"></param>
        protected void _RememberProductPurchase(InAppStoreProduct product, bool purchased)
        {
            // Stores 1 for purchased and 0 otherwise, so storing false stops the product from
            // being replayed.
            if (rememberNoneConsumablePurchases)
            {
                if (product != null)
                {
                    PlayerPrefs.SetInt(_GetPlayerPrefProductID(product), purchased ? 1: 0);
                }
            }
        }
    }
}
