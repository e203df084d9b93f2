/*
 * Moves this object to a fixed offset position, then places nine named children at the edges and
 * centre of the GUI camera's orthographic view. The children form Upper, Center and Lower rows,
 * each with Left, Center and Right. The camera comes from the field or from the GUICamera tag and
 * is passed to ReferenceChecker.Check before use.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/ScreenEdgeLayout")]
public class ScreenEdgeLayout : MonoBehaviour {
	
	public readonly Vector3 POSITION = new Vector3(-1000, 0, 0);
	
	public Camera GUICamera;
	public bool isLocatedAtOffsetPosition = true;
	public bool keepYZCoords;
	
	private void Start() {
		
		if (isLocatedAtOffsetPosition) {
			if (keepYZCoords) {
				transform.position = new Vector3(POSITION.x, transform.position.y, transform.position.z);
			}
			else {
				transform.position = POSITION;
			}
		}
		
		if (GUICamera == null) {
			var guicam = GameObject.FindGameObjectWithTag("GUICamera");
			if(guicam) {
				GUICamera = guicam.GetComponent<Camera>();
			}
		}
		
		ReferenceChecker.Check(gameObject, GUICamera);
		
		// Example: orthographicSize 5, aspect 1.6 and Screen.width 1280 give halfWidth 8, a
		// pixelSize of 0.0125 world units, a left x of 8.0125 and a right x of -8.
		var halfHeight			= GUICamera.orthographicSize;
		var halfWidth			= halfHeight * GUICamera.aspect;
		var halfPixels			= Screen.width / 2f;
		var pixelSize			= halfWidth / halfPixels;
		
		var leftRightOffsetX	= halfWidth + pixelSize;
		
		var leftPosition		= new Vector2(leftRightOffsetX, halfHeight);
		var centerPosition		= new Vector2(0, halfHeight);
		var rightPosition		= new Vector2(-halfWidth, halfHeight);
		
		var upperName			= "Upper";
		var middleName			= "Center";
		var lowerName			= "Lower";

		var names = new string[] { upperName,	middleName,		lowerName};
		var offsetY = new float[] {	halfHeight,	0,				-halfHeight };

					
		// The three rows reuse the same x values with y set to +halfHeight, 0 and -halfHeight. A
		// missing child makes Find return null, and the assignment then throws.
		for(int i = 0; i < 3; ++i) {
			var currentOffsetY = offsetY[i];
			leftPosition.y = currentOffsetY;
			centerPosition.y = currentOffsetY;
			rightPosition.y = currentOffsetY;
			
			var currentName = names[i];
			transform.Find(currentName + "Left").localPosition = leftPosition;
			transform.Find(currentName + "Center").localPosition = centerPosition;
			transform.Find(currentName + "Right").localPosition = rightPosition;
		}
	}
	
    private void OnDrawGizmos()
    {
		Gizmos.color = Color.magenta;
		Vector3 pos = this.transform.position;
		Gizmos.DrawLine(new Vector3(-1f, -1f, 0f) + pos, new Vector3(1f, -1f, 0f) + pos);
		Gizmos.DrawLine(new Vector3(1f, -1f, 0f) + pos, new Vector3(1f, 1f, 0f) + pos);
		Gizmos.DrawLine(new Vector3(1f, 1f, 0f) + pos, new Vector3(-1f, 1f, 0f) + pos);
		Gizmos.DrawLine(new Vector3(-1f, 1f, 0f) + pos, new Vector3(-1f, -1f, 0f) + pos);
		Gizmos.color = Color.white;

    }	
}
