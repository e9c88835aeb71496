/*
 * Exposes an object's activity, world position and velocity, and fills caller-supplied lists with
 * the points a camera should track or treat as interesting.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICameraman2DObject
{
    bool IsActive();
    Vector3 GetWorldPosition();
    void FillPositionsToTrackForCamera(List<Vector3> positions);
    void FillPointsOfInterestForCamera(List<Vector3> positions);
    Vector2 GetVelocityVectorInWorld();
}
