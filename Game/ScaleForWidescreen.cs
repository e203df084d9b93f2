/*
 * On Start, stretches the local scale on the chosen axes by how far the screen's aspect ratio
 * exceeds maxScreenRatio. Narrower screens are left unchanged.
 */
using UnityEngine;

public class ScaleForWidescreen : MonoBehaviour
{
    // ratio e.g. 16:9
    public float maxScreenRatio = 16f/9f;

    public bool scaleX;
    public bool scaleY;
    public bool scaleZ;

    void Start()
    {
        var screenRatio = (float)(Screen.width) / (float)(Screen.height);

        if (screenRatio > maxScreenRatio)
        {
            // A 2400×1080 screen has a ratio of about 2.22, which gives a factor of 2.22 / 1.78 ≈
            // 1.25.
            var scale = screenRatio / maxScreenRatio;

            var newScale = transform.localScale;

            if (scaleX)
                newScale.x *= scale;

            if (scaleY)
                newScale.y *= scale;

            if (scaleZ)
                newScale.z *= scale;

            transform.localScale = newScale;

        }
    }
}
