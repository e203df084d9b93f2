/*
 * An immutable pair of Vector3 positions, set once by the constructor and exposed through readonly
 * fields.
 */
using UnityEngine;

namespace TordeRel.WorldMapMoverInternal
{
    internal class PositionPair
    {
        public readonly Vector3 world;
        public readonly Vector3 worldName;

        public PositionPair(Vector3 world, Vector3 worldName)
        {
            this.world = world;
            this.worldName = worldName;
        }
    }
}
