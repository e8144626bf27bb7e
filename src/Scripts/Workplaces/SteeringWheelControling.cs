/*
 * Drives the ship's wheel as a workplace. Init fetches the ship motor and its rudder, and it must
 * run before the attribute update uses them. Assigning a worker creates an infinite request if
 * none exists, and the resulting SteerWheel task is given the rudder and whether the ship belongs
 * to the player. The assigned worker's attributes set turn-speed bonuses on the motor and rudder.
 */
using Interactables;
using Ship;
using UnityEngine;
using Tasks;
using System.Linq;
using Stats;
using UnityEngine.Serialization;
using Quests;

namespace Workplaces
{
    public class SteeringWheelControlling : Workplace
    {
        [SerializeField]
        private SteeringWheel _steeringWheel;
        [FormerlySerializedAs("_helmAnimator")]
        public Animator HelmAnimator;
        private ShipMotor _shipMotor;
        private Rudder _rudder;
        bool _goalCompleted_AssignHelmsman;
        private TaskWorker _worker;

        public override void Init()
        {
            base.Init();

            _shipMotor = ShipRefs.Get<ShipMotor>();
            _rudder = _shipMotor.Rudder;
        }

        protected override void CreateTaskFromRequest()
        {
            base.CreateTaskFromRequest();
            if (CurrentTask.Value != null)
            {
                (CurrentTask.Value as SteerWheel)?.SetOwn(_rudder, ShipRefs is PlayerShipRefs);
            }
        }

        protected override void OnTaskRequestCompleted(TaskRequest taskRequest)
        {
            // A non-cancelled request that finishes while the single slot is occupied is ignored,
            // so the helmsman keeps steering; base handling runs only on cancel or with no sole
            // worker.
            if (taskRequest.Task.Value.TaskResultID != TaskResultID.Cancel &&
                WorkersAssigned.Count == 1 && WorkersAssigned[0].Value != null)
                return;
            base.OnTaskRequestCompleted(taskRequest);
        }

        public override void AddFirstPossibleTask()
        {
        }

        public override bool AssignWorker(TaskWorker worker, bool byGUIClick = true)
        {
            // A repeat count of zero makes this request infinite, so iterating never completes it.
            if (TaskRequests.Count == 0)
                AddTaskRequest(_workplaceParams.TasksCollection[0], 0);


            // The quest step is iterated on each assignment until the call returns true, and is
            // never iterated after that.
            if (!_goalCompleted_AssignHelmsman)
                _goalCompleted_AssignHelmsman = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_AssignHelmsman);

            _worker = worker;
            return base.AssignWorker(worker, byGUIClick);
        }

        public override void ShowGUI()
        {
        }

        public override TaskID GetFirstPossibleTask()
        {
            return _workplaceParams.TasksCollection.FirstOrDefault(t => t == TaskID.SteerWheel);
        }

        protected override void UpdateSummaryWorkersAttribute()
        {
            base.UpdateSummaryWorkersAttribute();

            _shipMotor.TurnSpeedBonus_Helmsman = SummaryWorkersAttributes.Value;

            if (WorkersAssigned[0].Value != null)
            {
                Sailor sailor = WorkersAssigned[0].Value.Sailor;
                byte sailorAttributePercent = sailor.SailorAttributes.GetAtrribute(SailorAttributeID.Perception);
                _shipMotor.Rudder.SetBonusRotateSpeed(sailorAttributePercent);

                if (sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID ==
                    SailorSpecializationID.Helmsman)
                {
                    // For a Helmsman specialist, the summed attribute is counted twice: once in
                    // the assignment above and once here.
                    _shipMotor.TurnSpeedBonus_Helmsman += SummaryWorkersAttributes.Value;
                }
            }

            _shipMotor.UpdateTurnSpeed();
        }
    }
}
