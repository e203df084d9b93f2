using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// An explosion that a vehicle can be part of; false until it has exploded.
    /// </summary>
    public class Explosion : MonoBehaviour
    {
        public bool isExploded { get; private set; }
    }
}
