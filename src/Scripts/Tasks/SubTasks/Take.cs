/*
 * Takes an item at a point. When the params name an object to hand, it is spawned in the worker's
 * right hand at zero offsets before the base finalize clears the worker's step.
 */
using UnityEngine;
using Workplaces;

namespace Tasks.SubTasks
{
    public class Take : SubTask
    {
        public Take(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        public override void SubTaskFinalize()
        {
            if (_subTaskParams.ObjectsToHand && _worker)
            {
                _worker.Sailor.SailorModelRef.SpawnObjectInSailor(_subTaskParams.ObjectsToHand, Vector3.zero, Vector3.zero
                    , SailorModel.BodyPartToSpawnIn.RightHand);
            }

            base.SubTaskFinalize();
        }
    }
}
