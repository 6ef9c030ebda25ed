using UnityEngine;

namespace Assets.Scripts.CameraControl
{
    public class TouchObject
    {
        public Touch Touch;
        public RaycastHit _raycastHit;

        public RaycastHit RaycastHit
        {
            get { return _raycastHit; }
        }

        // Casts the touch's screen point into the scene through the camera; a ray that hits
        // nothing leaves an empty hit.
        public TouchObject(Touch touch, Camera camera)
        {
            Touch = touch;
            Physics.Raycast(camera.ScreenPointToRay(touch.position), out _raycastHit, float.PositiveInfinity, ~0);
        }
    }
}
