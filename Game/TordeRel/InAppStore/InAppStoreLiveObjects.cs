/*
 * Defines the serializable data the store works with: configured products, the store-side product
 * information, and the details of a single purchase. Products map each implementation ID to that
 * store's own product identifier through ImplementationIDContainer. Their runtime state lives in
 * auto-properties that InAppStore and the implementations fill in.
 */
using System;





using UnityEngine;

using UnityEngine.Assertions;

using UnityEngine.UI;



namespace TordeRel.InAppStore
{
    /// <summary>
    /// Keyed by an implementation's ID, with the value being that store's product identifier;
    /// InAppStore.GetProductImplementationID reads it this way.
    /// </summary>
    [System.Serializable]
    public class ImplementationIDContainer : SerializableStringDictionary
    {
    }

    /// <summary>
    /// Configured in the inspector. At runtime, InAppStore matches products by productID and sets
    /// their purchased flags when purchase events fire.
    /// </summary>
    [System.Serializable]
    public class InAppStoreProduct
    {
        /// <summary>
        /// This can be set in the inspector. The product ID module interns, but can be customized. Information is automatically
        /// filled in during init. Information is available if the product is retrieved with 
        /// InAppStore.GetProducts().
        /// </summary>
        public string productID;

        /// <summary>
        /// Indicates whether the product is consumable or not.
        /// </summary>
        public bool consumable = false;

        public ImplementationIDContainer implementationID;

        /// <summary>
        /// Set by InAppStore.FireProductPurchaseValidationSucceeded. It is an auto-property, so
        /// Unity's field serialization does not store it with the product.
        /// </summary>
        public bool purchasedAndValidated
        {
            get;
            set;
        }
        /// <summary>
        /// Set by FireProductPurchaseSucceeded and reset to false for every product by Initialize.
        /// </summary>
        public bool purchased
        {
            get;
            set;
        }

        public InAppStoreProductInfo info
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Product information of store. Is filled after obtainment.
    /// </summary>
    [System.Serializable]
    public class InAppStoreProductInfo
    {
        public string title;
        public string description;
        public string formattedPrice;
        public double price;
        public double netRevenue;   // price minus VAT, commission or tax.
        public string currencySymbol;   // The symbol of the currency used is separately analyzed.
        public string currencyCode;
        public int amount;
        /// <summary>
        /// Hands the formatted price to the analyser and overwrites price and currencySymbol with
        /// its output. formattedPrice must already be filled in first.
        /// </summary>
        public void SetPriceAndCurrencySymbolFromFormattedPrice(IProductInfoPriceAnalyser priceAnalyser)
        {
            priceAnalyser.Analyse(formattedPrice, out this.price, out this.currencySymbol);
        }
    }
    public class InAppStorePurchaseInfo
    {
        public string orderID;
        public string token;
        public string receipt;
        public string signature;
        /// <summary>
        /// In Android, this field informs whether the purchasing was actively started by the user or is a repair purchasing by the
        /// store implementation.
        /// </summary>
        public bool restoredPurchase = false;
    }
}
