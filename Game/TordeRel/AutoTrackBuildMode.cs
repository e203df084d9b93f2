/*
 * Decides whether a newly drawn bridge link should automatically become a track. IsTrack checks
 * the link's angle to the x axis and gathers the track links already at each end joint. At
 * grounded joints it adds virtual tracks according to their TrackBuildType. It then requires small
 * angles to all those tracks, at most one track at each end with at least one in total, and no
 * track at either end already leading off toward the side the new link takes. Track holds just the
 * two positions used in these comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TordeRel {
    internal static class AutoTrackBuildMode {
        public static bool IsTrack(BridgeLinkSaveData linkSaveData, float maxAngleToXAxis,
            float maxAngleToExistingTrack,
            Func<Vector2, BridgeJoint> getJointAtPosition, Func<Vector3, Vector2> mapToGridPlaneNoRotation) {
            var fromPos = (Vector2) linkSaveData.posFrom;
            var toPos = (Vector2) linkSaveData.posTo;
            var linkLengthVector = toPos - fromPos;

            // Angles are folded into 0 to 90 degrees, so the direction of the link does not
            // matter: a link pointing straight left measures 180, folds to 0 and passes.
            if (!IsInsideMaximumAngleToXAxis(linkLengthVector, maxAngleToXAxis)) {
                return false;
            }

            var fromJoint = getJointAtPosition(fromPos);
            var toJoint = getJointAtPosition(toPos);

            var fromJointTracks = new List<Track>();
            var toJointTracks = new List<Track>();
            if (fromJoint != null) {
                // GetTracks leaves out any link that approximates this one, so an existing copy of
                // the link is not counted as its own neighbour.
                fromJointTracks.AddRange(GetTracks(linkSaveData, fromJoint));
            }

            if (toJoint != null) {
                toJointTracks.AddRange(GetTracks(linkSaveData, toJoint));
            }

            // A missing joint counts as ungrounded and contributes no tracks.
            var isFromJointGrounded = fromJoint != null && fromJoint.Grounded;
            var isToJointGrounded = toJoint != null && toJoint.Grounded;

            if (isFromJointGrounded) {
                AddVirtualTracks(mapToGridPlaneNoRotation, fromJoint, fromJointTracks);
            }

            if (isToJointGrounded) {
                AddVirtualTracks(mapToGridPlaneNoRotation, toJoint, toJointTracks);
            }

            if (!IsAngleToTracksInsideLimit(fromJointTracks, linkLengthVector, maxAngleToExistingTrack) ||
                !IsAngleToTracksInsideLimit(toJointTracks, linkLengthVector, maxAngleToExistingTrack)) {
                return false;
            }

            var numberOfTracksAtFromJoint = fromJointTracks.Count();
            var numberOfTracksAtToJoint = toJointTracks.Count();
            // Only the counts (0,1), (1,0) and (1,1) pass; two ends with no tracks (0,0) fail, and
            // so does any joint that already has two tracks.
            if ((numberOfTracksAtFromJoint == 0 && numberOfTracksAtToJoint == 1) ||
                (numberOfTracksAtFromJoint == 1 && numberOfTracksAtToJoint == 0) ||
                (numberOfTracksAtFromJoint == 1 && numberOfTracksAtToJoint == 1)) {
                // Each joint has at most one other track and at least one of them has one
            }
            else {
                return false;
            }
            
            // The flag gives the side the new link leaves each joint toward: at the from joint it
            // points to the to joint, and the reverse at the to joint.
            var isGeneralDirectionAtFromJointUnoccupied = IsGeneralDirectionUnoccupied(fromPos, fromJointTracks, toPos.x > fromPos.x);
            var isGeneralDirectionAtToJointUnoccupied = IsGeneralDirectionUnoccupied(toPos, toJointTracks, fromPos.x > toPos.x);
            return isGeneralDirectionAtFromJointUnoccupied && isGeneralDirectionAtToJointUnoccupied;
        }

        /// <summary>
        /// Orients each track so it points away from this joint, and reports the side occupied if
        /// any track leaves toward it. If the new link leaves a joint at x 0 to the right, a track
        /// from (0,0) to (-2,0) leaves to the left, so the right side is free.
        /// </summary>
        private static bool IsGeneralDirectionUnoccupied(Vector2 jointPosition, List<Track> tracks, bool trackExtendsRightFromJoint) {
            bool occupied = false;
            foreach (var track in tracks) {
                bool trackOccupyingThisDirection;
                if (BridgeController.AreJointPositionsTheSame(track.start, jointPosition)) {
                    trackOccupyingThisDirection = IsOnSameSide(track.start, track.end, trackExtendsRightFromJoint);
                }
                else {
                    trackOccupyingThisDirection = IsOnSameSide(track.end, track.start, trackExtendsRightFromJoint);
                }

                if (trackOccupyingThisDirection) occupied = true;
            }

            return !occupied;
        }

        /// <summary>
        /// The comparisons are strict, so a track whose ends share an x value occupies neither
        /// side.
        /// </summary>
        private static bool IsOnSameSide(Vector2 start, Vector2 end, bool trackExtendsRight) {
            if (trackExtendsRight) return end.x > start.x;
            return end.x < start.x;
        }

        /// <summary>
        /// None adds virtual tracks for both flag values, Left only for true, Right only for false,
        /// and Continue adds none. With None, a grounded joint ends up with at least two tracks and
        /// so fails the count check in IsTrack.
        /// </summary>
        private static void AddVirtualTracks(Func<Vector3, Vector2> mapToGridPlaneNoRotation, BridgeJoint joint,
            List<Track> tracks) {
            switch (joint.TrackBuildType) {
                case TrackBuildType.None:
                    tracks.Add(GetVirtualTrackForGroundedJoint(joint, mapToGridPlaneNoRotation, true));
                    tracks.Add(GetVirtualTrackForGroundedJoint(joint, mapToGridPlaneNoRotation, false));
                    break;
                case TrackBuildType.Left:
                    tracks.Add(GetVirtualTrackForGroundedJoint(joint, mapToGridPlaneNoRotation, true));
                    break;
                case TrackBuildType.Right:
                    tracks.Add(GetVirtualTrackForGroundedJoint(joint, mapToGridPlaneNoRotation, false));
                    break;
                case TrackBuildType.Continue:
                    break;
            }
        }

        private static Track GetVirtualTrackForGroundedJoint(
            BridgeJoint joint,
            Func<Vector3, Vector2> mapToGridPlaneNoRotation,
            bool towardsRight
        ) {
            // The virtual track runs from the joint to the joint plus or minus the mapped (-1,0,0)
            // vector, depending on towardsRight.
            Vector2 jointPosition = joint.GetCurrentPos();
            Vector3 unitVector = new Vector3(-1, 0, 0);
            if (towardsRight) {
                return new Track(jointPosition, jointPosition + mapToGridPlaneNoRotation(unitVector));
            }

            return new Track(jointPosition, jointPosition - mapToGridPlaneNoRotation(unitVector));
        }

        /// <summary>
        /// Takes the track links attached to the joint, leaves out the one being tested, and turns
        /// each into a Track from its two joints' current positions.
        /// </summary>
        private static List<Track> GetTracks(BridgeLinkSaveData linkSaveData, BridgeJoint joint) {
            return joint.GetLinks().Where(l => l.IsTrack && !l.Approximates(linkSaveData))
                .Select(l => {
                    var start = l.GetJoint(0).GetCurrentPos();
                    var end = l.GetJoint(1).GetCurrentPos();
                    return new Track(start, end);
                })
                .ToList();
        }

        private static bool IsInsideMaximumAngleToXAxis(Vector2 linkVector, float maxAngleToXAxis) {
            return IsInsideMaximumAngle(linkVector, Vector2.right, maxAngleToXAxis);
        }

        private static bool IsInsideMaximumAngleToExistingTrack(
            Vector2 linkVector,
            Vector2 otherVector,
            float maxAngleToExistingTrack
        ) {
            return IsInsideMaximumAngle(linkVector, otherVector, maxAngleToExistingTrack);
        }

        private static bool IsInsideMaximumAngle(Vector2 linkVector, Vector2 otherVector, float maximumAngle) {
            return GetAcuteAngle(Mathf.Abs(Vector2.Angle(linkVector, otherVector))) <= maximumAngle;
        }

        /// <summary>
        /// Folds an angle above 90 onto its supplement, so 150 becomes 30, because only the line
        /// matters here and not its direction.
        /// </summary>
        private static float GetAcuteAngle(float absoluteAngle) {
            if (absoluteAngle > 90f) {
                absoluteAngle = 180f - absoluteAngle;
            }

            return absoluteAngle;
        }
        
        /// <summary>
        /// An empty track list passes.
        /// </summary>
        private static bool IsAngleToTracksInsideLimit(IEnumerable<Track> tracks, Vector2 linkLengthVector, float maxAngleToExistingTrack) {
            // Any of the existing tracks meets the link at too large an angle
            if (tracks.Any(t => !IsInsideMaximumAngleToExistingTrack(t.GetLengthVector(), linkLengthVector, maxAngleToExistingTrack))) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The endpoints keep the link's joint order; IsGeneralDirectionUnoccupied reorients them for
    /// each joint.
    /// </summary>
    internal class Track {
        public readonly Vector2 start;
        public readonly Vector2 end;

        public Track(Vector2 start, Vector2 end) {
            this.start = start;
            this.end = end;
        }

        public Vector2 GetLengthVector() {
            return end - start;
        }
    }
}
