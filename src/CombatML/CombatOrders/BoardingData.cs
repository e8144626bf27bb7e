/*
 * Carries figures about a boarding target and the player's ship; Clear restores default values
 * between uses.
 */
using Combat.Naval;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace Combat.Naval
{
    public class BoardingData
    {
        public int EnemyType { get; set; }

        public Ship.EntityRefs Enemy;

        public int Distance { get; set; }

        public int PlayerShipSpeed { get; set; }

        public bool HasGrapeshotInCannons { get; set; }

        public float EnemyHullNormalized { get; set; }
        public int EnemySailorsLeftAfterBoarding { get; set; }

        /// <summary>
        /// Resets to neutral values: distance 100, enemy hull at full (1), speed 0 and no
        /// grapeshot. EnemyType is left unchanged.
        /// </summary>
        public void Clear()
        {
            Enemy = null;
            Distance = 100;
            PlayerShipSpeed = 0;
            HasGrapeshotInCannons = false;
            EnemyHullNormalized = 1f;
            EnemySailorsLeftAfterBoarding = 0;
        }
    }
}
