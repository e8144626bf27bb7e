/*
 * Serializable record of one sampled grid cell: its X/Z index, a validity flag, a point relative
 * to the root, a surface normal and a ray length. The hover flag can be changed at runtime and
 * lifts the reported position.
 */
using UnityEngine;

namespace EldaTro
{
    [System.Serializable]
    public class GridNodeResult
    {
        [SerializeField] private Vector2Int _xzID;
        [SerializeField] private bool _isValid;
        [SerializeField] private Vector3 _localAtRootPoint;
        [SerializeField] private Vector3 _normal;
        [SerializeField] private float _rayLength;

        public Vector2Int XZID => _xzID;
        public bool IsValid => _isValid;
        public Vector3 LocalAtRootPoint => _localAtRootPoint;
        public Vector3 Normal => _normal;
        public float RayLength => _rayLength;
        /// <summary>
        /// The stored point is moved down by the ray length and up by 0.5 while hovered: a point at
        /// (1,2,3) with ray length 1.5 that is hovered gives (1,1,3).
        /// </summary>
        public Vector3 ActualLocalPosition => _localAtRootPoint - new Vector3(0, _rayLength, 0) + GetAdditionalPos;
        public bool IsHoveredNode { get; set; }
        public Vector3 GetAdditionalPos => IsHoveredNode ? new Vector3(0, 0.5f, 0) : Vector3.zero;
        
        public GridNodeResult(Vector2Int xzID, bool isValid, Vector3 localAtRootPoint, Vector3 normal, float rayLength)
        {
            _xzID = xzID;
            _isValid = isValid;
            _localAtRootPoint = localAtRootPoint;
            _normal = normal;
            _rayLength = rayLength;
        }
    }
}
