/*
 * Empty Start; the component does nothing at runtime.
 */
using UnityEngine;

public class CheckFontCharacters : MonoBehaviour
{
	private void Start()
	{
	}
}
