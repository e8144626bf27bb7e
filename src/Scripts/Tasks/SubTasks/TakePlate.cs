/*
 * Plate pickup step. After the base finalize, it shows the object in the worker's hand and
 * switches the worker to the carry-plate clip. A worker must still be assigned at that point.
 */
using Workplaces;

namespace Tasks.SubTasks
{
    public class TakePlate : SubTask
    {
        public TakePlate(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            _worker.Sailor.SailorModelRef.ShowObjectInHand();
            _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(MonoSingleton<SailorsAnimationsHolder>.Me.Animations.CarryPlate, true
                , false, true);
        }
    }
}
