/*
 * Asset holding cannon range, shot force, scatter, base crit chance and a table mapping target
 * distance to an accuracy percentage.
 */
using UnityEngine;

namespace ShipShooting
{
    [CreateAssetMenu(menuName = "SO/Ship cannons params")]
    public class ShipCannonsParams : ScriptableObject
    {
        public float ShootDistance => _shootDistance;
        [SerializeField]  protected float _shootDistance = 400;

        public float ShootForce => _shootForce;
        [SerializeField] protected float _shootForce = 100;

        public float ShootScatter => _shootScatter;
        [SerializeField] protected float _shootScatter;

        public float CritChance => _critChance;
        [SerializeField] protected float _critChance = 0.1f;

        public DistanceParams[] DistanceParams => _distanceParams;
        [SerializeField] protected DistanceParams[] _distanceParams;

        /// <summary>
        /// Returns accuracy modifier in percent depending on distance to target
        /// </summary>
        public int GetAccuracyModifierByDistance(float distance)
        {
            // Entries are read in array order and the first whose Distance exceeds the given
            // distance wins, so rows out of ascending order can be shadowed. For example, rows
            // 100→20 and 300→0 give 20 at 50 units, 0 at 200, and -50 at 350 or with an empty
            // array.
            foreach (var t in _distanceParams)
            {
                if (distance < t.Distance)
                {
                    return t.AccuracyModifier;
                }
            }

            return -50;
        }
    }
}
