/*
 * Holds the inspector-assigned list of a ship's hit zones.
 */
using UnityEngine;

namespace Combat.Naval
{
    public class ShipTargetsCollection : MonoBehaviour
    {
        #region Fields

        [SerializeField] private ShipTarget[] _shipTargets;

        #endregion

        #region Properties

        public ShipTarget[] ShipTargets => _shipTargets;

        #endregion
    }
}
