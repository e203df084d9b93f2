// Stands in for the GOG store: see NotPurchasingInAppStoreImplementation.
namespace TordeRel.InAppStore
{
    public class GOGInAppStoreImplementation : NotPurchasingInAppStoreImplementation
    {
        public override string GetImplementationID()
        {
            return "GOG";
        }
    }
}
