/*
 * Answers every store request with an immediate failure through InAppStore's static events, each
 * carrying "The store is disabled", so listeners always hear back.
 */
namespace TordeRel.InAppStore
{
    // The implementation of a disabled store: it does not initialize and sells nothing.
    public class DisabledInAppStoreImplementation : IInAppStoreImplementation
    {
        public void Initialize(InAppStore store)
        {
            // Through the null-conditional call, nothing happens if no handler is subscribed.
            InAppStore.OnInitialize_Failure?.Invoke("The store is disabled");
        }

        public void DeInitialize()
        {
        }

        public void Purchase(InAppStoreProduct product)
        {
            // Purchase failures go through FireProductPurchaseFailed with the product rather than
            // through a raw event.
            InAppStore.FireProductPurchaseFailed(product, "The store is disabled");
        }

        public void RestoreTransactions()
        {
            InAppStore.OnRestoreTransactions_Failure?.Invoke("The store is disabled");
        }

        public void UpdateProductInfos()
        {
            InAppStore.OnProductInfoUpdate_Failure?.Invoke("The store is disabled");
        }

        public void ShowGeneralTermsAndConditions()
        {
        }

        public InAppStoreImplementationFeatures GetSupportedFeatures()
        {
            // The features are whatever a new InAppStoreImplementationFeatures defaults to.
            return new InAppStoreImplementationFeatures();
        }

        public string GetImplementationID()
        {
            return "Disabled";
        }
    }
}
