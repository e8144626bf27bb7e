/*
 * Sorts a ship's workplaces into three priority groups when Init is called with that ship: repair,
 * the sail stations for ship control, and the cannon stations for gunners. Boss ships get twelve
 * cannon workplaces in the gunner group instead of six. For every ship that is not a fort, the
 * controller subscribes to the ship's current combat order, and AddTo ties that subscription to
 * this component's lifetime.
 */
using System.Collections.Generic;
using Ship;
using UniRx;
using UnityEngine;
using Workplaces;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
	public class CombatWorkplacesController : MonoBehaviour
	{
		private enum WorkplacePriority
		{
			Gunners,
			ShipControl,
			Repairs
		}

		private EntityRefs _shipRefs;
		private CombatOrders _combatOrders;
		private Dictionary<WorkplacePriority, List<Workplace>> _prioritiesToWorkplacesBinding;
		/// <summary>
		/// Shared by all instances and filled once by the static constructor, ordered from repairs
		/// through ship control to gunners.
		/// </summary>
		private static WorkplacePriority[] _priorities;
		/// <summary>
		/// Both shooting orders map to the gunner group and Maneuver maps to ship control.
		/// </summary>
		private static Dictionary<CombatOrderID, WorkplacePriority> _prioritiesToOrdersBinding;

		static CombatWorkplacesController()
		{
			_priorities = new[]
			{
				WorkplacePriority.Repairs,
				WorkplacePriority.ShipControl,
				WorkplacePriority.Gunners
			};

			_prioritiesToOrdersBinding = new Dictionary<CombatOrderID, WorkplacePriority>()
			{
				{CombatOrderID.MakeEveryShotCount, WorkplacePriority.Gunners},
				{CombatOrderID.ShootaBoyz, WorkplacePriority.Gunners},
				{CombatOrderID.Maneuver, WorkplacePriority.ShipControl},
			};
		}

		public void Init(EntityRefs shipRefs)
		{
			_shipRefs = shipRefs;

			WorkplacesRegistry workplacesRegistry = shipRefs.Get<WorkplacesRegistry>();

			// Built per instance, because each list holds workplaces taken from this ship's own
			// registry.
			_prioritiesToWorkplacesBinding = new Dictionary<WorkplacePriority, List<Workplace>>()
			{
				{WorkplacePriority.Repairs, new List<Workplace>()
				{
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.RepairStation),
				}},
				{WorkplacePriority.ShipControl, new List<Workplace>()
				{
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailSprit),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailMizzen),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailForeLow),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailForeTop),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailMainLow),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.SailMainTop),
				}},
				{WorkplacePriority.Gunners, new List<Workplace>()
				{
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft1),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft2),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft3),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight1),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight2),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight3),
				}},
			};

			if (_shipRefs is BossEnemyShipRefs)
			{
				// Replaces the six-cannon gunner list rather than extending it.
				_prioritiesToWorkplacesBinding[WorkplacePriority.Gunners] = new List<Workplace>()
				{
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft1),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft2),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft3),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft4),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft5),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft6),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight1),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight2),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight3),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight4),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight5),
					workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight6)
				};
			}

			if (_shipRefs is not FortRefs)
			{
				_combatOrders = _shipRefs.Get<CombatOrders>();
				_combatOrders.CurrentCombatOrder.Subscribe(OnCombatOrderChange).AddTo(this);
			}
		}

		private void OnCombatOrderChange(CombatOrder combatOrder)
		{
		}
	}
}
