namespace TordeRel.InAppStore
{
    // What a store implementation can do, as it reports it in GetSupportedFeatures.
    public class InAppStoreImplementationFeatures
    {
        public bool supportsSMSInterface;
        public bool canRetrieveVirtualCurrencyAmount;
        public bool displaysConfirmationDialogues;
        public bool supportsShowGeneralTermsAndConditions;
        public bool automaticallyRestoresTransactions;
    }
}
