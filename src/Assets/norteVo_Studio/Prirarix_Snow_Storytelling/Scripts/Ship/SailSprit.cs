/*
 * A Sail subtype that takes a params asset and adds no behaviour.
 */
using UnityEngine;

namespace Ship.Sails
{
    public class SailSprit : Sail
    {
        public SailSprit(SailParams_Base sailParams) : base(sailParams)
        {
            _sailParams = sailParams;
        }
    }
}
