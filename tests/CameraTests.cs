/*
 * Checks how the scene's cameraman follows the bike, sets its distance from the spread of focus
 * points, keeps the bike inside a safe zone and changes its follow speed for a time, and how the
 * camera particles track the camera. Each test moves the bike or the camera holder by hand,
 * advances the host frame by frame and reads the holder's position: x trails the bike and z holds
 * the negative camera distance. Drive stands in for physics, so its step per frame must agree with
 * the frame rate set in the constructor.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;
using zenvelin.sbr2;

namespace Tests
{
    public class CameraTests : SceneTest
    {
        Transform Holder => Scene.Game.CameraHolder;
        Transform BikeTransform => Scene.Bike.transform;

        public CameraTests()
        {
            // The 0.02 step in Drive is 1/50 s, so Drive's speed argument is in units per second.
            Host.SetFrameRate(50); // one fixed frame a frame
        }

        /// <summary>The host's physics: the bike moves at a steady speed along x.</summary>
        void Drive(float speed, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                BikeTransform.position += new Vector3(speed * 0.02f, 0, 0);
                Host.Frames(1);
            }
        }

        [Fact]
        public void CameraFollowsTheBikeAndFollowsFasterWhenItIsFast()
        {
            Drive(5, 200);
            float slowLag = BikeTransform.position.x - Holder.position.x;
            Assert.True(slowLag > 0);
            Drive(40, 200);
            float fastLag = BikeTransform.position.x - Holder.position.x;
            // Lag is compared per unit of speed. A slow lag of 1.0 is 0.2 per unit, so the fast
            // lag must stay under 0.14 × 40 = 5.6. A camera whose lag merely grew in proportion to
            // speed would fail.
            Assert.True(fastLag / 40 < slowLag / 5 * 0.7f, $"lag {slowLag} at 5, {fastLag} at 40");
        }

        [Fact]
        public void DistanceFollowsTheSpreadOfTheFocusWithinItsBounds()
        {
            var config = Scene.Cameraman.Config;
            Host.Frames(300);
            // With only the bike in focus there is no spread, so the distance rests at its
            // minimum.
            Assert.Equal(-config.MinDistance, Holder.position.z, 2);

            Scene.Cameraman.AddExtraFocusLocations(new[] { new Vector3(24, 0, 0) });
            Host.Frames(300);
            // With the bike near x = 0, the point at 24 gives a half spread of 12. The distance at
            // which half the horizontal field of view covers 12 is 12 / tan(fov/2), which is
            // exactly 12 at a 90° field of view, plus the extra distance.
            float expected = 12 / Mathf.Tan(Utils.GetHorizontalFieldOfViewInRad(Scene.Camera) / 2) + config.ExtraDistance;
            Assert.Equal(-expected, Holder.position.z, 1);

            Scene.Cameraman.AddExtraFocusLocations(new[] { new Vector3(400, 0, 0) });
            Scene.Cameraman.MaxDistanceOffset = 10;
            Scene.Cameraman.DistanceOffset = 2;
            Host.Frames(400);
            // A point at 400 would need more than the maximum, so the distance is clamped to
            // MaxDistance + 10 and then moved 2 closer. With a MaxDistance of 50 the holder sits
            // at z = -58.
            Assert.Equal(-(config.MaxDistance + 10) + 2, Holder.position.z, 1);
        }

        [Fact]
        public void BikePushedPastTheSafeZoneIsBroughtBackInside()
        {
            Host.Frames(100);
            BikeTransform.position = new Vector3(40, 0, 0);
            // One frame after the jump to x = 40 the bike must already be inside the margins, so
            // the correction is not spread over frames.
            Host.Frames(1);
            var margins = Scene.Cameraman.Config.SafeZoneMargins;
            var p = Scene.Camera.WorldToViewportPoint(BikeTransform.position);
            Assert.InRange(p.x, margins.x - 0.001f, 1 - margins.x + 0.001f);
            Assert.InRange(p.y, margins.y - 0.001f, 1 - margins.y + 0.001f);
            // The camera moves only as far as needed, which leaves the bike on the right margin,
            // for example at 0.8 with a margin of 0.2.
            Assert.Equal(1 - margins.x, p.x, 2);
        }

        [Fact]
        public void ExtraFocusLocationsShiftTheCentreUntilRemovedOrReset()
        {
            var cameraman = Scene.Cameraman;
            var bike = new System.Collections.Generic.List<Vector3> { new Vector3(2, 0, 0) };
            var extra = new[] { new Vector3(20, 4, 0) };
            cameraman.AddExtraFocusLocations(extra);
            cameraman.AddExtraFocusLocations(extra);
            // The mean of (2,0,0) and (20,4,0) is (11,2,0). Had the duplicate add counted twice,
            // the mean would be (14,2.67,0).
            Assert.Equal(new Vector3(11, 2, 0), cameraman.CalcCenterForPositions(bike));
            cameraman.RemoveExtraFocusLocations(extra);
            Assert.Equal(bike[0], cameraman.CalcCenterForPositions(bike));
            cameraman.AddExtraFocusLocations(extra);
            cameraman.Reset();
            Assert.Equal(bike[0], cameraman.CalcCenterForPositions(bike));
        }

        [Fact]
        public void ChangedFollowSpeedHoldsThenEasesBackAndResetEndsIt()
        {
            Host.Frames(100);
            Scene.Cameraman.ChangeFollowSpeedByFactorForTime(Vector2.zero, 0.5f);
            BikeTransform.position = new Vector3(3, 0, 0);
            float x = Holder.position.x;
            // 20 frames are 0.4 s, still inside the 0.5 s at factor zero, so the holder has not
            // moved.
            Host.Frames(20);
            Assert.Equal(x, Holder.position.x, 4);
            // The next 20 frames run past 0.5 s, so the holder starts moving again.
            Host.Frames(20);
            Assert.InRange(Holder.position.x - x, 0.01f, 1f); // easing back, slower than at full speed
            Host.Frames(100);
            Assert.True(Holder.position.x > 2.5f);

            Scene.Cameraman.ChangeFollowSpeedByFactorForTime(Vector2.zero, 5f);
            BikeTransform.position = new Vector3(6, 0, 0);
            x = Holder.position.x;
            Host.Frames(10);
            Assert.Equal(x, Holder.position.x, 4);
            // Reset ends the 5 s hold early; without it, the next 10 frames would still be frozen.
            Scene.Cameraman.Reset();
            Host.Frames(10);
            Assert.True(Holder.position.x > x + 0.5f);
        }

        [Fact]
        public void ParticlesFollowTheCameraStopWhenFarOrDarkPrewarmAfterAJumpAndPause()
        {
            var particles = Scene.CameraParticles;
            Host.Frames(50);
            Assert.Equal(Scene.Camera.transform.position, particles.transform.position);
            Assert.True(particles.ParticlesStanding.isEmitting && particles.ParticlesMoving.isEmitting);

            particles.DisableAtDistance = -5;
            // A threshold of -5 stops both emitters within one frame. A threshold of -20 lets them
            // run again, which the colour checks below need.
            Host.Frames(1);
            Assert.False(particles.ParticlesStanding.isEmitting || particles.ParticlesMoving.isEmitting);
            particles.DisableAtDistance = -20;
            Scene.Bike.Color = new Color(0.3f, 0.3f, 0.3f);
            Host.Frames(1);
            Assert.False(particles.ParticlesMoving.isEmitting);
            Scene.Bike.Color = Color.white;
            Host.Frames(1);
            Assert.True(particles.ParticlesMoving.isEmitting);

            Holder.position += new Vector3(100, 0, 0);
            Host.Frames(1);
            // After a 100-unit jump the standing system restarts prewarmed, with its time at 15 s,
            // and plays unpaused.
            Assert.Equal(15f, particles.ParticlesStanding.time);
            Assert.True(particles.ParticlesStanding.isPlaying && !particles.ParticlesStanding.isPaused);

            // Pausing takes effect at once, with no frame passing, and while paused the particles
            // stay put as the camera moves.
            particles.SetPaused(true);
            Assert.True(particles.ParticlesStanding.isPaused && particles.ParticlesMoving.isPaused);
            var position = particles.transform.position;
            Holder.position += new Vector3(5, 0, 0);
            Host.Frames(1);
            Assert.Equal(position, particles.transform.position);
            particles.SetPaused(false);
            Assert.False(particles.ParticlesStanding.isPaused || particles.ParticlesMoving.isPaused);
        }
    }
}
