/*
 * An asset holding the experience needed per captain level; the same threshold, 100 by default,
 * applies to every level.
 */
using UnityEngine;

namespace CaptainExp
{
    [CreateAssetMenu(menuName = "SO/Captain exp data")]
    public class CaptainExpData : ScriptableObject
    {
        public float ExpPointsToLevelUp => _expPointToLevelUp;
        
        [SerializeField] private float _expPointToLevelUp = 100;


    }
}
