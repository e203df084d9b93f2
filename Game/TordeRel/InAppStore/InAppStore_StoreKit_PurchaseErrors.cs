/*
 * String constants naming two StoreKit purchase errors: failure and user cancellation.
 */
namespace TordeRel.InAppStore
{
    public static class InAppStore_StoreKit_PurchaseErrors
    {
        public const string PURCHASE_FAILED = "PurchaseFailed";
        public const string CANCELED_BY_USER = "CanceledByUser";
    }
}
