/*
 * Wires the trait modifier to a ship: Init takes the WorkersRegistry and PlayerShipStats from
 * ShipRefs and builds a Disappointed trait from the Resourcer's trait parameters.
 */
using System.Linq;
using Data;
using Sailors;
using Ship;
using Stats;
using Tasks;
using Traits;
using UniRx;
using UnityEngine;

public class SailorsTraitsModifier : MonoBehaviour
{
    #region Variables

    private WorkersRegistry _workersRegistry;
    private PlayerShipStats _playerShipStats;
    private Resourcer _resourcer;
    private ShipRefs _shipRefs;

    private Trait _disappointedTrait;

    #endregion

    #region Setup

    public void Init(ShipRefs shipRefs, Resourcer resourcer)
    {
        _shipRefs = shipRefs;
        _resourcer = resourcer;
        _workersRegistry = shipRefs.Get<WorkersRegistry>();
        _playerShipStats = shipRefs.Get<PlayerShipStats>();

        // FirstOrDefault together with ?. leaves _disappointedTrait null when no parameter has the
        // Disappointed ID.
        _disappointedTrait = _resourcer.Traits.TraitParams
            .FirstOrDefault(t => t.TraitID == TraitsID.Disappointed)
            ?.CreateTrait();

        // Walks the alive workers from the last one down to index 1, skipping index 0.
        for (int i = _workersRegistry.AliveWorkers.Count - 1; i >= 0; i--)
        {
            if (i == 0)
                continue;

            TaskWorker worker = _workersRegistry.AliveWorkers[i];
        }
    }

    #endregion
}
