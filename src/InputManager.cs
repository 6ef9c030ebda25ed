/*
 * Each Update forwards this frame's touches to the ITouchHandler found on the main camera. One
 * touch is routed by its phase; two touches go out together as a pair. Any other count, or a
 * camera without a handler, does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.CameraControl
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance;

        public bool isMouseEnabled = false;

        /// <summary>
        /// This is reset on Began and set on Moved, so Ended or Canceled after a drag calls
        /// OnTouchDragEnd before OnTouchUp. A plain tap gets only OnTouchUp, and a Stationary touch
        /// gets nothing.
        /// </summary>
        private bool _isMoved = false;

        void Awake()
        {
            Instance = this;
        }

        // Hands this frame's touches to the touch handler on the main camera.
        void Update()
        {
            var camera = Camera.main;
            var handler = camera ? camera.GetComponent<ITouchHandler>() : null;
            if (handler == null)
                return;

            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                var touchObject = new TouchObject(touch, camera);
                if (touch.phase == TouchPhase.Began)
                {
                    _isMoved = false;
                    handler.OnTouchDown(touchObject);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    _isMoved = true;
                    handler.OnTouchDrag(touchObject);
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (_isMoved)
                        handler.OnTouchDragEnd(touchObject);
                    handler.OnTouchUp(touchObject);
                }
            }
            else if (Input.touchCount == 2)
            {
                // A two-touch frame leaves _isMoved as it was.
                handler.OnTwoTouch(new[] { new TouchObject(Input.GetTouch(0), camera), new TouchObject(Input.GetTouch(1), camera) });
            }
        }
    }
}
