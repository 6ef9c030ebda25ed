/*
 * A marker interface for camera controllers, with no members.
 */
namespace Assets.Scripts.CameraControl
{
    public interface ICameraController
    {
    }
}
