/*
 * Destroys its own GameObject in Awake when another instance of this component sits on a
 * same-named GameObject.
 */
using UnityEngine;
using System.Linq;

public class UniqueGameObjectByName : MonoBehaviour {

    void Awake () {
		var hasNamesake = GameObject.FindObjectsOfType<UniqueGameObjectByName>().Any(s=> {
			return s != this && s.gameObject.name == this.gameObject.name;
		});
        if (hasNamesake) {
            DestroyImmediate(this.gameObject);
        }
	}
}
