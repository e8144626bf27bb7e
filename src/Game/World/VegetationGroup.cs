/*
 * Hides a vegetation mesh when colliders block the camera's view of every corner of its world
 * bounds. Init caches the renderer, the mesh filter and the eight bounding-box corners once.
 * CheckVisibility casts one ray from the camera to each corner, enables the renderer at the first
 * unobstructed ray and disables it when every ray is blocked.
 */
using UnityEngine;

namespace World
{
    /// <summary>
    /// Stores mesh renderer with shared material vegetation, stores performance info
    /// </summary>
    public class VegetationGroup : MonoBehaviour
    {
        public Renderer Renderer {get; private set;}
        public int VertexCount
        {
            get
            {
                return _meshFilter.mesh.vertexCount;
            }
        }
        
        private Vector3[] _boundsPoints = new Vector3[8];
        private MeshFilter _meshFilter;
        private Ray _ray;

        public bool Init()
        {
            Renderer = GetComponent<Renderer>();
            _meshFilter = GetComponent<MeshFilter>();
            if (!Renderer)
            {
                // Destroys only this component, and the false result tells the caller to drop the
                // group.
                Destroy(this);
                return false;
            }

            //register bounds
            _boundsPoints[0] = Renderer.bounds.min;
            _boundsPoints[1] = Renderer.bounds.max;
            _boundsPoints[2] = new Vector3(_boundsPoints[0].x, _boundsPoints[0].y, _boundsPoints[1].z);
            _boundsPoints[3] = new Vector3(_boundsPoints[0].x, _boundsPoints[1].y, _boundsPoints[0].z);
            _boundsPoints[4] = new Vector3(_boundsPoints[1].x, _boundsPoints[0].y, _boundsPoints[0].z);
            _boundsPoints[5] = new Vector3(_boundsPoints[0].x, _boundsPoints[1].y, _boundsPoints[1].z);
            _boundsPoints[6] = new Vector3(_boundsPoints[1].x, _boundsPoints[0].y, _boundsPoints[1].z);
            _boundsPoints[7] = new Vector3(_boundsPoints[1].x, _boundsPoints[1].y, _boundsPoints[0].z);
            _ray = new Ray();

            return true;
        }

        public bool CheckVisibility(Vector3 cameraPosition, LayerMask layerMask)
        {
            bool isVisible = false;

            foreach (var boundPoint in _boundsPoints)
            {
                _ray.origin = cameraPosition;
                _ray.direction = (boundPoint - cameraPosition).normalized;
                float distance = Vector3.Distance(cameraPosition, boundPoint);

                // The ray stops at the corner, so colliders beyond it do not count, and trigger
                // colliders are ignored.
                Physics.Raycast(_ray, out var hit, distance, layerMask, QueryTriggerInteraction.Ignore);
                // A miss leaves hit at its default with a null collider, meaning this corner is in
                // clear view.
                if (hit.collider == null)
                {
                    isVisible = true;
                    break;
                }
            }
            Renderer.enabled = isVisible;
            return isVisible;
        }
    }
}
