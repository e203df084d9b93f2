/*
 * Contracts for an in-app store backend: setup with its owning store, purchase, restore and
 * product-info calls, and a separate interface for stores that confirm purchases with a code.
 */
using System;

namespace TordeRel.InAppStore
{
    public interface IInAppStoreImplementation
	{
		void Initialize(InAppStore store);
		void DeInitialize();

		void Purchase(InAppStoreProduct product);
		void RestoreTransactions();
		void UpdateProductInfos();
		void ShowGeneralTermsAndConditions();

		InAppStoreImplementationFeatures GetSupportedFeatures();
        String GetImplementationID();
	}

    public interface IInAppStoreImplementationWithSMS
    {
        InAppStoreProduct ShouldAskForConfirmationCode();

        // returns FailedProduct if code is invalid
        InAppStoreProduct ApplyConfirmationCode(string code);
    }
}
