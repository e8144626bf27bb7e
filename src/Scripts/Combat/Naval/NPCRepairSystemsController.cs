/*
 * A component on an NPC ship that holds a ship stats reference and an initialization flag.
 */
using Ship;
using Stats;
using UnityEngine;

namespace Combat.Naval
{
	public class NPCRepairSystemsController : MonoBehaviour
	{
		private EntityStats _shipStats;
		private bool _isInitialized;

		public void Init(EntityRefs npcShipRefs)
		{
		}

		private void Update()
		{
		}
	}
}
