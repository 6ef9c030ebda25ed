/*
 * These tests push each input just past a bound, a time window or a latch to show which side it
 * falls on. Each case starts from a fresh Scene, sometimes with a version constant, and reuses
 * JobTests' helpers.
 */
using Assets.Scripts;
using Example;
using UnityEngine;
using Xunit;
using static Tests.JobTests;

namespace Tests
{
    // The rules and branches that the jobs rest on.
    public class RuleTests
    {
        /// <summary>
        /// Each step drags 54 px, one world unit, down and left. Fifteen steps would carry the
        /// camera 15 units, but it stops at 11 by default and at 7 for AIMR.
        /// </summary>
        [Theory]
        [InlineData(null, 11)]
        [InlineData(ArcDefine.AIMR, 7)]
        public void PanStopsPastItsBoundButComesBack(string version, float stop)
        {
            var scene = new Scene(version);
            scene.Frame("began 960 540");
            for (int i = 1; i <= 15; i++)
                scene.Frame($"moved {960 - 54 * i} {540 - 54 * i}");
            Assert.Equal(stop, scene.Camera.transform.position.x, 2);
            Assert.Equal(stop, scene.Camera.transform.position.z, 2);

            // From the last finger point (150, −270), this move is 54 px up and right, so the
            // camera steps one unit back inside the bound at once.
            scene.Frame("moved 204 -216");
            Assert.Equal(stop - 1, scene.Camera.transform.position.x, 2);
            Assert.Equal(stop - 1, scene.Camera.transform.position.z, 2);
        }

        [Fact]
        public void LongPressOnThePlanSelectsNothing()
        {
            var scene = new Scene(null);
            // Fifteen empty frames between press and release make this a long press. The point
            // that selects WallEast on a tap selects nothing here.
            scene.Frame("began 1505 540");
            for (int i = 0; i < 15; i++)
                scene.Frame("");
            scene.Frame("ended 1505 540");

            Assert.Null(scene.Design.Selected);
            Assert.False(scene.Design.propertyPanel.activeSelf);
        }

        [Fact]
        public void PinchSkipsItsFirstFrameAndKeepsWithinItsLimits()
        {
            var scene = new Scene(null);
            var camera = scene.Camera.GetComponent<Camera>();
            // The opening frame only records the spread, so the size is still 10.
            scene.Frame("began 1060 540 began 860 540");
            Assert.Equal(10, camera.orthographicSize);

            // Each round re-anchors at a 1900 px spread and collapses it to 2 px. Two rounds drive
            // the size to its cap of 60.
            for (int i = 0; i < 2; i++)
            {
                scene.Frame("began 1910 540 began 10 540");
                scene.Frame("moved 961 540 moved 959 540");
            }
            Assert.Equal(60, camera.orthographicSize);

            // Widening from 2 px back to 1900 px in a single frame pulls the size down to its
            // floor of 1.5.
            scene.Frame("moved 1910 540 moved 10 540");
            Assert.Equal(1.5f, camera.orthographicSize);
        }

        [Fact]
        public void TwistAcrossTheSeamSnapsAgainstItsTurn()
        {
            // (from + 180) / 2 is integer division, giving midpoints of 175 and 185. The first
            // case turns 45 degrees counter-clockwise across 180 and lands on a yaw of 90. The
            // second turns 45 degrees clockwise and lands on 270.
            foreach (var (from, to, yaw) in new[] { (170, 215, 90), (190, 145, 270) })
            {
                var scene = new Scene(null);
                Twist(scene, "began", from);
                Twist(scene, "moved", (from + 180) / 2);
                Twist(scene, "moved", to);
                Assert.Equal(yaw, scene.Camera.transform.eulerAngles.y, 2);
            }
        }

        [Fact]
        public void TwistSnapsOnceAGesture()
        {
            var scene = new Scene(null);
            Twist(scene, "began", 0);
            Twist(scene, "moved", 45);
            // Carrying on to 90 degrees within the same gesture adds no second snap.
            Twist(scene, "moved", 90);
            Assert.Equal(90, scene.Camera.transform.eulerAngles.y, 2);

            Twist(scene, "ended", 90);
            // A release followed by a new press at 90 starts a fresh gesture. So another 45
            // degrees snaps again, to 180, and the tag turns with it.
            Twist(scene, "began", 90);
            Twist(scene, "moved", 135);
            Assert.Equal(180, scene.Camera.transform.eulerAngles.y, 2);
            Assert.Equal(180, Tag.eulerAngles.y, 2);
        }

