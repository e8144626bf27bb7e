/*
 * Keeps its collider disabled from Awake until Init enables it, and exposes the serialized ship
 * reference registry to trigger handlers.
 */
using UnityEngine;

namespace Ship
{
	public class ShipRefForTrigger : MonoBehaviour
	{
		[SerializeField] private ShipRefs _shipRefs;
		Collider _collider;
		public ShipRefs ShipRefs => _shipRefs;

		void Awake()
		{
			_collider = GetComponent<Collider>();
			_collider.enabled = false;
		}
		
		public void Init()
		{
			_collider.enabled = true;
		}
	}
}
