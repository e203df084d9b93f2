/*
 * Decides whether two saved bridge links are the same link. They must share link type and track
 * flag, and their endpoints, rounded to whole units, must match in either direction. IsEqual holds
 * the rule and can be called directly within the assembly. The interface Equals and GetHashCode
 * let the comparer drive hashed collections and LINQ Distinct.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BridgeConstructor {
    public class BridgeLinkSaveDataComparer : IEqualityComparer<BridgeLinkSaveData> {
        bool IEqualityComparer<BridgeLinkSaveData>.Equals(BridgeLinkSaveData a, BridgeLinkSaveData b) {
            return IsEqual(a, b);
        }

        /// <summary>
        /// Hashes what IsEqual compares: type, track flag and the rounded endpoints in either order.
        /// </summary>
        int IEqualityComparer<BridgeLinkSaveData>.GetHashCode(BridgeLinkSaveData link) {
            // Summing the from and to coordinates makes the hash ignore direction, so a reversed
            // link hashes alike: (1,2)->(4,3) and (4,3)->(1,2) both add 1+4 + (2+3)*7 to the same
            // base.
            return ((int)link.linkType * 31 + (int)link.isTrack) * 31 +
                   Mathf.RoundToInt(link.posFrom.x) + Mathf.RoundToInt(link.posTo.x) +
                   (Mathf.RoundToInt(link.posFrom.y) + Mathf.RoundToInt(link.posTo.y)) * 7;
        }

        internal static bool IsEqual(BridgeLinkSaveData a, BridgeLinkSaveData b) {
            return a.isTrack == b.isTrack &&
                   a.linkType == b.linkType &&
                   AreInSameLocation(a, b);
        }

        private static bool AreInSameLocation(BridgeLinkSaveData a, BridgeLinkSaveData b) {
            int aX1 = Mathf.RoundToInt(a.posFrom.x);
            int aY1 = Mathf.RoundToInt(a.posFrom.y);
            int aX2 = Mathf.RoundToInt(a.posTo.x);
            int aY2 = Mathf.RoundToInt(a.posTo.y);
            int bX1 = Mathf.RoundToInt(b.posFrom.x);
            int bY1 = Mathf.RoundToInt(b.posFrom.y);
            int bX2 = Mathf.RoundToInt(b.posTo.x);
            int bY2 = Mathf.RoundToInt(b.posTo.y);
            // The second call swaps b's endpoints. For example, a (0.4,1)->(3,2) matches b
            // (3,2)->(0,1), because 0.4 rounds to 0 and the reversed pair lines up.
            return IsSameVector(aX1, aY1, aX2, aY2, bX1, bY1, bX2, bY2) ||
                   IsSameVector(aX1, aY1, aX2, aY2, bX2, bY2, bX1, bY1);
        }

        private static bool IsSameVector(int aX1, int aY1, int aX2, int aY2, int bX1, int bY1, int bX2, int bY2) {
            return aX1 == bX1 &&
                   aY1 == bY1 &&
                   aX2 == bX2 &&
                   aY2 == bY2;
        }
    }
}
