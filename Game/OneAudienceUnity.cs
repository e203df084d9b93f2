/*
 * Holds only an inspector-set app identifier string, with no behaviour of its own.
 */
using UnityEngine;



public class OneAudienceUnity : MonoBehaviour
{
	public string appId;
}
