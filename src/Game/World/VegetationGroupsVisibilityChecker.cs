/*
 * Gathers vegetation groups once a region has loaded and tracks what share of their vertices is
 * hidden from the camera. Init stores the camera transform, InitRegion finds and initializes the
 * groups, and Update proceeds only after both have run. CheckVegetation tests one group per frame,
 * summing the vertices of hidden groups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraControl;
using UnityEngine;

namespace World
{
    public class VegetationGroupsVisibilityChecker : MonoBehaviour
    {
        [SerializeField] private float _checkFreq = 1;
        [SerializeField] private LayerMask _layerMask;

        private float _checkTimer;
        private Transform _cameraTransform;
        private VegetationGroup[] _vegetationGroups;
        private Coroutine _checkCoroutine;
        private bool _isInitialized = false;
        public long _totalVertexCount;
        public long _hiddenVertexCount;
        public float _hiddenInPercents;
        private Plane[] _planes;

        public void Init(CameraControl.CameraControl cameraControl)
        {
            _cameraTransform = cameraControl.CameraTransform;
            _planes = GeometryUtility.CalculateFrustumPlanes(cameraControl.Camera);
            _isInitialized = true;
        }

        public void InitRegion()
        {//call from WorldInitializer when region load complete
            List<VegetationGroup> res = new List<VegetationGroup>(FindObjectsOfType<VegetationGroup>());
            // Reverse iteration lets failed groups be removed without skipping the next element.
            for (int i = res.Count-1; i >= 0; i--)
            {
                if (!res[i].Init())
                {
                    res.RemoveAt(i);
                    continue;
                }
                // The total is only added to here and never reset, so repeated calls keep earlier
                // counts.
                _totalVertexCount += res[i].VertexCount;
            }
            _vegetationGroups = res.ToArray();
        }

        private void Update()
        {
            if (!_isInitialized || _vegetationGroups == null)
                return;

            CheckDistanceUpdate();
        }

        private void CheckDistanceUpdate()
        {
            
        }

        private IEnumerator CheckVegetation()
        {
            _hiddenVertexCount = 0;
            foreach (var item in _vegetationGroups)
            {
                _hiddenVertexCount += item.CheckVisibility(_cameraTransform.position, _layerMask) ? 0 : item.VertexCount;
                // Yielding after each group spreads the raycasts over several frames.
                yield return null;
            }
            // A ratio from 0 to 1 despite the name, e.g. 2500 hidden of 10000 gives 0.25.
            _hiddenInPercents = (float)_hiddenVertexCount/(float)_totalVertexCount;
            _checkCoroutine = null;
        }
    }
}
