using UnityEngine;

/// <summary>
/// The juggernaut's explosion: it throws the parts of an exploded vehicle up and apart.
/// </summary>
public class ExplodeJuggernaut : MonoBehaviour
{
    public const float PropelSpeed = 10f;

    /// <summary>
    /// Pushes every rigid body of the vehicle up and away from the vehicle's centre.
    /// </summary>
    public static void PropelVehicles(GameObject vehicleRoot)
    {
        Vector3 centre = vehicleRoot.transform.position;
        foreach (Rigidbody body in vehicleRoot.GetComponentsInChildren<Rigidbody>())
        {
            Vector3 away = (body.position - centre).normalized + Vector3.up;
            body.velocity += away.normalized * PropelSpeed;
        }
    }
}
