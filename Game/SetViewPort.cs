/*
 * Declares ratio, background color and camera fields without any behaviour.
 */
using UnityEngine;
using TordeRel;

public class SetViewPort : MonoBehaviour
{
    private float targetRatio;
    private float currentRatio;
    public Color bgrdColor;
    private Camera clearScreenCamera;
}
