/*
 * An asset, made from the editor's create menu, that holds an array of sail parameters and exposes
 * it read-only as SailsData.
 */
using Ship.Sails;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Ship sails data")]
    public class ShipSailsData : ScriptableObject
    {
        [SerializeField]
        private SailParams_Base[] _sailsData;

        public SailParams_Base[] SailsData => _sailsData;
    }
}
