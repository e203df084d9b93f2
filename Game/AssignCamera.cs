using TordeRel;
using UnityEngine;

/// <summary>
/// Runs in the editor too, so the canvas gets its camera while editing the scene.
/// </summary>
[ExecuteInEditMode]
public class AssignCamera : MonoBehaviour 
{
    public Canvas canvas;
    public string cameraTag = "MainCamera"; // default
    public Camera cam;

    void Update()
    {
        // Only fills an empty worldCamera, so a camera set by hand is kept; with no canvas assigned
        // the object's own canvas is used.
        if( canvas == null || canvas.worldCamera == null )
        {
            if (canvas == null)
            {
                canvas = this.GetComponent<Canvas>();
            }

            if (canvas == null)
                return;

            if (cam == null )
            {
                GameObject camObj = GameObject.FindGameObjectWithTag(cameraTag);

                if (camObj != null)
                    cam = camObj.GetComponent<Camera>();
            }

            // May assign null when no object has the tag; the lookup then repeats every frame.
            canvas.worldCamera = cam;
        }
    }
}
