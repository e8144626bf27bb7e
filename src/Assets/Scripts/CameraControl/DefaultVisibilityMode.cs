/*
 * Default visibility modes for camera code; Visible is value zero, the enum's default.
 */
namespace CameraControl
{
    public enum DefaultVisibilityMode
    {
        Visible,
    }
}
