/*
 * Receives the touches of a frame, routed per frame: down, drag, drag end and up for a single
 * touch, or both touches of a pair together.
 */
namespace Assets.Scripts.CameraControl
{
    public interface ITouchHandler
    {
        void OnTouchDown(TouchObject touchObject);
        void OnTouchDrag(TouchObject touchObject);
        void OnTouchUp(TouchObject touchObject);
        void OnTouchDragEnd(TouchObject touchObject);
        void OnTwoTouch(TouchObject[] touchRaycastHits);
    }
}
