// Stands in for the store used for debugging: see NotPurchasingInAppStoreImplementation.
namespace TordeRel.InAppStore
{
    public class DebugInAppStoreImplementation : NotPurchasingInAppStoreImplementation
    {
        public override string GetImplementationID()
        {
            return "Debug";
        }
    }
}
