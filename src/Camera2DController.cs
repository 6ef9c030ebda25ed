/*
 * Drives an orthographic top-down camera from touch input: one finger pans it across the floor
 * plan within fixed world bounds, and two fingers pinch to change the orthographic size. A short
 * press is reported to the DesignController as a click. Start and OnDestroy switch scene-wide
 * settings that belong to this view on and off: the mono filter, the floor graphics and the AI
 * button. Frame counting in Update works with OnTouchDown and OnTouchUp to tell a click from a
 * hold. Zoom and the mouse scroll wheel refresh every wall's measurement display. Rotate turns a
 * two-finger twist into animated quarter-turn snaps that are guarded by isRotating.
 */
using System.Collections;
using Assets.Plugins.UnitHelper;
using UnityEngine;

namespace Assets.Scripts.CameraControl
{
    /// <summary>
    /// Also implements the camera controller and touch interfaces, so touch routing calls the On*
    /// methods below rather than this class reading touches itself.
    /// </summary>
    public class Camera2DController : MonoBehaviour, ICameraController, ITouchable, ITouchHandler
    {
        #region public & serializable fields

        [Header("Rotation")]

        float lastAngle;
        /// <summary>
        /// Twist angle in degrees summed since the current two-finger gesture began; Rotate snaps
        /// once it passes 40 in either direction and clears it when a touch ends.
        /// </summary>
        float total2DRotation;

        /// <summary>
        /// Screen position from the previous down or drag event, so each drag moves the camera by
        /// the change since the last event only.
        /// </summary>
        Vector2 lastTouchPosition;
        /// <summary>
        /// Set while a quarter-turn snap is animating or the twist gesture is still held;
        /// RotateCamera ignores new snaps until a touch ends and Rotate clears it.
        /// </summary>
        private bool isRotating = false;

        [Header("Zoom")]
        float touchesLastDistance;

        /// <summary>
        /// Release time and position are stored on every touch up.
        /// </summary>
        float lastTouchUpTime;
        Vector2 lastTouchUpPosition;

        /// <summary>
        /// Snapshot of the transform: Start records the position and SaveTransform records both
        /// values.
        /// </summary>
        public Vector3 Position;
        public Vector3 Rotation;

        #endregion

        #region private fields
        [Header("Private Variables")]
        public float _maxOrthographicSize = 60.0f;

        private GameObject _cameraGameObject;
        private Camera _cameraComponent;
        public Camera Camera;

        public bool istouching = false;

        /// <summary>
        /// Number of drag events in the current touch; OnTouchUp resets it to zero.
        /// </summary>
        public int touchTime;
        #endregion

        #region properties

        public GameObject CameraGameObject
        {
            get { return _cameraGameObject; }
            set { _cameraGameObject = value; }
        }

        public Camera CameraComponent
        {
            get { return _cameraComponent; }
            set { _cameraComponent = value; }
        }
        #endregion

        // definde time for click
        private bool isDown = false;
        /// <summary>
        /// Frames elapsed since the last touch down, incremented in Update while isDown is set;
        /// below 15 at release counts as a click.
        /// </summary>
        private int downTime = 0;
        /// <summary>
        /// Pinch distance threshold equal to 0.05 inch in screen units, read only by Zoom3DTopView.
        /// </summary>
        private float _zoomMinDelta;

        #region private methods
        // Use this for initialization
        void Start()
        {
            name = "Camera2D";
            _zoomMinDelta = UnitHelper.InchesToScreenUnits(0.05f);

            _cameraGameObject = this.gameObject;
            _cameraComponent = _cameraGameObject.GetComponent<Camera>();

            Position = transform.position;

            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>() != null)
            {
                // Hides the AI button and the floor graphics for the 2D view; OnDestroy shows the
                // floor graphics again.
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().dlc.dlv.AINowBtn.gameObject.SetActive(false);
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().ShowFloorGraphics(false);
            }

            GameObject.Find("ControllerContainer").GetComponent<MainController>().EnableMonoFilter();
            // A solid mid-grey background replaces whatever clear mode the previous camera used.
            GetComponent<Camera>().backgroundColor = new Color(0.75f, 0.75f, 0.75f);
            GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        }


