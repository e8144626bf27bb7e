/*
 * Base for temporary GUI elements that holds their camera-distance zoom settings: owners divide
 * camera distance by MAXCameraDistance and evaluate ScaleZoomCurve at that ratio, and the default
 * flat curve leaves the scale at 1.
 */
using MEC;
using Tasks;
using UnityEngine;

namespace UIEventsTasks
{
    public abstract class GUITempElement : MonoBehaviour
    {
        [SerializeField] private AnimationCurve  _scaleZoomCurve  = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        [SerializeField] private float _maxCameraDistance = 100f;

        public AnimationCurve ScaleZoomCurve => _scaleZoomCurve;

        public float MAXCameraDistance => _maxCameraDistance;
    }
}
