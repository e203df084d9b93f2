/*
 * Widens this object's BoxCollider along x once on awake. When a GUI camera exists and the device
 * reports its physical width, it grows by 5 mm per side in world units; otherwise a fixed 0.22 is
 * added.
 */
using UnityEngine;

namespace TordeRel
{
    public class EnsureFoldoutColliderProtrusion : MonoBehaviour
    {
        private const float defaultProtrusion = 0.11f;
        private const float defaultDeltaSize = 0.22f;

        private const float centimeterProtrusion = 0.5f; // 5mm

        public Camera guiCamera;

        private BoxCollider boxCollider;

        void Awake()
        {
            ReferenceChecker.Check(gameObject, guiCamera);

            boxCollider = GetComponent<BoxCollider>();

            if (guiCamera != null && Device.supportsSizesInCentimeters)
            {
                // Converts half a centimeter to pixels: on a 1080-pixel-wide screen that is 6 cm
                // wide, 0.5 / 6 * 1080 = 90 pixels.
                float protrusion = centimeterProtrusion / Device.widthInCentimeters * Screen.width;
                // Measures that pixel span in world x through the camera and doubles it, one
                // protrusion for each side.
                float deltaSize = 2 * Mathf.Abs((guiCamera.ScreenToWorldPoint(new Vector3(0, 0)) - 
                                                 guiCamera.ScreenToWorldPoint(new Vector3(protrusion, 0))).x);
                AddSize(deltaSize);
            }
            else
            {
                AddSize(defaultDeltaSize);
            }
            
        }

        private void AddSize(float deltaSize)
        {
            Vector3 size = boxCollider.size;
            size.x += deltaSize;
            boxCollider.size = size;

        }
    }
}
