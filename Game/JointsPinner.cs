/*
 * Draws a "Pin Joints" toggle at three quarters of the screen width that sets
 * BridgeJoint.pinAllJoints, but only while the cheat GUI is visible and no simulation is running.
 */
using UnityEngine;
using TordeRel;


public class JointsPinner : MonoBehaviour
{
    bool isVisible { get { return !SingletonInitializationBehaviour<BridgeController>.instance.isSimulationRunning; } }
    void OnGUI()
    {
        if (!SingletonMonoBehaviour<Cheat>.Instance.isGuiVisible) return;
        if (!isVisible) return;

        float xFactor = StuntsScreen.GetXFactor();
        BridgeJoint.pinAllJoints = GUI.Toggle(new Rect(Screen.width * 0.75f, 0, 200.0f * xFactor, 40), BridgeJoint.pinAllJoints, "Pin Joints");
    }
}
