/*
 * Adjusts an enemy ship's sails from the current wind, raising them to the Second state when
 * heading with the wind and stepping them down when heading against it.
 */
using UnityEngine;
using UnityEngine.Events;
using Weather;

namespace Ship
{
    public class EnemyShipSails : ShipSails
    {
        public void UpdateSails()
        {
            var wind = _weather.CurrentWind;

            // A positive dot means the bow points with the wind and a negative one means against
            // it; exactly zero changes nothing.
            var dot = Vector3.Dot(_shipRefs.EntityTransform.forward, wind.Vector);
            
            if (dot > 0)
            {
                SetAllSailsOn();
            }
            
            if (dot < 0)
            {
                if (CurrentSailsRaisedStateID.Value >= SailsRaisedStateID.Second)
                {
                    DecreaseSailsState();
                }
            }
        }

        private void SetAllSailsOn()
        {
            UpdateSailsState(SailsRaisedStateID.Second);
        }

        public void SetAllSailsOff()
        {
            UpdateSailsState(SailsRaisedStateID.None);
        }
    }
}
