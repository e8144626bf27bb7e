/*
 * Enum type by which the camera code identifies vertical rails.
 */
namespace CameraControl
{
    public enum CameraVerticalRailsID
    {
    }
}
