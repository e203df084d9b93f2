/*
 * Switches the DLC1 purchase button to an owned state once the DLC is acquired. The check runs at
 * Start and after every successful store purchase; it stops the button's animation, disables its
 * Button, and swaps the call-to-action text for a check mark. The purchase subscription follows
 * the object's enabled state and is skipped when no store singleton exists.
 */
using TordeRel.InAppStore;
using UnityEngine;

namespace TordeRel
{
    public class Dlc1Button : MonoBehaviour
    {
        public GameObject getItNowText;
        public GameObject checkImage;

        /// <summary>
        /// Keeps the switch from running more than once.
        /// </summary>
        private bool _alreadyStopped;

        private void Start()
        {
            _CheckIfShouldStopAni();
        }

        private void _CheckIfShouldStopAni()
        {
            if (!_alreadyStopped && SingletonMonoBehaviour<Dlc1>.Instance.IsAcquired())
            {
                GetComponent<Animation>().Stop();
                GetComponent<Button>().enabled = false;
                getItNowText.SetActive(false);
                checkImage.SetActive(true);
                _alreadyStopped = true;
            }
        }

        private void OnEnable()
        {
            if (SingletonInitializationBehaviour<InAppStore.InAppStore>.DoesSingletonInstanceExist())
            {
                InAppStore.InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
            }
        }

        private void OnDisable()
        {
            if (SingletonInitializationBehaviour<InAppStore.InAppStore>.DoesSingletonInstanceExist())
            {
                InAppStore.InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
            }
        }

        /// <summary>
        /// This fires for a purchase of any product, so the handler re-reads Dlc1's acquired state
        /// instead of checking which product was bought.
        /// </summary>
        public void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            _CheckIfShouldStopAni();
        }
    }
}
