/*
 * On Start, replaces the MeshRenderer's material with the assigned runtimeMaterial.
 */
using UnityEngine;

public class SetRuntimeMaterial : MonoBehaviour {

    public Material runtimeMaterial;

    void Start() {
        GetComponent<MeshRenderer>().material = runtimeMaterial;
    }
}
