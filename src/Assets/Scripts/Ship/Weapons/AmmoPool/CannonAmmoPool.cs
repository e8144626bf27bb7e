/*
 * Keeps three static first-in-first-out queues of ammo GameObjects, one per cannon shot kind, and
 * AddAmmoToPool sorts each object into the queue matching its InteractableObjectID. The read-only
 * properties return the same queue instances as the public fields.
 */
using Interactables;
using System.Collections.Generic;
using UnityEngine;

namespace ShipShooting
{
    public static class AmmoPool
    {
        public static Queue<GameObject> _roundshotPool = new Queue<GameObject>();
        public static Queue<GameObject> _grapeshotPool = new Queue<GameObject>();
        public static Queue<GameObject> _chainshotPool = new Queue<GameObject>();

        public static Queue<GameObject> RoundshotPool => _roundshotPool;
        public static Queue<GameObject> GrapeshotPool => _grapeshotPool;
        public static Queue<GameObject> Chainshotpool => _chainshotPool;

        public static void AddAmmoToPool(InteractableObjectID type, GameObject ammo)
        {
            // Ids other than the three shot kinds match no case, so the object is not queued.
            switch (type)
            {
                case InteractableObjectID.RoundShot:
                    _roundshotPool.Enqueue(ammo);
                    break;
                case InteractableObjectID.GrapeShot:
                    _grapeshotPool.Enqueue(ammo);
                    break;
                case InteractableObjectID.ChainShot:
                    _chainshotPool.Enqueue(ammo);
                    break;
            }
        }
    }
}
