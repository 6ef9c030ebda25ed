/*
 * A marker interface with no members.
 */
namespace Assets.Scripts.CameraControl
{
    public interface ITouchable
    {
    }
}
