/*
 * Asset holding a unit's movement speed and its movement and idle clips. ShipGrid hands this asset
 * out to the units on it.
 */
using UnityEngine;

namespace EldaTro
{
    [CreateAssetMenu(menuName = "Pathfinding/Movement Type")]
    public class MovementTypeSO : ScriptableObject
    {
        [SerializeField] private float _speed = 1.5f;
        [SerializeField] private AnimationClip _movementClip;
        [SerializeField] private AnimationClip _idleClip;

        public float Speed => _speed;
        public AnimationClip MovementClip => _movementClip;
        public AnimationClip IdleClip => _idleClip;
    }
}
