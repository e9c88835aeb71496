/*
 * Keeps two particle systems on the game camera's position each frame and switches their emission
 * by how fast the camera moves. InitDependencies must supply the camera and bike before Update can
 * do anything. SetPaused freezes both systems and makes Update skip all tracking until it is
 * unpaused. The standing system's emission is turned off while the camera moves fast and turned
 * back on once it slows.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    public class CameraParticles : MonoBehaviour
    {
        public ParticleSystem ParticlesStanding;
        public ParticleSystem ParticlesMoving;

        /// <summary>
        /// Both emissions stop while the camera's z is below this value, so with the default a
        /// camera at z -25 shows no particles.
        /// </summary>
        public float DisableAtDistance = -20f;

        protected Camera cam;
        protected Bike bike;

        protected Vector3 lastPosition;
        /// <summary>
        /// A frame-decayed speed estimate, not a true per-second velocity, compared against the
        /// thresholds of 20 and 100 in Update.
        /// </summary>
        protected Vector3 velocity;

        /// <summary>
        /// Latch that lets the fast-forward run only once per burst of fast movement.
        /// </summary>
        protected bool bigMovementHandled;
        protected bool isPaused;

        public Camera Camera => cam;

        public void InitDependencies(Camera camera, Bike bike)
        {
            this.cam = camera;
            this.bike = bike;
        }

        public void SetPaused(bool paused)
        {
            this.isPaused = paused;

            if (paused)
            {
                UtilsParticles.PauseParticles(ParticlesStanding);
                UtilsParticles.PauseParticles(ParticlesMoving);
            }
            else
            {
                UtilsParticles.UnpauseParticles(ParticlesStanding);
                UtilsParticles.UnpauseParticles(ParticlesMoving);
            }
        }

        void Start()
        {
            velocity = Vector3.zero;
            lastPosition = this.transform.position;
        }

        void Update()
        {
            if (isPaused)
            {
                return;
            }

            if (cam != null && cam.isActiveAndEnabled)
            {
                transform.position = cam.transform.position;
                velocity *= 0.9f;
                // Each frame scales the old value by 0.9 and adds ten times this frame's
                // displacement. A steady 1 unit per frame therefore settles near 10/(1-0.9) = 100,
                // and 0.2 units per frame settles near 20.
                velocity += (transform.position - lastPosition) / 0.1f;
                lastPosition = transform.position;

                // bike must be set by now, since its Color is read on every active frame; a
                // brightness under 0.8 hides both systems.
                if (cam.transform.position.z < DisableAtDistance
                    || UtilsColor.Brightness(bike.Color) < 0.8f)
                {
                    UtilsParticles.StopParticleEmission(ParticlesStanding);
                    UtilsParticles.StopParticleEmission(ParticlesMoving);
                    return;
                }

                UtilsParticles.StartParticleEmission(ParticlesStanding);
                UtilsParticles.StartParticleEmission(ParticlesMoving);

                // The latch stays set until speed falls under 20. While it is set and speed stays
                // above 100, control falls to the last branch, which stops standing emission.
                // Simulate(15) advances the standing system 15 seconds so it fills at once.
                if (velocity.sqrMagnitude > 100*100 && !bigMovementHandled)
                {
                    // Quickly to all particles.
                    bigMovementHandled = true;
                    ParticlesStanding.Simulate(15);
                    ParticlesStanding.Play();
                    UtilsParticles.StartParticleEmission(ParticlesStanding);
                }
                else if (velocity.sqrMagnitude < 20*20)
                {
                    // enable standing particles
                    bigMovementHandled = false;
                    UtilsParticles.StartParticleEmission(ParticlesStanding);
                }
                else
                {
                    // disable standing particles
                    UtilsParticles.StopParticleEmission(ParticlesStanding);
                }

            }
        }

    }
}
