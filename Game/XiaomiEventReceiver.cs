/*
 * Destroys its whole GameObject as soon as Start runs.
 */
using UnityEngine;

public class XiaomiEventReceiver : MonoBehaviour {
    public bool testInEditor = false;

    public void Start()
    {
        Destroy(this.gameObject);
    }
}
