using System.Collections.Generic;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The player's bike as the camera and the game see it. It is moved by the engine's physics; its
    /// velocity is measured between fixed frames. A trigger contact with an object tagged
    /// "Deadly" ends the game.
    /// </summary>
    public class Bike : MonoBehaviour, ICameraman2DObject
    {
        public const string DeadlyTag = "Deadly";

        public Color Color = Color.white;

        public OnGameOverDetected OnGameOverDetected;

        protected Vector3 lastPosition;
        protected Vector2 velocity;

        void Start()
        {
            lastPosition = transform.position;
        }

        void FixedUpdate()
        {
            velocity = (transform.position - lastPosition) / Time.fixedDeltaTime;
            lastPosition = transform.position;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag(DeadlyTag) && OnGameOverDetected != null)
                OnGameOverDetected(other);
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public Vector3 GetWorldPosition()
        {
            return transform.position;
        }

        public void FillPositionsToTrackForCamera(List<Vector3> positions)
        {
            positions.Clear();
            positions.Add(transform.position);
        }

        public void FillPointsOfInterestForCamera(List<Vector3> positions)
        {
            positions.Clear();
            positions.Add(transform.position);
        }

        public Vector2 GetVelocityVectorInWorld()
        {
            return velocity;
        }
    }
}
