// Stand-in for the IronSource SDK's event receiver object. No SDK calls back here, so it raises
// nothing.
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
}
