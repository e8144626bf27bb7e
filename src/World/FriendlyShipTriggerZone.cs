/*
 * Trigger zone for friendly ships: starting an interaction does nothing, and setup calls
 * MultiplyRBMass(100) on the spawned ship's motor.
 */
using System;
using Data;
using AlvaNex;
using Quests;
using Ship;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UI.SortingLayers;
using Math = System.Math;

namespace World
{
    public class FriendlyShipTriggerZone : NPCShipTriggerZone
    {

        protected override void StartSpecificInteraction()
        {

        }

        protected override void InitSpecific()
        {
            SpawnedNPCRefs.Get<ShipMotor>().MultiplyRBMass(100);
        }
    }
}
