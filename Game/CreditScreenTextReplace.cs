/*
 * Component whose Start has no body, so it has no effect at runtime.
 */
using UnityEngine;

public class CreditScreenTextReplace : MonoBehaviour
{
	void Start () 
	{
	}
}
