/*
 * Shows the elapsed game time and a button that writes an error to the Unity log.
 */
using UnityEngine;

public class FlurryTestError : MonoBehaviour {
    void OnGUI() {
        GUI.Label( new Rect( 10, 10, 100, 30 ), string.Format( "T:{0}", Time.time ) );
        if (GUI.Button( new Rect( 10, 100, 200, 100 ), "LogError" )) {
            Debug.LogError( "Flurry TestError" );
        }
    }
}
