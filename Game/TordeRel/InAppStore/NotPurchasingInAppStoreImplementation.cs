// Stands in for a platform store that cannot be reached here: it initializes, has no product
// info, shows its own purchase dialog, and answers every purchase with "not purchased" in the
// frame after. A test that needs a purchase fires it itself before then
// (InAppStore.FireProductPurchaseSucceeded); as a platform store would, it then remembers a
// product that is not consumed, and reports it again when it initializes and when transactions
// are restored.
using System.Collections;

namespace TordeRel.InAppStore
{
    public abstract class NotPurchasingInAppStoreImplementation : InAppStoreImplementationWithRememberIAPs, IInAppStoreImplementation
    {
        public void Initialize(InAppStore store)
        {
            _store = store;
            _playerPrefPrefix = GetImplementationID() + "Purchase_";
            InAppStore.OnProductPurchase_Success += RememberPurchase;
            InAppStore.OnInitialize_Success?.Invoke();
            _ReportAllRememberedNoneConsumables();
        }

        public void DeInitialize()
        {
            InAppStore.OnProductPurchase_Success -= RememberPurchase;
        }

        private void OnDestroy()
        {
            DeInitialize();
        }

        private InAppStoreProduct pendingPurchase;

        private void RememberPurchase(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            if (product == pendingPurchase) pendingPurchase = null;
            if (!product.consumable && !info.restoredPurchase)
            {
                _RememberProductPurchase(product, true);
            }
        }

        public void Purchase(InAppStoreProduct product)
        {
            pendingPurchase = product;
            StartCoroutine(AnswerNotPurchased(product));
        }

        private IEnumerator AnswerNotPurchased(InAppStoreProduct product)
        {
            yield return null;
            if (pendingPurchase != product) yield break;
            pendingPurchase = null;
            InAppStore.FireProductPurchaseFailed(product, "Not purchased");
        }

        public void RestoreTransactions()
        {
            _ReportAllRememberedNoneConsumables();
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
            return new InAppStoreImplementationFeatures { displaysConfirmationDialogues = true };
        }

        public abstract string GetImplementationID();
    }
}
