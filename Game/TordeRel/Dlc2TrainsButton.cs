/*
 * Switches a DLC 2 purchase button into its owned state once Dlc2Trains reports it acquired: the
 * animation stops, the button is disabled, the call-to-action text hides and a check mark shows.
 * The check runs at Start, at the end of the frame after the app resumes from pause, and after
 * each successful in-app purchase while the component is enabled.
 */
using TordeRel.InAppStore;
using System.Collections;
using UnityEngine;

namespace TordeRel
{
    public class Dlc2TrainsButton : MonoBehaviour
    {
        public GameObject getItNowText;
        public GameObject checkImage;

        /// <summary>
        /// Turns ApplyVisuals into a one-time switch, so later triggers do nothing once the owned
        /// state has been applied.
        /// </summary>
        private bool _alreadyStopped = false;

        private void Start()
        {
            ApplyVisuals();
        }

        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                StartCoroutine(_CheckIfShouldStopAni());
            }
        }

        // apparently, animeted icons work with a certain delay on iOS after the game was closed and restarted again
        IEnumerator _CheckIfShouldStopAni()
        {
            yield return new WaitForEndOfFrame();
            ApplyVisuals();
        }
        
        private void ApplyVisuals()
        {
            if (!_alreadyStopped && SingletonMonoBehaviour<Dlc2Trains>.Instance.IsAcquired())
            {
                GetComponent<Animation>().Stop();
                GetComponent<Button>().enabled = false;
                getItNowText.SetActive(false);
                checkImage.SetActive(true);
                _alreadyStopped = true;
            }
        }

        void OnEnable()
        {
            // Subscribes only if the store singleton already exists; if it does not at enable
            // time, purchases made while this stays enabled will not refresh the button.
            if (InAppStore.InAppStore.DoesSingletonInstanceExist())
            {
                InAppStore.InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
            }
        }

        void OnDisable()
        {
            if (InAppStore.InAppStore.DoesSingletonInstanceExist())
            {
                InAppStore.InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
            }
        }

        public void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            ApplyVisuals();
        }
    }
}
