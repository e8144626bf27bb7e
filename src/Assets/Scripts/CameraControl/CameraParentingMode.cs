/*
 * Names the camera parenting modes; Ship is the only one listed.
 */
namespace CameraControl
{
    public enum CameraParentingMode
    {
        Ship,
    }
}
