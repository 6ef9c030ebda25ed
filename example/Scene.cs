/*
 * Drives the app's controllers without the engine. The constructor resets the engine's static
 * state (object list, input, time, screen, version), builds the room and controllers, and then
 * calls Show to put up a plan camera. Frame turns one line of words into this frame's touches and
 * axes and advances Time by Step. It then sends Update to the controller container, followed by
 * Update and FixedUpdate to the camera object, and returns Describe's text. Controllers reach each
 * other through static Instance fields, which are set in Awake; AddComponent runs Awake at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts;
using Assets.Scripts.CameraControl;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // Plays Unity's part: builds a 20 x 20 room with the app's controllers, switches between the 2D and
    // the 3D camera, and runs one frame of 1/60 s for each line of input.
    public class Scene
    {
        /// <summary>
        /// Each frame adds this to Time.time and uses it as Time.deltaTime and as every touch's
        /// deltaTime, so 60 frames make about one second.
        /// </summary>
        public const float Step = 1 / 60f;

        public readonly GameObject Container, Ceiling, DesignPage;
        public readonly DesignController Design;
        public readonly MainController Main;
        /// <summary>
        /// Body is null in the 2D view. In 3D the camera is a child of Body, so Show destroys Body
        /// to take the camera with it.
        /// </summary>
        public GameObject Camera, Body;

        /// <summary>
        /// Holds the last position of touch 0 and touch 1, kept across frames so that a later
        /// touch's delta can be taken against it. A third touch on one line indexes past the array
        /// and throws IndexOutOfRangeException.
        /// </summary>
        readonly Vector2[] _fingers = new Vector2[2];

        public Scene(string version)
        {
            // The engine's lists, input, time and the version are static, so they are cleared here
            // so that a second Scene does not see the first one's objects or touches.
            GameObject.UnloadAll();
            VersionSelect.Instance.Version = version;
            Screen.width = 1920;
            Screen.height = 1080;
            // With dpi 0, UnitHelper.InchesToScreenUnits counts 300 screen units per inch.
            Screen.dpi = 0;
            Time.time = 0;
            Input.touches = new Touch[0];
            Input.axes.Clear();

            Container = new GameObject("ControllerContainer");
            Main = Container.AddComponent<MainController>();
            var view = Make<MainView>("MainView");
            DesignPage = new GameObject("DesignPage");
            DesignPage.SetActive(false);
            view.DesignPage = DesignPage.transform;
            Main.MyView = view;
            Main.monoFilter = Part("MonoFilter", false);

            Design = Container.AddComponent<DesignController>();
            Design.dlc = Make<DesignLayoutController>("DesignLayoutController");
            Design.dlc.dlv = Make<DesignLayoutView>("DesignLayoutView");
            Design.dlc.dlv.AINowBtn = Make<Button>("AINowBtn");
            // Floor graphics and the two panels start on; doors, adjoining walls and the mono
            // filter start off. Describe prints all of these.
            Design.floorGraphics = Part("FloorGraphics", true);
            Design.doors = Part("Doors", false);
            Design.adjoiningWalls = Part("AdjoiningWalls", false);
            Design.propertyPanel = Part("PropertyPanel", true);
            Design.menuPanel = Part("MenuPanel", true);

            Container.AddComponent<InputManager>();
            Container.AddComponent<FloorplanerController>();
            var planer = Container.AddComponent<Floorplaner>();

            // The floor's top face lies at y = 0 (centre -0.05, height 0.1), and the ceiling spans
            // 2.5 to 2.6.
            Box("Floor", "Floor", new Vector3(0, -0.05f, 0), new Vector3(20, 0.1f, 20));
            Ceiling = Box("Ceiling", "Ceiling", new Vector3(0, 2.55f, 0), new Vector3(20, 0.1f, 20));
            // Each wall is 0.2 thick with its centre at ±10.1, so its inner face sits at ±10. Its
            // length of 20.4 reaches ±10.2 and closes the corners.
            foreach (var (name, centre, size) in new[]
            {
                ("WallNorth", new Vector3(0, 1.25f, 10.1f), new Vector3(20.4f, 2.5f, 0.2f)),
                ("WallEast", new Vector3(10.1f, 1.25f, 0), new Vector3(0.2f, 2.5f, 20.4f)),
                ("WallSouth", new Vector3(0, 1.25f, -10.1f), new Vector3(20.4f, 2.5f, 0.2f)),
                ("WallWest", new Vector3(-10.1f, 1.25f, 0), new Vector3(0.2f, 2.5f, 20.4f)),
            })
            {
                var wall = Box(name, "Wall", centre, size).AddComponent<Wall>();
                wall.measureTag = new GameObject(name + "Tag").transform;
                wall.measureTag.parent = wall.transform;
                // The walls are added in the order north, east, south, west, and Describe reads
                // AllWalls[0], which is the north wall's tag.
                planer.AllWalls.Add(wall);
            }
            // This must come last, because Show toggles Ceiling, which is set just above.
            Show("2d");
        }

        static T Make<T>(string name) where T : Component, new()
        {
            return new GameObject(name).AddComponent<T>();
        }

        static GameObject Part(string name, bool active)
        {
            var part = new GameObject(name);
            part.SetActive(active);
            return part;
        }

        /// <summary>
        /// The layer comes from the name (Floor, Wall or Ceiling); the collider gets the full size,
        /// which Physics halves into extents.
        /// </summary>
        static GameObject Box(string name, string layer, Vector3 centre, Vector3 size)
        {
            var box = new GameObject(name);
            box.layer = LayerMask.NameToLayer(layer);
            box.transform.position = centre;
            box.AddComponent<BoxCollider>().size = size;
            return box;
        }

        // Destroys the current camera object and starts the other view's camera.
        public void Show(string view)
        {
            // On the first call there is no camera yet, so nothing is destroyed. Afterwards Body
            // is destroyed when present, taking its child camera with it.
            if (Camera != null)
                UnityEngine.Object.Destroy(Body ?? Camera);
            Body = null;
            Camera = new GameObject("Main Camera");
            var camera = Camera.AddComponent<Camera>();
            // A plan shows no ceiling.
            Ceiling.SetActive(view == "3d");
            if (view == "3d")
            {
                Body = new GameObject("Body");
                // Body's collider spans y from 0.75 to 2.25. The camera is parented afterwards
                // with a zero local position, so it ends up at (0, 1.5, 0).
                Body.transform.position = new Vector3(0, 1.5f, 0);
                Body.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.5f, 0.5f);
                Camera.transform.parent = Body.transform;
                Camera.AddComponent<Camera3DController>();
            }
            else
            {
                camera.orthographic = true;
                // A size of 10 shows 20 units from top to bottom, the whole room depth, and about
                // 35.6 units across at 1920 x 1080. Euler(90, 0, 0) turns forward to (0, -1, 0),
                // so the camera looks straight down from y = 20.
                camera.orthographicSize = 10;
                Camera.transform.position = new Vector3(0, 20, 0);
                Camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
                Camera.AddComponent<Camera2DController>();
            }
            // The engine never calls Start on its own, so the new camera's components get it here,
            // before their first Update.
            Camera.SendMessage("Start");
        }

        // One frame: `2d` or `3d`, up to two `PHASE X Y` touches, `scroll V`, `mouse DX DY`.
        public string Frame(string line)
        {
            // Words take effect from left to right, so a view switch on a line happens before that
            // frame's Update. An unknown word fails in Enum.Parse, and a missing number indexes
            // past the array. Either way, words already handled stay applied, but no frame is run.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var touches = new List<Touch>();
            // Axes last one frame only: a line without scroll or mouse reads 0 for them.
            Input.axes.Clear();
            for (int i = 0; i < words.Length; i++)
            {
                switch (words[i])
                {
                    case "2d":
                    case "3d":
                        Show(words[i]);
                        break;
                    case "scroll":
                        Input.axes["Mouse ScrollWheel"] = Number(words[++i]);
                        break;
                    case "mouse":
                        // Once set, this flag stays true for all later frames.
                        InputManager.Instance.isMouseEnabled = true;
                        Input.axes["Mouse X"] = Number(words[++i]);
                        Input.axes["Mouse Y"] = Number(words[++i]);
                        break;
                    default:
                        // The phase name is matched without regard to case, so began, Moved and
                        // ENDED all parse.
                        var phase = Enum.Parse<TouchPhase>(words[i], true);
                        var position = new Vector2(Number(words[++i]), Number(words[++i]));
                        int finger = touches.Count;
                        // Example: a line "began 960 540" stores (960, 540) for finger 0 with a
                        // zero delta. A following line "moved 980 540" then gets a delta of (20,
                        // 0).
                        var delta = phase == TouchPhase.Began ? Vector2.zero : position - _fingers[finger];
                        touches.Add(new Touch { phase = phase, position = position, deltaPosition = delta, deltaTime = Step });
                        _fingers[finger] = position;
                        break;
                }
            }
            Time.time += Step;
            Time.deltaTime = Step;
            // An empty line still runs a frame, with no touches.
            Input.touches = touches.ToArray();
            Container.SendMessage("Update");
            Camera.SendMessage("Update");
            Camera.SendMessage("FixedUpdate");
            return Describe();
        }

        static float Number(string word)
        {
            // The invariant culture makes "0.5" parse in every locale; "0,5" is rejected.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        static string OnOff(GameObject part)
        {
            return part.activeSelf ? "on" : "off";
        }

        public string Describe()
        {
            // At start this gives "Main Camera pos (0.00, 20.00, 0.00) rot (90.00, 0.00, 0.00)
            // size 10.00 fov 60.00 …".
            var camera = Camera.GetComponent<Camera>();
            var tag = Floorplaner.Instance.AllWalls[0].measureTag;
            return string.Format(CultureInfo.InvariantCulture,
                "{0} pos {1} rot {2} size {3:F2} fov {4:F2} selected {5} ainow {6} floor {7} mono {8} ui {9}/{10} doors {11} tag {12:F2} {13:F2}",
                Camera.name, Camera.transform.position, Camera.transform.eulerAngles, camera.orthographicSize, camera.fieldOfView,
                Design.Selected ? Design.Selected.name : "none", OnOff(Design.dlc.dlv.AINowBtn.gameObject),
                OnOff(Design.floorGraphics), OnOff(Main.monoFilter), OnOff(Design.propertyPanel), OnOff(Design.menuPanel),
                OnOff(Design.doors), tag.localScale.x, tag.eulerAngles.y);
        }
    }
}
