/*
 * Switches water vertex displacement on or off for all shaders through a pair of global keywords
 * that follow this component's enabled state, and looks up the sibling WaterBase at start.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(WaterBase))]
public class Displace : MonoBehaviour {
	private WaterBase waterBase;

	public void Start() {
		if( !waterBase )
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
	}

	public void OnEnable() {
		// Setting ON and clearing OFF together leaves exactly one of the two keywords set.
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
	}
	
	public void OnDisable() {
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}
