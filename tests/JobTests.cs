/*
 * Each test builds a fresh Scene, drives it with text frames and then checks the camera, the body
 * and the UI. A frame string can carry touch phases with screen coordinates, "scroll", "mouse",
 * "3d" to switch to the walk view, or nothing at all. Scene(null) starts in the plan view.
 * RuleTests reuses the helpers Walk, Tap, Twist, Tag and Latched through a static import, so
 * changing the frames they send changes what both files expect.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.CameraControl;
using Example;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // One test for each job of shared/JOBS.md, run through the example's scene.
    public class JobTests
    {
        // The 3D view, left alone for longer than the double tap's 0.3 s.
        internal static Scene Walk()
        {
            // The scene starts in the plan view, and the "3d" frame switches it to the walk view.
            // The twenty empty frames then carry it past that window before the test's own input
            // arrives.
            var scene = new Scene(null);
            scene.Frame("3d");
            for (int i = 0; i < 20; i++)
                scene.Frame("");
            return scene;
        }

        /// <summary>
        /// A tap is a press and a release on back-to-back frames. RuleTests shows that nineteen
        /// empty frames between two such taps are too slow to pair.
        /// </summary>
        internal static void Tap(Scene scene, string at)
        {
            scene.Frame("began " + at);
            scene.Frame("ended " + at);
        }

        // Two fingers 200 px apart about the screen's centre, the first `degrees` counter-clockwise,
        // handed to the plan's Rotate as well.
        internal static void Twist(Scene scene, string phase, double degrees)
        {
            // At 0 degrees the fingers sit at (1060, 540) and (860, 540). At 45 degrees they sit
            // at about (1030.71, 610.71) and (889.29, 469.29), so the spread stays 200 px and only
            // the angle changes.
            float x = (float)(100 * Math.Cos(degrees * Math.PI / 180)), y = (float)(100 * Math.Sin(degrees * Math.PI / 180));
            // Invariant formatting writes the coordinates with a dot as the decimal point,
            // whatever the current culture.
            scene.Frame(FormattableString.Invariant($"{phase} {960 + x} {540 + y} {phase} {960 - x} {540 - y}"));
            var camera = scene.Camera.GetComponent<Camera>();
            // Rotate is called after the frame, so Input.touches already holds the two touches
            // that frame set, each wrapped with the scene's camera.
            scene.Camera.GetComponent<Camera2DController>().Rotate(Array.ConvertAll(Input.touches, t => new TouchObject(t, camera)));
        }

        /// <summary>
        /// This is read through the Floorplaner singleton, so it returns the first wall's tag from
        /// whichever scene last set that instance.
        /// </summary>
        internal static Transform Tag => Floorplaner.Instance.AllWalls[0].measureTag;

        [Fact]
        public void PlanStartsGreyWithTheMonoFilter()
        {
            var scene = new Scene(null);
            var camera = scene.Camera.GetComponent<Camera>();
            Assert.Equal("Camera2D", scene.Camera.name);
            Assert.False(scene.Design.dlc.dlv.AINowBtn.gameObject.activeSelf);
            Assert.False(scene.Design.floorGraphics.activeSelf);
            Assert.True(scene.Main.monoFilter.activeSelf);
            Assert.Equal(0.75f, camera.backgroundColor.g);
            Assert.Equal(CameraClearFlags.SolidColor, camera.clearFlags);
        }

        [Fact]
        public void OneFingerDragPansThePlan()
        {
            var scene = new Scene(null);
            // The finger moves 54 px right and 54 px up, and the camera's x and z each become −1.
            // So 54 px is one world unit here, and the plan moves against the finger.
            scene.Frame("began 960 540");
            scene.Frame("moved 1014 594");

            Assert.Equal("(-1.00, 20.00, -1.00)", scene.Camera.transform.position.ToString());
        }

        [Fact]
        public void TapOnThePlanSelectsAndHidesTheUI()
        {
            var scene = new Scene(null);
            // In the plan view this point picks WallEast; the same point picks WallNorth in the
            // walk view.
            Tap(scene, "1505 540");

            Assert.Equal("WallEast", scene.Design.Selected.name);
            Assert.False(scene.Design.propertyPanel.activeSelf);
            Assert.False(scene.Design.menuPanel.activeSelf);
        }

        [Fact]
        public void PinchZoomsThePlanAndRescalesTheTags()
        {
            var scene = new Scene(null);
            // The first frame only records the 200 px spread. The second widens it to 300 px, the
            // size falls to about 7.78, and the tag scale of 0.78 is a tenth of that size.
            scene.Frame("began 1060 540 began 860 540");
            scene.Frame("moved 1110 540 moved 810 540");

            Assert.Equal(7.78f, scene.Camera.GetComponent<Camera>().orthographicSize, 2);
            Assert.Equal(0.78f, Tag.localScale.x, 2);
        }

        [Fact]
        public void ScrollRescalesTheTags()
        {
            var scene = new Scene(null);
            // The size is set to 5 before the scroll, and only the resulting tag scale of 0.5 is
            // checked.
            scene.Camera.GetComponent<Camera>().orthographicSize = 5;
            scene.Frame("scroll 1");

            Assert.Equal(0.5f, Tag.localScale.x, 2);
        }

        [Fact]
        public void TwistSnapsThePlanAQuarterTurn()
        {
            var scene = new Scene(null);
            // A 45-degree twist snaps the yaw by a full 90 degrees. The x angle stays at 90, and
            // the tag's yaw follows to 90.
            Twist(scene, "began", 0);
            Twist(scene, "moved", 45);

            Assert.Equal("(90.00, 90.00, 0.00)", scene.Camera.transform.eulerAngles.ToString());
            Assert.Equal(90, Tag.eulerAngles.y, 2);
        }

        [Fact]
        public void LeavingThePlanRestoresTheFilterAndFloor()
        {
            var scene = new Scene(null);
            // Destroying the camera object is the only trigger here; no frame is fed afterwards.
            UnityEngine.Object.Destroy(scene.Camera);

            Assert.False(scene.Main.monoFilter.activeSelf);
            Assert.True(scene.Design.floorGraphics.activeSelf);
        }

        [Fact]
        public void PlanSavesItsTransform()
        {
            var scene = new Scene(null);
            // Only the position is changed, so the saved rotation shows the untouched start of
            // (90, 0, 0).
            scene.Camera.transform.position = new Vector3(3, 20, 4);
            var controller = scene.Camera.GetComponent<Camera2DController>();
            controller.SaveTransform();

            Assert.Equal("(3.00, 20.00, 4.00)", controller.Position.ToString());
            Assert.Equal("(90.00, 0.00, 0.00)", controller.Rotation.ToString());
        }

        [Fact]
        public void WalkStartsOnTheBodyWithOnlyItsYaw()
        {
            var scene = new Scene(null);
            scene.Frame("3d");
            // The body is given pitch and roll as well as a 30-degree yaw. Start is sent by hand
            // so it runs after that rotation is set, and only the yaw survives.
            scene.Body.transform.localRotation = Quaternion.Euler(10, 30, 5);
            scene.Camera.SendMessage("Start");

            Assert.Equal("Camera3D", scene.Camera.name);
            Assert.Same(scene.Body.transform, scene.Camera.GetComponent<Camera3DController>().cameraBody);
            Assert.Equal("(0.00, 30.00, 0.00)", scene.Body.transform.eulerAngles.ToString());
            Assert.True(scene.Design.dlc.dlv.AINowBtn.gameObject.activeSelf);
            Assert.Equal(CameraClearFlags.Skybox, scene.Camera.GetComponent<Camera>().clearFlags);
        }

        [Fact]
        public void DragAndMouseTurnTheWalk()
        {
            var scene = Walk();
            // A drag of 300 px right and 150 px up gives a yaw of 40 and a pitch of −20 (shown as
            // 340). That works out to 7.5 px per degree.
            scene.Frame("began 960 540");
            scene.Frame("moved 1260 690");
            Assert.Equal("(340.00, 40.00, 0.00)", scene.Camera.transform.eulerAngles.ToString());

            // The finger is held still, so only the mouse delta of 1 acts, and the body's yaw
            // reads 45.
            scene.Frame("moved 1260 690 mouse 1 0");
            Assert.Equal(45, scene.Body.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void TapInTheWalkSelectsAndHidesTheUI()
        {
            var scene = Walk();
            Tap(scene, "1505 540");

            Assert.Equal("WallNorth", scene.Design.Selected.name);
            Assert.False(scene.Design.propertyPanel.activeSelf);
        }

        // Values near the defaults return to them; values further off are left alone.
        [Theory]
        [InlineData(55, 1.6f, 60, 1.5f)]
        [InlineData(80, 2, 80, 2)]
        public void DragEndReturnsTheWalkToItsDefaults(float fieldOfView, float height, float fieldOfViewAfter, float heightAfter)
        {
            // The finger goes down and up without moving, so only the drag's end acts. With the
            // first data row, 55 and 1.6 return to 60 and 1.5; with the second, 80 and 2 stay as
            // set.
            var scene = Walk();
            scene.Camera.GetComponent<Camera>().fieldOfView = fieldOfView;
            scene.Body.transform.position = new Vector3(0, height, 0);
            scene.Frame("began 960 540");
            scene.Frame("moved 960 540");
            scene.Frame("ended 960 540");

            Assert.Equal(fieldOfViewAfter, scene.Camera.GetComponent<Camera>().fieldOfView);
            Assert.Equal(heightAfter, scene.Body.transform.position.y);
        }

        /// <summary>
        /// This reads a private bool field of Camera3DController by name through reflection. If the
        /// name is misspelt, GetField returns null and the call throws.
        /// </summary>
        internal static bool Latched(Scene scene, string name) =>
            (bool)typeof(Camera3DController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(scene.Camera.GetComponent<Camera3DController>());

        [Fact]
        public void TwoFingersInTheWalkStayAZoomAndMoveNothing()
        {
            var scene = Walk();
            // Widening the spread from 200 to 300 px latches a zoom. The third frame then moves
            // both fingers 30 px with the spread unchanged. The zoom latch holds through it, so
            // the body's position and the field of view of 60 are both left untouched.
            scene.Frame("began 1060 540 began 860 540");
            scene.Frame("moved 1110 540 moved 810 540");
            scene.Frame("moved 1140 540 moved 840 540");

            Assert.True(Latched(scene, "_isZoom"));
            Assert.False(Latched(scene, "_isPan"));
            Assert.Equal("(0.00, 1.50, 0.00)", scene.Body.transform.position.ToString());
            Assert.Equal(60, scene.Camera.GetComponent<Camera>().fieldOfView);
        }

        [Fact]
        public void DoubleTapOnTheFloorWalksThere()
        {
            var scene = Walk();
            // Two taps at 960 100 with no frames between them move the body from (0, 1.5, 0) to z
            // 3.19, and its height stays the same.
            Tap(scene, "960 100");
            Tap(scene, "960 100");

            Assert.Equal("(0.00, 1.50, 3.19)", scene.Body.transform.position.ToString());
        }

        [Fact]
        public void LeavingTheWalkShowsTheDoorsAndHidesAINow()
        {
            var scene = new Scene(null);
            scene.Frame("3d");
            // adjoiningWalls is switched on first so that the later assert shows leaving turns it
            // off. Here the leave is triggered by destroying the body, not the camera.
            scene.Design.adjoiningWalls.SetActive(true);
            UnityEngine.Object.Destroy(scene.Body);

            Assert.True(scene.Design.doors.activeSelf);
            Assert.False(scene.Design.adjoiningWalls.activeSelf);
            Assert.False(scene.Design.dlc.dlv.AINowBtn.gameObject.activeSelf);
        }

        [Fact]
        public void WalkSavesItsTransform()
        {
            var scene = new Scene(null);
            scene.Frame("3d");
            // The controller's Position and Rotation are checked against the values set on the
            // body.
            scene.Body.transform.position = new Vector3(2, 1.5f, 3);
            scene.Body.transform.localRotation = Quaternion.Euler(0, 30, 0);
            var controller = scene.Camera.GetComponent<Camera3DController>();
            controller.SaveTransform();

            Assert.Equal("(2.00, 1.50, 3.00)", controller.Position.ToString());
            Assert.Equal("(0.00, 30.00, 0.00)", controller.Rotation.ToString());
        }
    }
}
