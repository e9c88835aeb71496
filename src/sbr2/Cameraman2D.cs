/*
 * Moves a camera holder in FixedUpdate so the tracked object's positions, together with any extra
 * focus locations, stay centered and framed. Each step averages those positions for x and y and
 * derives a zoom z from the horizontal and vertical field of view. It then corrects for the
 * holder's x tilt and shifts the holder so the object stays inside the safe-zone margins. Update
 * only runs the timer that holds a follow speed change from ChangeFollowSpeedByFactorForTime and
 * then blends it back to one. SetGameCamera, SetObjectToTrack and Config must be set before
 * tracking starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

namespace zenvelin.sbr2
{
    public class Cameraman2D : MonoBehaviour
    {
        public CameramanConfig Config;

        [NonSerialized]
        public float DistanceOffset = 0;

        protected Transform gameCameraHolder;
        protected Camera gameCamera;

        protected ICameraman2DObject objectToTrack;

        /// <summary>
        /// Factors as given to ChangeFollowSpeedByFactorForTime; the revert blend starts from
        /// these.
        /// </summary>
        protected Vector2 followSpeedChangeFactorsStart = Vector2.one;
        /// <summary>
        /// Multipliers on the x and y follow speed, one meaning unchanged.
        /// </summary>
        protected Vector2 followSpeedChangeFactors = Vector2.one;
        
        /// <summary>
        /// Points that every center and zoom calculation includes next to the tracked object's own
        /// positions; added entries are kept unique.
        /// </summary>
        protected List<Vector3> extraFocusLocations;

        /// <summary>
        /// Seconds the changed factors are held unchanged before reverting begins.
        /// </summary>
        protected float followSpeedChangeTimer;
        /// <summary>
        /// Counts down from Config.FollowSpeedChangeRevertDuration while the factors blend back to
        /// one.
        /// </summary>
        protected float followSpeedChangeRevertTimer;

        /// <summary>
        /// Scratch lists reused on every step, so each user clears or refills them before reading.
        /// </summary>
        protected List<Vector3> tmpPositionsToFollow = new List<Vector3>(10);
        protected List<Vector3> tmpPositionsOfInterest = new List<Vector3>(10);

        protected List<Vector3> tmpCalcCenterForPositions   = new List<Vector3>(30);
        protected List<Vector3> tmpCalcCamDistanceForPositions = new List<Vector3>(30);

        [NonSerialized] 
        public float MaxDistanceOffset = 0;

        protected Vector3 targetPosition;

        public void SetObjectToTrack(ICameraman2DObject obj)
        {
            this.objectToTrack = obj;
        }

        public void SetGameCamera(Transform cameraHolder, Camera cam)
        {
            this.gameCameraHolder = cameraHolder;
            this.gameCamera = cam;
            this.targetPosition = this.gameCamera.transform.position;
        }

        protected FloatAverageQueue tmpFollowSpeedsForPositionX = new FloatAverageQueue(10);

        void Awake()
        {
            this.extraFocusLocations = new List<Vector3>();
        }

        void Update()
        {
            if (gameCamera != null && gameCamera.isActiveAndEnabled)
            {
                if (objectToTrack != null && objectToTrack.IsActive())
                {
                    // While the hold timer runs, the factors stay as set and the revert timer is
                    // not touched.
                    if (followSpeedChangeTimer > 0)
                    {
                        followSpeedChangeTimer -= Time.deltaTime;
                        return;
                    }

                    if (Mathf.Abs(1-followSpeedChangeFactors.x) > 0.05f || 
                        Mathf.Abs(1-followSpeedChangeFactors.y) > 0.05f)
                    {
                        followSpeedChangeRevertTimer -= Time.deltaTime;
                        // Progress of the revert from 0 to 1. For example, with a duration of 2
                        // and 1.5 left, it is 0.25, so a start factor of 0.5 becomes Lerp(0.5, 1,
                        // 0.25) = 0.625.
                        var revertTime = 1 - followSpeedChangeRevertTimer / Config.FollowSpeedChangeRevertDuration;
                        followSpeedChangeFactors.x = Mathf.Lerp(followSpeedChangeFactorsStart.x, 1, revertTime);
                        followSpeedChangeFactors.y = Mathf.Lerp(followSpeedChangeFactorsStart.y, 1, revertTime);
                    }
                    else
                    {
                        // reset to ensure reset
                        followSpeedChangeFactors = Vector2.one;
                    }

                }
            }
        }

        private void FixedUpdate()
        {
            if (gameCamera != null && gameCamera.isActiveAndEnabled)
            {
                if (objectToTrack != null && objectToTrack.IsActive())
                {
                    CenterCameraOnTrackedObjects(false);
                }
            }
        }
        
        /// <summary>
        /// The x velocity feeds a 10-slot FloatAverageQueue. When the result is raised, it is built
        /// from Config.FollowSpeedPosition, not from the argument.
        /// </summary>
        protected float GetAdaptiveFollowSpeedForPosition(float followSpeedForPosition)
        {
            var v = objectToTrack.GetVelocityVectorInWorld();
            tmpFollowSpeedsForPositionX.Enqueue(v.x);
            tmpFollowSpeedsForPositionX.UpdateAverage();

            // below 15 speed no speed change (=> moderate speed stay)
            // above that speed normalize from 0 to 40 and use that for the check:
            // tmpFollowSpeed = Max(0, (Abs(FollowSpeeds.Average()) - 15) / 40)
            var speedFactor = Mathf.Max(0, (Mathf.Abs(tmpFollowSpeedsForPositionX.Average()) - 15) / 40);

            if (speedFactor > 0)
            {
                // With an average |x| speed of 35, the factor is (35-15)/40 = 0.5, so speed is
                // FollowSpeedPosition plus half the gap to MaxFollowSpeedPosition. The factor is
                // not capped at 1, so above 55 speed the result goes past the maximum, up to 200.
                followSpeedForPosition = Mathf.Min(200, Config.FollowSpeedPosition + Mathf.Max(0, Config.MaxFollowSpeedPosition-Config.FollowSpeedPosition) * speedFactor);
            }

            return followSpeedForPosition;
        }

        public void CenterCameraOnTrackedObjects(bool immediately)
        {
            objectToTrack.FillPositionsToTrackForCamera(tmpPositionsToFollow);
            var centerForPositions = CalcCenterForPositions(tmpPositionsToFollow);

            if (centerForPositions.HasValue)
            {
                var deltaTime = Time.fixedDeltaTime;
                float followSpeedForPosition = Config.FollowSpeedPosition;
                followSpeedForPosition = GetAdaptiveFollowSpeedForPosition(followSpeedForPosition);

                // offset the pivot so the bike is on screen
                float pivotOffset; 
                var euler = gameCameraHolder.transform.rotation;
                // Tilt shift from the holder's x rotation and its depth distance to the object.
                // For example, 10 degrees at a distance of 20 gives about 0.176 × 20 ≈ 3.5.
                pivotOffset = Mathf.Tan(Mathf.Deg2Rad * euler.eulerAngles.x) * Mathf.Abs(gameCameraHolder.transform.position.z - objectToTrack.GetWorldPosition().z);

                // first handle x and y
                float newPositionX = Mathf.Lerp(gameCameraHolder.transform.position.x, centerForPositions.Value.x, immediately ? 1 : followSpeedForPosition * followSpeedChangeFactors.x * deltaTime);
                // This first y is measured from the untilted view point and only serves as the
                // center for the zoom calculation.
                float newPositionY = Mathf.Lerp(gameCameraHolder.transform.position.y - pivotOffset, centerForPositions.Value.y, immediately ? 1 : followSpeedForPosition * followSpeedChangeFactors.y * deltaTime);

                // second caculate camera zoom
                objectToTrack.FillPointsOfInterestForCamera(tmpPositionsOfInterest);
                float newPositionZ = CalcCameraDistanceForPositions(newPositionX, newPositionY, tmpPositionsOfInterest);
                newPositionZ = Mathf.Lerp(gameCameraHolder.transform.position.z, newPositionZ, immediately ? 1 : Config.FollowSpeedZoom * deltaTime);

                // final update for y pivot offset (we need calculate the offset again because the zoom could have changed)
                // Worked out again from the new z, because a zoom change alters the tilt shift.
                pivotOffset = Mathf.Tan(Mathf.Deg2Rad * euler.eulerAngles.x) * Mathf.Abs(newPositionZ - centerForPositions.Value.z);
                newPositionY = Mathf.Lerp(gameCameraHolder.transform.position.y, centerForPositions.Value.y + pivotOffset, immediately ? 1 : followSpeedForPosition * followSpeedChangeFactors.y * deltaTime);

                // actually move
                Vector3 newTargetPosition = new Vector3(newPositionX, newPositionY, newPositionZ);
                UtilsDebug.DrawCircle(centerForPositions.Value, 0.2f, Color.blue);

                Vector2 sm = Config.SafeZoneMargins;
                // The holder is placed before projecting, so the safe-zone test uses the position
                // just computed.
                gameCameraHolder.transform.position = newTargetPosition;
                var p = gameCamera.WorldToViewportPoint(objectToTrack.GetWorldPosition());
                if (p.x < sm.x || p.x > 1-sm.x || p.y < sm.y || p.y > 1-sm.y)
                {
                    // Clamps the object's viewport point into the margins and converts it back to
                    // the world at the same depth. The x/y difference then shifts the target so
                    // the object sits on the margin edge. For example, with a margin of 0.1, a
                    // viewport x of 0.95 is pulled to 0.9.
                    var c = gameCamera.ViewportToWorldPoint(new Vector3(Mathf.Clamp(p.x, sm.x, 1-sm.x), Mathf.Clamp(p.y, sm.y, 1-sm.y), p.z));
                    UtilsDebug.DrawCircle(c, 1f, Color.red);
                    var diff = objectToTrack.GetWorldPosition() - c;
                    newTargetPosition.x += diff.x;
                    newTargetPosition.y += diff.y;
                }
                gameCameraHolder.transform.position = newTargetPosition;
            }
            else
            {
                Debug.LogWarning("Cameraman could not center on any object because the new target position is null.");
            }
        }

        /// <summary>
        /// Returns null only when both the given positions and the extra focus locations are empty.
        /// </summary>
        public Vector3? CalcCenterForPositions(List<Vector3> positions)
        {
            tmpCalcCenterForPositions.Clear();
            tmpCalcCenterForPositions.AddRange(positions);
            tmpCalcCenterForPositions.AddRange(extraFocusLocations);
            return CalcVectorAverage(tmpCalcCenterForPositions);
        }

        public float CalcCameraDistanceForPositions(float centerX, float centerY, List<Vector3> positions)
        {
            tmpCalcCamDistanceForPositions.Clear();
            tmpCalcCamDistanceForPositions.AddRange(positions);
            tmpCalcCamDistanceForPositions.AddRange(extraFocusLocations);

            // With no positions at all, both largest distances stay negative infinity, the maximum
            // stays there, and the clamp returns Config.MinDistance.
            float largestDistance = float.NegativeInfinity;
            for (int i = 0; i < tmpCalcCamDistanceForPositions.Count; i++)
            {
                var distance = Mathf.Abs(tmpCalcCamDistanceForPositions[i].x - centerX);
                if (distance > largestDistance)
                {
                    largestDistance = distance;
                }
            }

            // https://stackoverflow.com/questions/7739645/field-of-view-aspect-ratio-and-bounding-cube
            float camDistX = largestDistance / Mathf.Tan(Utils.GetHorizontalFieldOfViewInRad(this.gameCamera) * 0.5f);

            float largestDistanceY = float.NegativeInfinity;
            for (int i = 0; i < tmpCalcCamDistanceForPositions.Count; i++)
            {
                var distanceY = Mathf.Abs(tmpCalcCamDistanceForPositions[i].y - centerY);
                if (distanceY > largestDistanceY)
                {
                    largestDistanceY = distanceY;
                }
            }

            // https://stackoverflow.com/questions/7739645/field-of-view-aspect-ratio-and-bounding-cube
            float camDistY = largestDistanceY / Mathf.Tan(gameCamera.fieldOfView * Mathf.Deg2Rad * 0.5f);

            // The larger of the two fitting distances, plus ExtraDistance, is clamped and then
            // negated into a z behind the tracked plane before DistanceOffset is added.
            return -1 * Mathf.Clamp(Mathf.Max(camDistX, camDistY) + Config.ExtraDistance, Config.MinDistance, Config.MaxDistance + MaxDistanceOffset) + this.DistanceOffset;
        }

        public Vector3? CalcVectorAverage(List<Vector3> vectors)
        {
            int length = vectors.Count;

            if (vectors != null && length > 0)
            {
                // A single vector is returned as it is, without averaging.
                if (length == 1)
                {
                    return vectors[0];
                }

                return ExtensionsGame.Average(vectors);
            }

            return null;
        }

         // Allows us to add focal points to center on an object.
         // Can add any number of focal points (Vector3) to the list of extraFocusLocations.
        public void AddExtraFocusLocations(Vector3[] locations)
        {
            Array.ForEach(locations, (c) =>
            {
                // Contains compares exactly, so a point that differs by any rounding is added as a
                // new entry.
                if (!extraFocusLocations.Contains(c))
                {
                    extraFocusLocations.Add(c);
                }
            });    
        }
    
        // Remove any extra focal points (Vector3) added to the list of extraFocusLocations.
        public void RemoveExtraFocusLocations(Vector3[] locations)
        {
            Array.ForEach(locations, (c) =>
            {
                if (extraFocusLocations.Contains(c))
                {
                    // Since additions are unique, removing the first match clears the value
                    // entirely.
                    extraFocusLocations.Remove(c);
                }
            });    
        }

        /// <summary>
        /// The factors apply at full strength for keepFactorsForSec, then blend back to one over
        /// Config.FollowSpeedChangeRevertDuration through Update. Factors already within 0.05 of
        /// one are snapped back at the first Update after the hold.
        /// </summary>
        public void ChangeFollowSpeedByFactorForTime(Vector2 factors, float keepFactorsForSec)
        {
            followSpeedChangeRevertTimer = Config.FollowSpeedChangeRevertDuration;
            followSpeedChangeTimer = keepFactorsForSec;
            followSpeedChangeFactors = factors;
            followSpeedChangeFactorsStart = factors;
        }

        /// <summary>
        /// Returns the follow speed factors, timers, MaxDistanceOffset and extra focus points to
        /// their starting state. DistanceOffset and the tracked object are left as they are.
        /// </summary>
        public void Reset()
        {
            MaxDistanceOffset = 0;
            followSpeedChangeFactorsStart = Vector2.one;
            followSpeedChangeFactors = Vector2.one;
            followSpeedChangeTimer = 0;
            followSpeedChangeRevertTimer = 0;

            if (extraFocusLocations != null)
            {
                extraFocusLocations.Clear();
            }
        }

    }
}
