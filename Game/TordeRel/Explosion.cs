using System;
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// An explosion that a vehicle can be part of; false until it has exploded. It explodes once.
    /// </summary>
    public class Explosion : MonoBehaviour
    {
        public bool isExploded { get; private set; }

        public event Action Exploded;

        public void Explode()
        {
            if (isExploded) return;
            isExploded = true;
            if (Exploded != null) Exploded();
        }
    }
}
