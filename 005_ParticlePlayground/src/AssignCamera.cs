using TordeRel;
using UnityEngine;

/// <summary>
/// Runs in the editor too, so the canvas gets its camera while editing the scene.
/// </summary>
[ExecuteInEditMode]
public class AssignCamera : MonoBehaviour 
{
    public Canvas canvas;
    public string cameraTag = "Main Camera"; // default
    public Camera cam;

    void Update()
    {
        // With no canvas assigned nothing happens; the GetComponent fallback below is never
        // reached from here.
        if (canvas == null)
            return;

        // Only fills an empty worldCamera, so a camera set by hand is kept.
        if( canvas.worldCamera == null )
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
