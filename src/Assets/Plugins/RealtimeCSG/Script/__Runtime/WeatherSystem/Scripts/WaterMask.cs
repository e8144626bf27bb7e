/*
 * Shows a mask quad just in front of the target camera whenever that camera is below the mask
 * plane, and hides it otherwise. Start hides the quad and caches the Camera; LateUpdate repeats
 * the check each frame after other updates have moved the camera.
 */
using UnityEngine;

namespace Ship
{
    public class WaterMask : MonoBehaviour
    {
        [SerializeField]
        private Transform _targetCamera;
        
        [SerializeField]
        private Transform _maskQuad;
        
        [SerializeField]
        private Transform _maskPlane;

        private Camera _camera;
        
        public void Start()
        {
            _maskQuad.gameObject.SetActive(false);
            _camera = _targetCamera.GetComponent<Camera>();
        }

        public void LateUpdate()
        {
            var v = _targetCamera.position;
            v = _maskPlane.InverseTransformPoint(v);
            
            // Negative local Y in the plane's own space means below it, however the plane is moved
            // or tilted.
            if (v.y < 0)
            {
                _maskQuad.gameObject.SetActive(true);
                _maskQuad.position = _targetCamera.position + _targetCamera.forward * (_camera.nearClipPlane + 0.0001f);
                _maskQuad.rotation = _targetCamera.rotation;
            }
            else
            {
                _maskQuad.gameObject.SetActive(false);
            }
        }
    }
}
