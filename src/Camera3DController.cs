/*
 * Drives a first-person 3D camera: the camera object is the head that pitches, and its parent is
 * the body that yaws and moves. One-finger drags rotate the view, clamped to ±40 degrees of pitch.
 * Two-finger gestures are latched as either zoom or pan until a finger lifts. A short press is
 * reported to the DesignController as a click, and two such presses within 0.3 s on the floor move
 * the body there with an iTween animation. Press length is counted in physics steps in FixedUpdate
 * and is checked in OnTouchUp. Start and OnDestroy show and hide the AI button and touch
 * scene-wide design state.
 */
using System.Collections;
using Assets.Plugins.UnitHelper;
using UnityEngine;

namespace Assets.Scripts.CameraControl
{
    /// <summary>
    /// Touch routing calls the On* methods; drag rotates, two touches go to Zoom3D, and release may
    /// trigger a click or a double-tap move.
    /// </summary>
    public class Camera3DController : MonoBehaviour, ICameraController, ITouchable, ITouchHandler
    {

        #region Public And Serializable Fields

        //handles camera bodyu rotation
        [Header("Object References")]
        public Transform cameraBody;
        //handles camera head rotation
        public Transform cameraHead;

        /// <summary>
        /// Time and position of the previous qualifying release; DoubleTapToMove reads the time
        /// before OnTouchUp overwrites it.
        /// </summary>
        Vector2 lastTouchUpPosition;
        float lastTouchUpTime;

        [Header("Zoom")]
        float touchesLastDistance;
        private float _touchesLastDistance;
        private float _zoomSpeed = 0.1f;
        public float _maxFieldOfView = 100f;
        public float _minFieldOfView = 5f;
        /// <summary>
        /// Field of view restored by OnTouchDragEnd when the current value lies strictly between 50
        /// and 70.
        /// </summary>
        public float _standardFieldOfView = 60.0f;

        /// <summary>
        /// Gesture latches for Zoom3D; once one is set the other cannot start until a touch ends or
        /// is canceled.
        /// </summary>
        private bool _isZoom = false;
        private bool _isPan = false;
        private float _panSpeed;
        private float _zoomMinDelta;

        /// <summary>
        /// Distance the first finger must move in one step, 0.05 inch in screen units, before a
        /// two-finger gesture counts as a pan.
        /// </summary>
        private float _highPanThreshold;

        //Unit :inches
        #endregion


        #region GameObject references        

        public bool isLockMove = false;

        public Vector3 Position;
        public Vector3 Rotation;
        #endregion

        // definde time for click
        private bool isDown = false;
        /// <summary>
        /// Physics steps since touch down, so the 15-step click threshold does not depend on the
        /// frame rate.
        /// </summary>
        private int downTime = 0;
        private GameObject _cameraGameObject;
        public Vector3 prePos;
        private Camera _cameraComponent;

        #region properties

        public GameObject CameraGameObject
        {
            get { return _cameraGameObject; }
            set { _cameraGameObject = value; }
        }

        /// <summary>
        /// The getter looks the component up on each call and does not return the value passed to
        /// the setter.
        /// </summary>
        public Camera CameraComponent
        {
            get { return GetComponent<Camera>(); }
            set { _cameraComponent = value; }
        }
        #endregion

        #region private methods
        void Start()
        {
            name = "Camera3D";
            _cameraGameObject = this.gameObject;
            _cameraComponent = _cameraGameObject.GetComponent<Camera>();

            // Head and body are taken from the hierarchy here, overriding whatever references were
            // assigned in the inspector; the camera must have a parent.
            cameraHead = _cameraGameObject.transform;
            cameraBody = cameraHead.parent;
            
            Rotation = new Vector3(cameraHead.eulerAngles.x, cameraBody.eulerAngles.y, 0);
            _zoomMinDelta = UnitHelper.InchesToScreenUnits(0.05f);
            _highPanThreshold = UnitHelper.InchesToScreenUnits(0.05f);
            // Falls back to 300 dpi when the platform reports 0.
            _panSpeed = 7.0f / (Screen.dpi == 0 ? 300.0f : Screen.dpi);
            //set transform                   
            Position = transform.position;
            prePos = transform.position;
            // Keeps only the body's yaw so the body stays upright; pitch belongs to the head.
            transform.parent.localRotation = Quaternion.Euler(0, transform.parent.localRotation.eulerAngles.y, 0);

            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>() != null)
            {
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().dlc.dlv.AINowBtn.gameObject.SetActive(true);
            }
            GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
        }

