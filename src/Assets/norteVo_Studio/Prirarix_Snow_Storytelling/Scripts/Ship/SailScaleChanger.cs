/*
 * Animates a sail between furled and deployed with DOTween over five seconds. UpdateScale takes
 * progress from 0 to 1, scales every sail mesh between the two scales and switches meshes and
 * colliders. SetOn and SetOff kill any running tween and start a new one.
 */
using DG.Tweening;
using UnityEngine;

namespace Ship.Sails
{
    public class SailScaleChanger : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _sailMeshTransforms;

        [SerializeField]
        private Vector3 _startScale;

        [SerializeField]
        private Vector3 _endScale;

        [SerializeField]
        private Transform _sailOffMesh;

        [SerializeField]
        private Transform _sailOnMesh;

        [SerializeField]
        private Collider _colliderOn;

        [SerializeField]
        private Collider _colliderOff;

        private Tweener _tweener;
        private float _currentTweenProgress;
        
        public void UpdateScale(float v)
        {
            for (int i = 0; i < _sailMeshTransforms.Length; i++)
            {
                _sailMeshTransforms[i].localScale = Vector3.Lerp(_startScale, _endScale, v);
            }

            // Exactly 0 shows only the furled mesh; any positive value shows the deployed one.
            _sailOffMesh.gameObject.SetActive(v == 0);
            _sailOnMesh.gameObject.SetActive(v > 0);

            if (_colliderOn)
            {
                _colliderOn.enabled = v > 0;
            }
            
            if (_colliderOff)
            {
                // The off collider stays on until the sail is fully deployed, so at 0.5 both
                // colliders are enabled.
                _colliderOff.enabled = v < 1;
            }
        }

        public void SetOn()
        {
            if (_tweener != null && _tweener.active)
            {
                _tweener.Kill();
            }
            
            // The getter is read once as the start value, so SetOn always runs from 0, even if a
            // killed tween stopped midway.
            _currentTweenProgress = 0;

            _tweener = DOTween.To(() => _currentTweenProgress, UpdateScale, 1f, 5f);
        }

        public void SetOff()
        {
            if (_tweener != null && _tweener.active)
            {
                _tweener.Kill();
            }
            
            _currentTweenProgress = 1;
            
            _tweener = DOTween.To(() => _currentTweenProgress, UpdateScale, 0f, 5f);
        }
    }
}