        public void OnTouchDown(TouchObject touchObject)
        {
            // Seeds the drag origin so the first OnTouchDrag measures from where the finger
            // landed.
            lastTouchPosition = touchObject.Touch.position;

            istouching = true;

            // definde time for click
            downTime = 0;
            isDown = true;

            // Cam3Dtouch is called with false on press and with true in OnTouchUp on a short
            // press.
            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>())
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().Cam3Dtouch(touchObject, false);
        }

        public void OnTouchDrag(TouchObject touchObject)
        {
            Vector2 touchPositionDelta = touchObject.Touch.position - lastTouchPosition;

            // Orthographic size is half the visible height, so a drag of half the screen moves the
            // camera by that much and the content follows the finger; e.g. size 10, height 1080
            // and a 54 px upward drag gives 10 * -54 / 540 = -1 world unit.
            var yPos = _cameraComponent.orthographicSize * -touchPositionDelta.y / (Screen.height / 2);
            // Same mapping for the horizontal axis, scaled by aspect because the visible
            // half-width is size times aspect.
            var xPos = _cameraComponent.orthographicSize * _cameraComponent.aspect * -touchPositionDelta.x / (Screen.width / 2);
            // The bounds are world x and z, so the drag is turned into world axes first; after a
            // quarter-turn snap the camera's local x runs along world z.
            Vector3 worldDelta = _cameraGameObject.transform.rotation * new Vector3(xPos, yPos);
            xPos = worldDelta.x;
            yPos = worldDelta.z;

            // Bounds are ±6 on world x and z in the AIMR version and ±10 otherwise.
            if (VersionSelect.Instance.Version == ArcDefine.AIMR)
            {
                // An axis is zeroed only when the camera is already past the limit and the drag
                // pushes further out, so a step that starts inside the limit is applied whole and
                // can end slightly beyond it.
                if ((xPos > 0 && _cameraGameObject.transform.position.x > 6) ||
                    (xPos < 0 && _cameraGameObject.transform.position.x < -6))
                {
                    xPos = 0;
                }

                if ((yPos > 0 && _cameraGameObject.transform.position.z > 6) ||
                   (yPos < 0 && _cameraGameObject.transform.position.z < -6))
                {
                    yPos = 0;
                }
            }
            else
            {
                if ((xPos > 0 && _cameraGameObject.transform.position.x > 10) ||
                   (xPos < 0 && _cameraGameObject.transform.position.x < -10))
                {
                    xPos = 0;
                }

                if ((yPos > 0 && _cameraGameObject.transform.position.z > 10) ||
                   (yPos < 0 && _cameraGameObject.transform.position.z < -10))
                {
                    yPos = 0;
                }
            }

            Vector3 touchPositionVector = new Vector3(xPos, 0, yPos);

            // The move happens in world space, so the camera's own rotation does not turn it a
            // second time.
            _cameraGameObject.transform.Translate(touchPositionVector, Space.World);
            lastTouchPosition = touchObject.Touch.position;
            touchTime++;
        }

        public void OnTouchUp(TouchObject touchObject)
        {
            // downTime is counted per frame, so the click threshold of 15 frames depends on frame
            // rate.
            if (downTime < 15)
            {
                // isDown is cleared only on this short-press branch.
                isDown = false;
                // definde for check click
                if (GameObject.Find("ControllerContainer").GetComponent<DesignController>() && istouching)
                    GameObject.Find("ControllerContainer").GetComponent<DesignController>().Cam3Dtouch(touchObject, true);
            }
            downTime = 0;

            lastTouchUpPosition = touchObject.Touch.position;
            lastTouchUpTime = Time.time;

            istouching = false;

            // Every release hides the UI through DesignController, whether or not it counted as a
            // click.
            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>())
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().HideUI(true, true);
            touchTime = 0;
        }

        public void OnTouchDragEnd(TouchObject touchObject)
        {
        }

        public void OnDestroy()
        {
            // The container may already be gone during scene teardown, hence the null check before
            // undoing what Start changed.
            if (GameObject.Find("ControllerContainer") != null)
            {
                GameObject.Find("ControllerContainer").GetComponent<MainController>().EnableNormalFilter();
                if (GameObject.Find("ControllerContainer").GetComponent<DesignController>())
                    GameObject.Find("ControllerContainer").GetComponent<DesignController>().ShowFloorGraphics(true);
            }
        }

        public void Update()
        {
            // for check clickks
            if (isDown)
                downTime++;

            // Zoom by scroll wheel is not handled here, but the wall measurements are refreshed
            // whenever the wheel moves while a floor planner instance exists.
            if (Input.GetAxis("Mouse ScrollWheel") != 0 && FloorplanerController.Instance != null)
            {
                foreach (var wall in Floorplaner.Instance.AllWalls)
                {
                    wall.UpdateMeasure();
                }
            }
        }

        public void OnTwoTouch(TouchObject[] touchRaycastHits)
        {
            Zoom(touchRaycastHits);
        }

        public void OnTap()
        {
            Debug.Log("onTap");
        }

        public void OnActive()
        {
        }

        public void OnDeactive()
        {
        }

        private void Zoom(TouchObject[] touchRaycastHits)
        {
            Debug.Log("is Zoom");
            // Only an exact pair of touches zooms; any other count returns without updating
            // touchesLastDistance.
            if (touchRaycastHits.Length == 2)
            {
                var touch1 = touchRaycastHits[0].Touch;
                var touch2 = touchRaycastHits[1].Touch;

                // On the frame either finger lands there is no valid previous distance, so only
                // the baseline below is recorded.
                if (touch1.phase != TouchPhase.Began && touch2.phase != TouchPhase.Began)
                {
                    float touchesDelta = Vector2.Distance(touch1.position, touch2.position) - touchesLastDistance;

                    float orthoSize = _cameraComponent.orthographicSize;
                    // Example: size 10, screen height 1080, fingers spreading by 54 px gives 54 *
                    // 10 / 540 * 1.2 = 1.2, so the size drops to 8.8 and the view zooms in;
                    // pinching in gives a negative change and zooms out.
                    float orthoChange = touchesDelta * orthoSize / (Screen.height / 2) * 1.2f;

                    _cameraComponent.orthographicSize = Mathf.Clamp(_cameraComponent.orthographicSize - orthoChange, 1.5f, _maxOrthographicSize);
                    if (FloorplanerController.Instance != null)
                    {
                        foreach (var wall in Floorplaner.Instance.AllWalls)
                        {
                            wall.UpdateMeasure();
                        }
                    }
                }
                // Stored on every two-finger call, including the Began frame, so the next call
                // measures against this frame.
                touchesLastDistance = Vector2.Distance(touch1.position, touch2.position);
                if (FloorplanerController.Instance != null)
                {
                    foreach (var wall in Floorplaner.Instance.AllWalls)
                    {
                        wall.UpdateMeasure();
                    }
                }
            }
        }

        /// <summary>
        /// Pinch zoom that changes the parent's height instead of the orthographic size, clamped to
        /// 3–25.
        /// </summary>
        private void Zoom3DTopView(TouchObject[] touchRaycastHits)
        {
            if (touchRaycastHits.Length == 2)
            {
                var touch1 = touchRaycastHits[0].Touch;
                var touch2 = touchRaycastHits[1].Touch;

                if (touch1.phase != TouchPhase.Began && touch2.phase != TouchPhase.Began)
                {
                    if (touch2.deltaTime == 0 || touch1.deltaTime == 0)
                        return;
                    float touchesDelta = Vector2.Distance(touch1.position, touch2.position) - touchesLastDistance;

                    // Counts as a pinch only when the fingers move in opposite directions on x or
                    // on y and the spread changes by more than _zoomMinDelta; two fingers moving
                    // together are ignored.
                    if (touch1.deltaPosition.x * touch2.deltaPosition.x < 0 || touch1.deltaPosition.y * touch2.deltaPosition.y < 0)
                    {
                        if ((Mathf.Abs(touchesDelta) > _zoomMinDelta))
                        {
                            float orthoSize = transform.parent.position.y;
                            float orthoChange = touchesDelta * orthoSize / (Screen.height / 2) * 1.2f;

                            float changeOrthoSize = Mathf.Clamp(transform.parent.position.y - orthoChange, 3.0f, 25.0f);
                            transform.parent.position = new Vector3(transform.parent.position.x, changeOrthoSize, transform.parent.position.z);
                        }
                    }
                }
                touchesLastDistance = Vector2.Distance(touch1.position, touch2.position);
            }
        }

        public void Rotate(TouchObject[] touchRaycastHits)
        {
            // Checks the device touch count rather than the array length, then reads the first two
            // array entries.
            if (Input.touchCount == 2)
            {
                var touch1 = touchRaycastHits[0].Touch;
                var touch2 = touchRaycastHits[1].Touch;

                Vector2 diffDir1 = new Vector2(1f, 0);
                Vector2 diffDir2 = touch1.position - touch2.position;

                // Angle of the line between the two fingers, measured against the screen x axis.
                float angle = ExtensionMethods.AngleBetween(diffDir1, diffDir2);

                if (touch1.phase != TouchPhase.Began && touch2.phase != TouchPhase.Began)
                {
                    float angleDeviation = angle - lastAngle;

                    // Wraps the change into ±180 so that crossing the wrap point counts as a small
                    // turn; e.g. last 170 and now -175 gives -345, which becomes +15.
                    if (angleDeviation > 180)
                    {
                        angleDeviation -= 360;
                    }

                    if (angleDeviation < -180)
                    {
                        angleDeviation += 360;
                    }

                    total2DRotation += angleDeviation;

                    // A twist of more than 40 degrees counter-clockwise snaps the view by -90 and
                    // clockwise by +90; further snaps are held off by isRotating until a finger
                    // lifts.
                    if (total2DRotation > 40.0f)
                    {
                        RotateCamera(-90.0f);
                    }
                    else if (total2DRotation < -40.0f)
                    {
                        RotateCamera(90.0f);
                    }
                }

                // Updated even on the Began frame, so the first delta is measured from where the
                // fingers started.
                lastAngle = angle;

                //is touch phase ended
                if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
                {
                    total2DRotation = 0f;
                    isRotating = false;
                }
            }
        }

        private void RotateCamera(float degrees)
        {

            if (isRotating)
                return;

            isRotating = true;
            // iTween RotateBy takes amounts as fractions of a full turn, so -90 / 360 = -0.25 is a
            // quarter turn about z over half a second.
            Hashtable args = iTween.Hash("z", degrees / 360, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine);
            iTween.RotateBy(_cameraGameObject, args);
            // Wall 3D tags are turned by the opposite amount, keeping them aligned with the screen
            // as the view rotates.
            GameObject.Find("ControllerContainer").GetComponent<DesignController>().RotateWall3DTag(degrees * -1);
        }

        public void SaveTransform()
        {
            // Captures the current transform into the public Rotation and Position fields.
            Rotation = transform.eulerAngles;
            Position = transform.position;
        }

        #endregion
    }



}
