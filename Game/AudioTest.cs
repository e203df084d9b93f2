/*
 * Draws two immediate-mode buttons, each of which plays a named sound through AudioController when
 * clicked.
 */
using UnityEngine;

public class AudioTest : MonoBehaviour {
    void OnGUI() {
        if (GUI.Button( new Rect( 10, 10, 100, 30 ), "play1" )) {
            AudioController.Play( "BuildLink" );
        }
        if (GUI.Button( new Rect( 10, 50, 100, 30 ), "play2" )) {
            AudioController.Play( "BuildError" );
        }
    }
}