        void FixedUpdate()
        {
            // for check clickks
            if (isDown)
                downTime++;
        }

        public void OnTouchDown(TouchObject touchObject)
        {
            //touch wall camera Stop case
            if (touchObject.RaycastHit.transform == null)
                return;

            Debug.Log("3d cam OnTouchDown - ");

            // definde time for click
            downTime = 0;
            isDown = true;

            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>())
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().Cam3Dtouch(touchObject, false);
        }

        public void OnTouchDrag(TouchObject touchObject)
        {
            Rotate(touchObject.Touch);
        }

        public void OnTouchUp(TouchObject touchObject)
        {
            //touch wall camera Stop case
            if (touchObject.RaycastHit.transform == null || !isDown)
                return;

            Debug.Log("3d cam OnTouchUp - ");

            if (downTime < 15)
            {
                //definde for check click
                if (GameObject.Find("ControllerContainer").GetComponent<DesignController>() && isDown)
                    GameObject.Find("ControllerContainer").GetComponent<DesignController>().Cam3Dtouch(touchObject, true);
                // Runs before lastTouchUpTime is updated below, so the double-tap check compares
                // against the previous release.
                DoubleTapToMove(touchObject);
            }
            lastTouchUpPosition = touchObject.Touch.position;
            lastTouchUpTime = Time.time;
            isDown = false;
            if (GameObject.Find("ControllerContainer").GetComponent<DesignController>())
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().HideUI(true, true);
        }

        public void OnTouchDragEnd(TouchObject touchObject)
        {
            // Snaps values near the standard view back to it: any field of view between 50 and 70
            // becomes 60, and a body height between 1.3 and 1.7 becomes 1.5.
            if (_cameraComponent.fieldOfView > 50f && _cameraComponent.fieldOfView < 70f)
            {
                _cameraComponent.fieldOfView = _standardFieldOfView;
            }

            if (cameraBody.position.y > 1.3 && cameraBody.position.y < 1.7)
            {
                cameraBody.position = new Vector3(cameraBody.position.x, 1.5f, cameraBody.position.z);
            }
        }

        public void OnTwoTouch(TouchObject[] touchRaycastHits)
        {
            Zoom3D(touchRaycastHits);
        }

        public void OnTap()
        {
        }

        public void OnActive()
        {
        }

        public void OnDeactive()
        {
        }

        private void Zoom3D(TouchObject[] touchRaycastHits)
        {
            if (touchRaycastHits.Length == 2)
            {
                var touch1 = touchRaycastHits[0].Touch;
                var touch2 = touchRaycastHits[1].Touch;

                if (touch1.phase != TouchPhase.Began && touch2.phase != TouchPhase.Began)
                {
                    // Skips frames where either touch reports no elapsed time.
                    if (touch2.deltaTime == 0 || touch1.deltaTime == 0)
                        return;
                    float touchesDelta = Vector2.Distance(touch1.position, touch2.position) - touchesLastDistance;

                    Vector3 translateElement = Vector3.zero;

                    if (!_isPan)
                    {
                        // Zoom needs the fingers moving in opposite directions on x or y and a
                        // spread change above _zoomMinDelta; once latched it stays on without
                        // rechecking the threshold.
                        if (touch1.deltaPosition.x * touch2.deltaPosition.x < 0 || touch1.deltaPosition.y * touch2.deltaPosition.y < 0)
                        {
                            if (_isZoom || Mathf.Abs(touchesDelta) > _zoomMinDelta)
                            {
                                _isZoom = true;
                            }
                        }

                    }

                    if (!_isZoom)
                    {
                        // Pan starts when the first finger's step exceeds _highPanThreshold and,
                        // once latched, continues regardless of distance.
                        if (_isPan || Mathf.Abs(touch1.deltaPosition.magnitude) > _highPanThreshold)
                        {
                            _isPan = true;

                            float characterSize = 1f;
                            Vector3 adjustCharacterSize = cameraBody.GetComponent<BoxCollider>().size;
                            RaycastHit hitCamera;
                            // The sweep below tests the Wall, Ceiling and Floor layers.
                            LayerMask layerMask = LayerMask.GetMask("Wall", "Ceiling", "Floor");

                            // check move direction raycast
                            if (Physics.BoxCast(cameraBody.position - translateElement.normalized * characterSize, adjustCharacterSize / 2, translateElement, out hitCamera, cameraBody.rotation, translateElement.magnitude + characterSize, layerMask))
                            {
                                translateElement = Vector3.zero;
                            }

                            cameraBody.Translate(translateElement, Space.World);

                            float yPos = cameraBody.localPosition.y;
                            cameraBody.localPosition = new Vector3(cameraBody.localPosition.x, yPos, cameraBody.localPosition.z);
                        }
                    }
                }
                // Recorded every call, including Began frames, as the baseline for the next pinch
                // delta.
                touchesLastDistance = Vector2.Distance(touch1.position, touch2.position);

                // Ending or canceling either finger clears both latches so the next gesture is
                // classified afresh.
                if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled)
                {
                    _isZoom = false;
                    _isPan = false;
                }
            }
        }


        private void Rotate(Touch touch)
        {
             // With the mouse enabled, the view is turned from mouse axes, at 240 degrees per
             // second per axis unit for pitch and 300 for yaw, before the touch path runs.
             if (InputManager.Instance.isMouseEnabled)
             {
                 cameraHead.Rotate(new Vector3(-Input.GetAxis("Mouse Y"), 0, 0) * Time.deltaTime * 80f * 3f, Space.Self);
                 cameraBody.Rotate(new Vector3(0, Input.GetAxis("Mouse X"), 0) * Time.deltaTime * 100 * 3, Space.Self);
                 cameraHead.localEulerAngles = new Vector3(FixAngle(), 0, 0);
             }
            // Returns early to avoid dividing by zero in the sensitivity below.
            if (touch.deltaTime == 0)
                return;

            float turnSpeedDegree = 40.0f;
            float sensitivity = ((Screen.dpi == 0 ? 300f : Screen.dpi) * touch.deltaTime);
            // Converts pixels to inches: when the touch interval matches the frame time they
            // cancel, so at 300 dpi a 30 px step is 0.1 inch and turns the view 4 degrees.
            Vector2 deltaInches = touch.deltaPosition * Time.deltaTime / sensitivity;

            // Pitch turns the head about its own x axis and yaw turns the body about its own y
            // axis, so looking up or down never tilts the body.
            cameraHead.Rotate(Vector3.right, -deltaInches.y * turnSpeedDegree, Space.Self);
            cameraBody.Rotate(Vector3.up, deltaInches.x * turnSpeedDegree, Space.Self);

            cameraHead.localEulerAngles = new Vector3(FixAngle(), cameraHead.localEulerAngles.y, cameraHead.localEulerAngles.z);
        }

        /// <summary>
        /// Clamps the head pitch to ±40 degrees. Euler x lies in 0–360, so values between 180 and
        /// 320 map to 320 (that is, -40) and values between 40 and 180 map to 40; e.g. 300 becomes
        /// 320, 60 becomes 40 and 350 is kept.
        /// </summary>
        private float FixAngle()
        {
            float angle = cameraHead.localEulerAngles.x;

            if (angle < 320 && angle > 180)
            {
                return 320;
            }

            if (angle > 40 && angle < 180)
            {
                return 40;
            }

            return angle;
        }

        private void DoubleTapToMove(TouchObject touchObject)
        {
            // Double-tap moves are blocked while the design page is shown, unless the design step
            // is Officeroom.
            if (((MainView)GameObject.Find("ControllerContainer").GetComponent<MainController>().MyView).DesignPage.gameObject.activeSelf && GameObject.Find("ControllerContainer").GetComponent<DesignController>().DesignStep != DesignController.DesignStepEnum.Officeroom)
            {
                return;
            }

            // so sánh time  
            float doubleTapSensitivity = 0.3f; // 값 작을수록 민감도 is up

            float moveSpeed = 2;

            // Counts as a double tap only when this release comes within 0.3 s of the previous one
            // and the touch hit a collider on the Floor layer.
            if (Time.time - lastTouchUpTime < doubleTapSensitivity && (touchObject._raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Floor")))
            {
                Vector3 destination = touchObject._raycastHit.point;

                // Clearance radius: half the body's box width plus 0.1.
                float characterSize = (cameraBody.GetComponent<BoxCollider>().size.x) / 2 + 0.1f;
                // Casts four horizontal rays from one unit above the tapped point along ±z and ±x;
                // a wall closer than the clearance pushes the destination back by the shortfall.
                // For example, with clearance 0.35 and a wall 0.2 ahead, the destination moves
                // 0.15 back.
                for (int i = 0; i < 4; i++)
                {
                    Ray checkDirection;
                    if (i == 0)
                    {
                        checkDirection = new Ray(touchObject._raycastHit.point + Vector3.up, Vector3.forward);
                    }
                    else if (i == 1)
                    {
                        checkDirection = new Ray(touchObject._raycastHit.point + Vector3.up, Vector3.right);
                    }
                    else if (i == 2)
                    {
                        checkDirection = new Ray(touchObject._raycastHit.point + Vector3.up, Vector3.back);
                    }
                    else
                    {
                        checkDirection = new Ray(touchObject._raycastHit.point + Vector3.up, Vector3.left);
                    }
                    RaycastHit hit;
                    if (Physics.Raycast(checkDirection, out hit, characterSize, LayerMask.GetMask("Wall")))
                    {
                        destination = destination - checkDirection.direction * (characterSize - hit.distance);
                    }
                }

                RaycastHit raycastHitHeight = new RaycastHit();
                ToggleCollider(false);
                int ceilingMask = 1 << 11;
                // Casts straight up against layer 11 from the destination; when nothing is hit the
                // destination keeps the floor height.
                if (Physics.Raycast(destination, Vector3.up, out raycastHitHeight, float.PositiveInfinity, ceilingMask))
                {
                    Debug.DrawRay(destination, Vector3.up * raycastHitHeight.distance, Color.yellow);
                    Debug.Log("Did Hit Ceiling + " + raycastHitHeight.distance + " " + raycastHitHeight.transform.name);
                    // If the hit is nearer than the destination height plus 1.5, the eye height
                    // becomes 80 % of that distance, otherwise it becomes 1.5. For example, from
                    // floor y 0 a hit at 2.0 gives 1.5, and a hit at 1.2 gives 0.96.
                    if (raycastHitHeight.distance < destination.y + 1.5f)
                    {

                        float currentHeight = transform.parent.position.y;
                        Debug.Log(currentHeight + " - not enough height ar diu, to - " + raycastHitHeight.distance * 0.8f);
                        destination = new Vector3(destination.x, destination.y + raycastHitHeight.distance * 0.8f, destination.z);
                    }
                    else
                    {
                        destination = new Vector3(destination.x, destination.y + 1.5f, destination.z);
                    }
                }

                // iTween moves the body at speed 2 with easing, so a longer trip takes
                // proportionally longer.
                Hashtable ht = iTween.Hash
                    (
                        "name", "name",
                 "x", destination.x,
                 "y", destination.y,
                 "z", destination.z,
                 "speed", moveSpeed,
                 "easetype", iTween.EaseType.easeInOutSine
                    );

                iTween.MoveTo(cameraBody.gameObject, ht);

                // Moves the joystick reference to the new x and z but keeps the body's current
                // height, since the body is still animating.
                if (GameObject.Find("JoystickPosRef") != null)
                    GameObject.Find("JoystickPosRef").transform.position = new Vector3(destination.x, cameraBody.position.y, destination.z);
            }
        }

        private void ToggleCollider(bool b)
        {
        }

        public void OnDestroy()
        {
            if (GameObject.Find("ControllerContainer") && GameObject.Find("ControllerContainer").GetComponent<DesignController>() != null)
            {
                // Restores door and adjacent-wall display for the design view and hides the AI
                // button that Start showed.
                GameObject.Find("ControllerContainer").GetComponent<DesignController>().SetDoorAndAdjWall(true, false);

                if (GameObject.Find("ControllerContainer").GetComponent<DesignController>().dlc.dlv.AINowBtn != null)
                {
                    GameObject.Find("ControllerContainer").GetComponent<DesignController>().dlc.dlv.AINowBtn.gameObject.SetActive(false);
                }
            }
        }

        public void SaveTransform()
        {
            // Captures the camera's world rotation and position into the public fields; Start had
            // filled Rotation from head pitch and body yaw instead.
            Rotation = transform.eulerAngles;
            Position = transform.position;
        }

        #endregion

    }
}
