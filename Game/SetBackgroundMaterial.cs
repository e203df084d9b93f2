/*
 * On Start, gives the renderer of the direct child named Background the background material. If
 * that child is missing, it logs a warning and stops.
 */
using UnityEngine;

[AddComponentMenu( "TordeRel/SetBackgroundMaterial" )]
public class SetBackgroundMaterial : MonoBehaviour
{
    public Material background;
    
    void Start()
    {
        Transform childBackground = transform.Find("Background");
        if (childBackground == null)
        {
            Debug.LogWarning("No Background child found");
            return;
        }
        childBackground.gameObject.GetComponent<Renderer>().material = background;
    }
}
