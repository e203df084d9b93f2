/*
 * Rescales the text mesh once in Awake, inversely to screen height: at a Screen.height of 525 the
 * scale doubles, and at 2100 it halves.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/ScaleTextMeshToScreen")]
public class ScaleTextMeshToScreen : MonoBehaviour {
	void Awake() {
		tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
		mesh.scale = mesh.scale * 1050f / Screen.height;
	}
}