        [Fact]
        public void PitchIsHeldWithin40Degrees()
        {
            var scene = Walk();
            scene.Frame("began 960 540");
            // At 7.5 px per degree, 500 px would be about 67 degrees, so the reading of 320 (−40)
            // is the clamp. The move back to 290 swings past +40 and is held there.
            scene.Frame("moved 960 1040");
            Assert.Equal("(320.00, 0.00, 0.00)", scene.Camera.transform.eulerAngles.ToString());

            scene.Frame("moved 960 290");
            Assert.Equal("(40.00, 0.00, 0.00)", scene.Camera.transform.eulerAngles.ToString());
        }

        [Fact]
        public void WalkIgnoresAReleaseThatHitsNothing()
        {
            var scene = Walk();
            scene.Frame("began 960 540");
            // The body is lifted to 100 between press and release. The selection stays null, and
            // unlike on a tap, the property panel stays shown.
            scene.Body.transform.position = new Vector3(0, 100, 0);
            scene.Frame("ended 960 540");

            Assert.Null(scene.Design.Selected);
            Assert.True(scene.Design.propertyPanel.activeSelf);
        }

        [Fact]
        public void LiftingAFingerClearsTheTwoFingerLatch()
        {
            var scene = Walk();
            scene.Frame("began 1060 540 began 860 540");
            scene.Frame("moved 1110 540 moved 810 540");
            // The first finger ends while the second still moves, and that one frame clears the
            // zoom latch.
            scene.Frame("ended 1110 540 moved 810 540");
            Assert.False(Latched(scene, "_isZoom"));

            scene.Frame("began 1060 540 began 860 540");
            // Both fingers move 30 px with the 200 px spread unchanged, which latches a pan
            // instead of a zoom.
            scene.Frame("moved 1090 540 moved 890 540");
            Assert.True(Latched(scene, "_isPan"));
            scene.Frame("ended 1090 540 moved 890 540");
            Assert.False(Latched(scene, "_isPan"));
        }

        [Fact]
        public void DoubleTapIsRefusedWhenSlowOffTheFloorOrAtAnotherStep()
        {
            var scene = Walk();
            // Nineteen empty frames between the taps make them too slow to pair.
            Tap(scene, "960 100");
            for (int i = 0; i < 19; i++)
                scene.Frame("");
            Tap(scene, "960 100");
            Assert.Equal("(0.00, 1.50, 0.00)", scene.Body.transform.position.ToString());

            scene = Walk();
            // In the walk view this point selects WallNorth rather than the floor.
            Tap(scene, "1505 540");
            Tap(scene, "1505 540");
            Assert.Equal("(0.00, 1.50, 0.00)", scene.Body.transform.position.ToString());

            scene = Walk();
            // The design page is shown and DesignStep is set to the enum's value 1, and with those
            // two changes a floor double tap leaves the body where it was.
            scene.DesignPage.SetActive(true);
            scene.Design.DesignStep = (DesignController.DesignStepEnum)1;
            Tap(scene, "960 100");
            Tap(scene, "960 100");
            Assert.Equal("(0.00, 1.50, 0.00)", scene.Body.transform.position.ToString());
        }

        [Fact]
        public void DoubleTapStopsClearOfWallsAndUnderALowCeiling()
        {
            var scene = Walk();
            // A double tap at 960 397 stops the body at z 9.65.
            Tap(scene, "960 397");
            Tap(scene, "960 397");
            Assert.Equal(9.65f, scene.Body.transform.position.z, 2);

            scene = Walk();
            // The ceiling is lowered to 1.05 with the body at 0.5. After the double tap the body
            // ends at a height of 0.8, which is 0.25 below the ceiling, instead of the usual 1.5.
            scene.Ceiling.transform.position = new Vector3(0, 1.05f, 0);
            scene.Body.transform.position = new Vector3(0, 0.5f, 0);
            Tap(scene, "960 100");
            Tap(scene, "960 100");
            Assert.Equal(0.8f, scene.Body.transform.position.y, 2);
        }
    }
}
