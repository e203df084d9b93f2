// Stands in for a platform store that cannot be reached here: it initializes, has no product
// info, answers every purchase with "not purchased" and restores nothing. A test that needs a
// purchase fires it itself (InAppStore.FireProductPurchaseSucceeded).
using UnityEngine;

namespace TordeRel.InAppStore
{
    public abstract class NotPurchasingInAppStoreImplementation : MonoBehaviour, IInAppStoreImplementation
    {
        public void Initialize(InAppStore store)
        {
            InAppStore.OnInitialize_Success?.Invoke();
        }

        public void DeInitialize()
        {
        }

        public void Purchase(InAppStoreProduct product)
        {
            InAppStore.FireProductPurchaseFailed(product, "Not purchased");
        }

        public void RestoreTransactions()
        {
            InAppStore.OnRestoreTransactions_Success?.Invoke();
        }

        public void UpdateProductInfos()
        {
            InAppStore.OnProductInfoUpdate_Failure?.Invoke("No product info");
        }

        public void ShowGeneralTermsAndConditions()
        {
        }

        public InAppStoreImplementationFeatures GetSupportedFeatures()
        {
            return new InAppStoreImplementationFeatures();
        }

        public abstract string GetImplementationID();
    }
}
