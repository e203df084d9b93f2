/*
 * Empty gizmo hook; the component draws nothing and keeps no state.
 */
using UnityEngine;

public class BridgeStart : MonoBehaviour
{
	private void OnDrawGizmos()
	{
	}
}
