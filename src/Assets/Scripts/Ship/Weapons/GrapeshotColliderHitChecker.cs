/*
 * Reports trigger contacts of one grapeshot piece to its ShotGrapeshot and disables its own
 * collider once a hit is accepted, re-enabling it whenever the object is enabled again.
 */
using UnityEngine;

namespace ShipShooting
{
    public class GrapeshotColliderHitChecker : MonoBehaviour
    {
        [SerializeField] private ShotGrapeshot _shotGrapeshot;

         private void OnEnable()
        {
            GetComponent<Collider>().enabled = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_shotGrapeshot.OnParticlePieceHit(other.gameObject, transform.position, other.gameObject.layer))
            {
                GetComponent<Collider>().enabled = false;
            }
        }
    }
}
