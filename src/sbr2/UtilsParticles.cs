/*
 * Null-tolerant helpers for particle systems: pausing freezes the particles in place and Play
 * resumes them, while toggling emission only stops or starts new particles and lets existing ones
 * finish.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsParticles
    {
        public static void PauseParticles(ParticleSystem particles)
        {
            if (particles != null)
                particles.Pause();
        }

        public static void UnpauseParticles(ParticleSystem particles)
        {
            if (particles != null)
                particles.Play();
        }

        public static void StartParticleEmission(ParticleSystem particles)
        {
            if (particles != null)
            {
                // The emission module is a struct, yet setting enabled on this local copy still
                // changes the particle system it came from.
                var emission = particles.emission;
                emission.enabled = true;
            }
        }

        public static void StopParticleEmission(ParticleSystem particles)
        {
            if (particles != null)
            {
                var emission = particles.emission;
                emission.enabled = false;
            }
        }
    }
}
