/*
 * Identifies camera points: Maneuver is value zero and FreeLook is value one.
 */
namespace CameraControl
{
    public enum CameraPointID
    {
        Maneuver,
        FreeLook,
    }
}
