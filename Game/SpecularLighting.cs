/*
 * Each frame, copies the forward direction of the assigned light transform into the _WorldLightDir
 * vector of the sibling WaterBase's shared material, and fetches WaterBase again if its reference
 * is lost.
 */
using UnityEngine;

#pragma warning disable 618, 649
[RequireComponent (typeof(WaterBase))]
[ExecuteInEditMode]
public class SpecularLighting : MonoBehaviour {
	public Transform specularLight;
	private WaterBase waterBase;
	
	// Use this for initialization
	public void Start () {
		waterBase = (WaterBase) gameObject.GetComponent(typeof(WaterBase));
	}
	
	// Update is called once per frame
	public void Update () {
		if (!waterBase) {
			waterBase = (WaterBase) gameObject.GetComponent(typeof(WaterBase));
		}
		
		if (specularLight && waterBase.sharedMaterial) {
			waterBase.sharedMaterial.SetVector ("_WorldLightDir", specularLight.transform.forward);
		}
	}
}
