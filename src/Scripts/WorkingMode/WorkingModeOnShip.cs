/*
 * Holds the ship's working mode twice: a current mode and a predicted one. Each has its id, its
 * params entry from WorkingModesData and tooltip data built from those params. Init sets both from
 * the saved ship data. ApplyPredictToCurrent and ApplyCurrentToPredict copy one into the other,
 * and the TrySetNext methods cycle either. Every switch rebuilds the tooltip before changing the
 * reactive values, so subscribers that read the tooltip, such as the GUI, see the new text.
 */
using JetBrains.Annotations;
using SaveSystem;
using Ship;
using Sirenix.Serialization;
using Sirenix.Utilities;

namespace WorkingMode
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class WorkingModeOnShip : MonoBehaviour
    {
        public WorkingModesData WorkingModesData { get; private set; }

        /// <summary>
        /// The Predict properties change only through the Predict methods, so a mode can be
        /// previewed without touching CurrentWorkingMode.
        /// </summary>
        public ReactiveProperty<WorkingModeID> CurrentWorkingMode { get; private set; } = new ReactiveProperty<WorkingModeID>();
        public ReactiveProperty<WorkingModeID> CurrentWorkingModePredict { get; private set; } = new ReactiveProperty<WorkingModeID>();
        public ReactiveProperty<WorkingModeParams> CurrentWorkingModeParams { get; private set; } = new ReactiveProperty<WorkingModeParams>();
        public ReactiveProperty<WorkingModeParams> CurrentWorkingModeParamsPredict { get; private set; } = new ReactiveProperty<WorkingModeParams>();

        /// <summary>
        /// Each tooltip object is created once and rewritten in place on every switch, so any held
        /// reference sees the new text.
        /// </summary>
        public GUITooltipData CurrentWorkingModeTooltipData { get; private set; } = new GUITooltipData();
        public GUITooltipData CurrentWorkingModeTooltipDataPredict { get; private set; } = new GUITooltipData();

        private Sailors.WorkersRegistry _workersRegistry;

        /// <summary>
        /// Must run before any switch, since every switch looks up WorkingModesData.
        /// </summary>
        public void Init(ShipData shipData, ShipRefs shipRefs, WorkingModesData workingModesData)
        {
            WorkingModesData = workingModesData;
            _workersRegistry = shipRefs.Get<Sailors.WorkersRegistry>();

            // The saved value is cast straight to WorkingModeID, so current and predict start out
            // equal.
            SwitchWorkingMode((WorkingModeID) shipData.WorkingCurrentMode.Value);
            SwitchWorkingModePredict((WorkingModeID) shipData.WorkingCurrentMode.Value);
        }

        /// <summary>
        /// Метод для применения предикта 
        /// </summary>
        public void ApplyPredictToCurrent()
        {
            SwitchWorkingMode(CurrentWorkingModePredict.Value);
        }

        public void ApplyCurrentToPredict()
        {
            SwitchWorkingModePredict(CurrentWorkingMode.Value);
        }

        /// <summary>
        /// Expects WorkingModes to hold an entry with this id, because the tooltip is built from
        /// the params found. Both lookups use the same condition, so the tooltip and the params
        /// come from the same entry.
        /// </summary>
        public void SwitchWorkingMode(WorkingModeID workingModeID)
        {
            var paramss = WorkingModesData.WorkingModes.Find(t => t.WorkingModeID == workingModeID);
            UpdateCurrentWorkingModeTooltipData(paramss);
            
            // The id is set before the params, so a subscriber to CurrentWorkingMode still reads
            // the previous params at that moment.
            CurrentWorkingMode.Value = workingModeID;
            CurrentWorkingModeParams.Value = WorkingModesData.WorkingModes.Find(t => t.WorkingModeID == workingModeID);
        }
        
        public void SwitchWorkingModePredict(WorkingModeID workingModeID)
        {
            var paramss = WorkingModesData.WorkingModes.Find(t => t.WorkingModeID == workingModeID);
            UpdateCurrentWorkingModeTooltipDataPredict(paramss);
            
            CurrentWorkingModePredict.Value = workingModeID;
            CurrentWorkingModeParamsPredict.Value = WorkingModesData.WorkingModes.Find(t => t.WorkingModeID == workingModeID);
        }

        /// <summary>
        /// Cycles by the enum's underlying value modulo 3: 0 goes to 1, 1 goes to 2, and 2 goes to
        /// 0.
        /// </summary>
        public void TrySetNextWorkingMode()
        {
            int workingModeID = ((byte) CurrentWorkingMode.Value + 1) % 3;
            SwitchWorkingMode((WorkingModeID) (byte) workingModeID);
        }

        /// <summary>
        /// The same cycle, applied only to the predicted mode.
        /// </summary>
        public void TrySetNextWorkingModePredict()
        {
            int workingModeID = ((byte) CurrentWorkingModePredict.Value + 1) % 3;
            
            SwitchWorkingModePredict((WorkingModeID) (byte) workingModeID);
        }

        /// <summary>
        /// Writes one line per nonzero modifier, in a fixed order, and leaves zero values out.
        /// Positive values get a leading "+", while negatives keep their minus sign. Example:
        /// ShipSpeed 2 and TurnSpeed -0.5 give "Ship move speed: +2" and "Ship turn speed: -0.5",
        /// each followed by a newline.
        /// </summary>
        private void UpdateCurrentWorkingModeTooltipData(WorkingModeParams workingModeParams)
        {
            string body = string.Empty;

            if (workingModeParams.SailorExpPerDay != 0)
            {
                body += $"Crew experience gain per day: {(workingModeParams.SailorExpPerDay < 0 ? "" : "+")}{workingModeParams.SailorExpPerDay}\n";
            }

            if (workingModeParams.ShipSpeed != 0)
            {
                body += $"Ship move speed: {(workingModeParams.ShipSpeed < 0 ? "" : "+")}{workingModeParams.ShipSpeed}\n";
            }

            if (workingModeParams.TurnSpeed != 0)
            {
                body += $"Ship turn speed: {(workingModeParams.TurnSpeed < 0 ? "" : "+")}{workingModeParams.TurnSpeed}\n";
            }

            if (workingModeParams.CannonsDamage != 0)
            {
                body += $"Cannons damage: {(workingModeParams.CannonsDamage < 0 ? "" : "+")}{workingModeParams.CannonsDamage}\n";
            }

            if (workingModeParams.CannonsAccuracy != 0)
            {
                body += $"Cannons accuracy: {(workingModeParams.CannonsAccuracy < 0 ? "" : "+")}{workingModeParams.CannonsAccuracy}\n";
            }

            if (workingModeParams.SailorHealthPerDay != 0)
            {
                body += $"Crew health change per day:  {(workingModeParams.SailorHealthPerDay < 0 ? "" : "+")}{workingModeParams.SailorHealthPerDay}\n";
            }

            if (workingModeParams.SailorMoralePerDay != 0)
            {
                body += $"Crew morale change per day:  {(workingModeParams.SailorMoralePerDay < 0 ? "" : "+")}{workingModeParams.SailorMoralePerDay}\n";
            }

            // The changed flag is set only after the header, body and flavour text are all
            // written.
            CurrentWorkingModeTooltipData.Header = workingModeParams.Name;
            CurrentWorkingModeTooltipData.Body = body;
            CurrentWorkingModeTooltipData.LyricalText = workingModeParams.Description;
            CurrentWorkingModeTooltipData.SetWasChanged(true);
        }
        
        /// <summary>
        /// Produces the same text as for the current mode, but writes it into the predict tooltip.
        /// </summary>
        private void UpdateCurrentWorkingModeTooltipDataPredict(WorkingModeParams workingModeParams)
        {
            string body = string.Empty;

            if (workingModeParams.SailorExpPerDay != 0)
            {
                body += $"Crew experience gain per day: {(workingModeParams.SailorExpPerDay < 0 ? "" : "+")}{workingModeParams.SailorExpPerDay}\n";
            }

            if (workingModeParams.ShipSpeed != 0)
            {
                body += $"Ship move speed: {(workingModeParams.ShipSpeed < 0 ? "" : "+")}{workingModeParams.ShipSpeed}\n";
            }

            if (workingModeParams.TurnSpeed != 0)
            {
                body += $"Ship turn speed: {(workingModeParams.TurnSpeed < 0 ? "" : "+")}{workingModeParams.TurnSpeed}\n";
            }

            if (workingModeParams.CannonsDamage != 0)
            {
                body += $"Cannons damage: {(workingModeParams.CannonsDamage < 0 ? "" : "+")}{workingModeParams.CannonsDamage}\n";
            }

            if (workingModeParams.CannonsAccuracy != 0)
            {
                body += $"Cannons accuracy: {(workingModeParams.CannonsAccuracy < 0 ? "" : "+")}{workingModeParams.CannonsAccuracy}\n";
            }

            if (workingModeParams.SailorHealthPerDay != 0)
            {
                body += $"Crew health change per day:  {(workingModeParams.SailorHealthPerDay < 0 ? "" : "+")}{workingModeParams.SailorHealthPerDay}\n";
            }

            if (workingModeParams.SailorMoralePerDay != 0)
            {
                body += $"Crew morale change per day:  {(workingModeParams.SailorMoralePerDay < 0 ? "" : "+")}{workingModeParams.SailorMoralePerDay}\n";
            }

            CurrentWorkingModeTooltipDataPredict.Header = workingModeParams.Name;
            CurrentWorkingModeTooltipDataPredict.Body = body;
            CurrentWorkingModeTooltipDataPredict.LyricalText = workingModeParams.Description;
            CurrentWorkingModeTooltipDataPredict.SetWasChanged(true);
        }
    }
}
