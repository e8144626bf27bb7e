/*
 * Captures the live player ship scene into five save containers and restores them later. Save
 * finds scene objects through FindObjectOfType and PlayerShipRefs.Get, then copies ship, task,
 * sailor, resource, stat, quest, skill and equipment state into fresh, exactly sized arrays. Load
 * routes a Data object by its runtime type to the Init of the matching container. Save needs every
 * object it looks up to be present in the scene.
 */
using System.Linq;
using CaptainExp;
using Empire;
using Encounters;
using Ship;
using ShipResources;
using Stats;
using TMPro;
using UnityEngine;
using VInspector;

namespace SaveSystem
{
    public class PlayerShip : SaveableEntity
    {
        /// <summary>
        /// field:SerializeField makes Unity serialize the auto-property's backing field, so the
        /// container shows under its own foldout while the setter stays private.
        /// </summary>
        [field:SerializeField, Foldout ( nameof ( ShipData ) )]
        public ShipData ShipData { get; private set; } = new ShipData ();

        [field:SerializeField, Foldout ( nameof ( SailorsData ) )]
        public SailorsData SailorsData { get; private set; } = new SailorsData ();

        [field:SerializeField, Foldout ( nameof ( TasksData ) )]
        public TasksData TasksData { get; private set; } = new TasksData ();

        [field:SerializeField, Foldout ( nameof ( UnlocksData ) )]
        public UnlocksData UnlocksData { get; private set; } = new UnlocksData ();

        [field:SerializeField, Foldout ( nameof ( CommonPlayerData ) )]
        public CommonPlayerData CommonPlayerData { get; private set; } = new CommonPlayerData ();
        public override void Save () {

            #region ShipData
            // FindObjectOfType returns null when no such object is active, and the member access
            // that follows then throws. Save therefore only works in a loaded ship scene.
            var shipRefs = Object.FindObjectOfType<PlayerShipRefs> ();
            var sailsRef = shipRefs.Get<PlayerShipSails> ();
            var playerShipStats = shipRefs.Get<PlayerShipStats> ();
            var encounterProcessor = Object.FindObjectOfType<EncounterProcessor> ();

            ShipData.ShipName.Value = shipRefs.EntityName.text;
            ShipData.FlagID.Value = shipRefs.EntityTransform.GetComponent<PlayerShipFlagSetter> ().FlagID;
            // The count is cast to byte, so 256 sails would be stored as 0.
            ShipData.SailsCount.Value = ( byte ) sailsRef.Sails.Length;
            // SailsRaisedState is not reallocated here, so it must already hold at least
            // SailsCount entries.
            for (var i = 0 ; i < ShipData.SailsCount.Value ; i++) {
                // A sail counts as raised only when DeployedState is within 0.0001 of 1. For
                // example, 0.99995 gives True and 0.5 gives False.
                ShipData.SailsRaisedState.Value[ i ] = System.Math.Abs ( sailsRef.Sails[ i ].DeployedState.Value - 1 ) < 0.0001 ? SaveSystemHelpers.BoolID.True : SaveSystemHelpers.BoolID.False;
            }
            ShipData.ShipCurrentSailsRaisedStateID.Value = ( byte ) sailsRef.CurrentSailsRaisedStateID.Value;

            var motorRef = shipRefs.Get<PlayerShipMotor> ();
            // Only the horizontal X and Z parts of the velocity are kept; Y is dropped.
            ShipData.SavedVelocityX.Value = motorRef.PersistentVelocity.x;
            ShipData.SavedVelocityZ.Value = motorRef.PersistentVelocity.z;

            var rationsData = shipRefs.Get<Rations.RationOnShip> ();
            ShipData.RationsCurrentDelta.Value = rationsData.CurrentRationDelta.Value;
            ShipData.RationsCurrentMode.Value = ( byte ) rationsData.CurrentRationMode.Value;


            var workingModeData = shipRefs.Get<WorkingMode.WorkingModeOnShip> ();
            ShipData.WorkingCurrentMode.Value = ( byte ) workingModeData.CurrentWorkingMode.Value;


            #endregion

            #region TasksData

            // Only workplaces with a non-null task request are kept, and the four task arrays are
            // indexed by position in this filtered list. With five workplaces of which two have
            // tasks, each array has length 2.
            var workplaces = shipRefs.Get<Workplaces.WorkplacesRegistry> ().Workplaces.Where ( t => t.CurrentTaskRequest.Value != null ).ToArray ();
            TasksData.PlayerWorkplacesIDsWithTasks.Value = new ushort[ workplaces.Length ];
            TasksData.PlayerTasksIDs.Value = new ushort[ workplaces.Length ];
            TasksData.PlayerTasksRepeatTimes.Value = new short[ workplaces.Length ];
            TasksData.PlayerTasksTimesLeft.Value = new short[ workplaces.Length ];
            for (var index = 0 ; index < workplaces.Length ; index++) {
                var workplace = workplaces[ index ];

                TasksData.PlayerWorkplacesIDsWithTasks.Value[ index ] = ( ushort ) workplace.WorkplaceID;
                TasksData.PlayerTasksIDs.Value[ index ] = ( ushort ) workplace.CurrentTaskRequest.Value.TaskID;
                TasksData.PlayerTasksRepeatTimes.Value[ index ] = workplace.CurrentTaskRequest.Value.RepeatTimes.Value;
                TasksData.PlayerTasksTimesLeft.Value[ index ] = workplace.CurrentTaskRequest.Value.TimesLeft.Value;
            }

            var workplacesPanel = Object.FindObjectOfType<Workplaces.WorkplacesPanelGUI> ();
            // The panel must have a task list whose group type is Blacksmith. With none,
            // FirstOrDefault yields null and reading CurrentGroupTaskIndex throws.
            TasksData.GroupTaskIndex_Blacksmith.Value = ( short ) workplacesPanel.TasksLists.FirstOrDefault ( t => t.GroupTasks.WorkplaceGroupType == Workplaces.WorkplaceGroupType.Blacksmith ).CurrentGroupTaskIndex;
            #endregion

            #region SailorsData

            var workersRegistry = shipRefs.Get<Sailors.WorkersRegistry> ();
            var captainExp = shipRefs.Get<CaptainExp.CaptainExp> ();

            SailorsData.CaptainName.Value = workersRegistry.Captain.Sailor.Name;
            SailorsData.CaptainExp.Value = captainExp.CurrentExp.Value;
            SailorsData.CaptainLevel.Value = captainExp.CurrentLevel.Value;
            SailorsData.CaptainSkillPoints.Value = captainExp.SkillPointsAvailable.Value;
            // Init receives the worker count and the main deck grid before the per-sailor arrays
            // are written by index. The loop below runs to Count and indexes AllWorkers, so Count
            // must not exceed AllWorkers.Count.
            SailorsData.Init ( workersRegistry.AllWorkers.Count, EldaTro.GridID.MainDeck );
            SailorsData.SailorsRandomizedState.Value = SaveSystemHelpers.BoolID.True;

            for (var index = 0 ; index < SailorsData.Count.Value ; index++) {
                var sailor = workersRegistry.AllWorkers[ index ].Sailor;

                SailorsData.SailorsUniqueIDs.Value[ index ] = sailor.UniqueID;
                SailorsData.NameID.Value[ index ] = sailor.NameID;
                // A sailor with no specialization params is saved as specialization 0.
                SailorsData.Specializations.Value[ index ] = ( byte ) ( sailor.SailorStats.SailorSpecializationParams.Value == null ? 0 : sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID );
                // A new list is made for each sailor on every save, so traits never pile up on top
                // of those from an earlier save.
                SailorsData.Traits.Value[ index ] = new System.Collections.Generic.List<byte> ();
                for (var traitIndex = 0 ; traitIndex < sailor.SailorTraits.Traits.Count ; traitIndex++) {
                    SailorsData.Traits.Value[ index ].Add ( ( byte ) sailor.SailorTraits.Traits[ traitIndex ].TraitParams.TraitID );
                }
                SailorsData.SailorsSkillsAchieved.Value[ index ] = new System.Collections.Generic.List<ushort> ();
                foreach (var skillID in sailor.SailorStats.SkillsAchieved) {
                    SailorsData.SailorsSkillsAchieved.Value[ index ].Add ( ( ushort ) skillID );
                }

                SailorsData.SailorsInfirmaryStates.Value[ index ] = ( byte ) sailor.SailorStats.CurrentInfirmaryState.Value;
                SailorsData.SailorsCurrentDyingMinutes.Value[ index ] = sailor.SailorStats.CurrentDyingTime;

                // A sailor counts as alive when its UniqueID appears in AliveWorkers. For dead
                // sailors only identity, traits, skills, infirmary state, dying time and the alive
                // flag are written.
                var isAlive = workersRegistry.AliveWorkers.FirstOrDefault ( t => t.Sailor.UniqueID == sailor.UniqueID ) != null;
                SailorsData.SailorsAliveStates.Value[ index ] = isAlive.ToBoolID ();
                if (isAlive) {
                    // The worker position is converted into the local space of XZRotatableRoot,
                    // and its three components go into separate arrays.
                    var localPos = shipRefs.XZRotatableRoot.TransformToLocal ( sailor.TaskWorker.WorkerPosition );
                    SailorsData.LocalPositionsX.Value[ index ] = localPos.x;
                    SailorsData.LocalPositionsY.Value[ index ] = localPos.y;
                    SailorsData.LocalPositionsZ.Value[ index ] = localPos.z;
                    // Only the Y Euler angle of the rotation is kept.
                    SailorsData.RotationsY.Value[ index ] = sailor.TaskWorker.cachedTransform.rotation.eulerAngles.y;
                    SailorsData.Healths.Value[ index ] = sailor.SailorStats.GetStat ( StatID.Health ).ValueFLOAT.Value;
                    SailorsData.Morales.Value[ index ] = sailor.SailorStats.GetStat ( StatID.Morale ).ValueFLOAT.Value;
                    SailorsData.Loyalties.Value[ index ] = sailor.SailorStats.GetStat ( StatID.Loyalty ).ValueFLOAT.Value;
                    SailorsData.HealthsBonus.Value[ index ] = sailor.BackgroundParams.BonusHealth;
                    SailorsData.SailorsExps.Value[ index ] = sailor.SailorStats.CurrentExp.Value;
                    SailorsData.SailorsLevels.Value[ index ] = sailor.SailorStats.CurrentLevel.Value;
                    SailorsData.SailorsSkillPoints.Value[ index ] = sailor.SailorStats.SkillPointsAvailable.Value;
                    SailorsData.SailorsBackgroundID.Value[ index ] = ( ushort ) sailor.BackgroundParams.SailorBackgroundID;

                    SailorsData.SailorsBaseFitness.Value[ index ] = sailor.SailorAttributes.Fitness_Permanent;
                    SailorsData.SailorsBasePerception.Value[ index ] = sailor.SailorAttributes.Perception_Permanent;
                    SailorsData.SailorsBaseCombat.Value[ index ] = sailor.SailorAttributes.Combat_Permanent;
                    SailorsData.SailorsBaseMarksmanship.Value[ index ] = sailor.SailorAttributes.Marksmanship_Permanent;

                    SailorsData.GridsID.Value[ index ] = ( ushort )sailor.PathfindingUnit.CurrentGrid.GridID;
                    // With no current workplace, the saved workplace ID is 0.
                    SailorsData.WorkplacesID.Value[ index ] = ( ushort )( sailor.TaskWorker.CurrentWorkplace.Value
                        ? sailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID
                        : 0 );
                    // Appearance IDs are written only when the sailor has a
                    // RandomSailorAppearance; otherwise those slots are left unwritten.
                    if (sailor.RandomSailorAppearance) {
                        SailorsData.HairMeshID.Value[ index ] = sailor.RandomSailorAppearance.HairMeshID;
                        SailorsData.HairMaterialID.Value[ index ] = sailor.RandomSailorAppearance.HairMatID;
                        SailorsData.HairBlendshapesID.Value[ index ] = sailor.RandomSailorAppearance.HairBlendshapesID;
                        SailorsData.HeadMeshID.Value[ index ] = sailor.RandomSailorAppearance.HeadMeshID;
                        SailorsData.HeadMaterialID.Value[ index ] = sailor.RandomSailorAppearance.HeadMatID;
                        SailorsData.HeadBlendshapesID.Value[ index ] = sailor.RandomSailorAppearance.HeadBlendshapesID;
                        SailorsData.TorsoMeshID.Value[ index ] = sailor.RandomSailorAppearance.TorsoMeshID;
                        SailorsData.TorsoMaterialID.Value[ index ] = sailor.RandomSailorAppearance.TorsoMatID;
                        SailorsData.TorsoBlendshapesID.Value[ index ] = sailor.RandomSailorAppearance.TorsoBlendshapesID;
                        SailorsData.LegsMeshID.Value[ index ] = sailor.RandomSailorAppearance.LegsMeshID;
                        SailorsData.LegsMaterialID.Value[ index ] = sailor.RandomSailorAppearance.LegsMatID;
                        SailorsData.LegsBlendshapesID.Value[ index ] = sailor.RandomSailorAppearance.LegsBlendshapesID;
                    }

                    // The two item slots are filled only from index 1 onward, and
                    // GetEncounterSailor must return a sailor for each of those IDs.
                    if (index != 0) { //player is first sailor in array
                        var encounterSailor = encounterProcessor.EncountersSquad.GetEncounterSailor ( sailor.UniqueID );
                        SailorsData.SailorsItemIDsInFirstSlot.Value[ index ] = ( ushort ) encounterSailor.DesiredItem_First;
                        SailorsData.SailorsItemIDsInSecondSlot.Value[ index ] = ( ushort ) encounterSailor.DesiredItem_Second;
                    }
                }
            }
            #endregion

            #region ResourcesData

            var resourcesInfo = shipRefs.Get<ShipResourcesHolder> ();
            // Non-zero resources are counted first so both arrays get their exact size, and index2
            // then fills them in a second pass. For {A:5, B:0, C:3} the result is types [A, C] and
            // amounts [5, 3]. Negative amounts are kept too, since the test is only != 0.
            int availableResourcesCount = resourcesInfo.AvailableResources.Count ( t => t.Value.Amount.Value != 0 );
            ShipData.ResourcesTypesID.Value = new ushort[ availableResourcesCount ];
            ShipData.ResourcesAmounts.Value = new int[ availableResourcesCount ];
            int index2 = 0;
            foreach (var resourceInfo in resourcesInfo.AvailableResources) {
                if (resourceInfo.Value.Amount.Value != 0) {
                    ShipData.ResourcesTypesID.Value[ index2 ] = ( ushort ) resourceInfo.Key;
                    ShipData.ResourcesAmounts.Value[ index2 ] = resourceInfo.Value.Amount.Value;
                    index2++;
                }
            }
            #endregion

            #region ShipStatsData

            // Ship stats are stored as their float values, read through GetStat as the sailor
            // stats are.
            ShipData.ShipStatHull.Value = playerShipStats.GetStat ( StatID.ShipHull ).ValueFLOAT.Value;
            ShipData.ShipStatGuns.Value = playerShipStats.GetStat ( StatID.ShipGuns ).ValueFLOAT.Value;
            ShipData.ShipStatSailing.Value = playerShipStats.GetStat ( StatID.Sailing ).ValueFLOAT.Value;
            #endregion

            #region CommonPlayerData
            var allQuests = Object.FindObjectOfType<Quests.QuestsHolder> ();

            // Every scenario quest is saved here, completed ones included, along with its goal
            // iteration count.
            var scenarioQuests = allQuests.AllScenarioQuests.ToArray ();
            CommonPlayerData.QuestsScenarioIDs.Value = new ushort[ scenarioQuests.Length ];
            CommonPlayerData.QuestsScenarioGoalIterations.Value = new ushort[ scenarioQuests.Length ];
            for (int i = 0 ; i < scenarioQuests.Length ; i++) {
                CommonPlayerData.QuestsScenarioIDs.Value[ i ] = ( ushort ) scenarioQuests[ i ].QuestParamsScenario.QuestID;
                CommonPlayerData.QuestsScenarioGoalIterations.Value[ i ] = scenarioQuests[ i ].GoalIterations.Value;
            }

            // A quest counts as active only when it is incomplete and in ActivatedScenarioQuests,
            // and the order follows AllScenarioQuests. With quests Q1 (complete), Q2 (activated)
            // and Q3 (not activated), only Q2 is kept.
            var scenarioActiveQuests = new System.Collections.Generic.List<Quests.QuestScenario> ();
            for (int i = 0 ; i < allQuests.AllScenarioQuests.Count ; i++) {
                var quest = allQuests.AllScenarioQuests[ i ];
                if (quest.IsComplete)
                    continue;
                if (allQuests.ActivatedScenarioQuests.Contains ( quest )) {
                    scenarioActiveQuests.Add ( quest );
                }
            }
            CommonPlayerData.QuestScenariosActiveIDs.Value = new ushort[ scenarioActiveQuests.Count ];
            for (int i = 0 ; i < scenarioActiveQuests.Count ; i++) {
                CommonPlayerData.QuestScenariosActiveIDs.Value[ i ] = ( ushort ) scenarioActiveQuests[ i ].QuestParamsScenario.QuestID;
            }

            var captainSkills = Object.FindObjectOfType<CaptainSkills.CaptainSkillsHolder> ();
            // The skill ID and received-state arrays are sized to the same count and filled in
            // parallel by the loop below.
            CommonPlayerData.CaptainSkillIDs.Value = new ushort[ captainSkills.CaptainSkills.Count ];
            CommonPlayerData.CaptainSkillsReceivedStates.Value = new SaveSystemHelpers.BoolID[ captainSkills.CaptainSkills.Count ];

            var gameController = Object.FindObjectOfType<Scenario.GameSetupData> ();
            CommonPlayerData.CaptainStoryID.Value = gameController.CurrentCaptainStoryIndex.Value;
            CommonPlayerData.GameScenarioID.Value = gameController.SelectedScenarioIndex.Value;

            for (int i = 0 ; i < captainSkills.CaptainSkills.Count ; i++) {
                CommonPlayerData.CaptainSkillIDs.Value[ i ] = ( ushort ) captainSkills.CaptainSkills[ i ].CaptainSkillParams.CaptainSkillID;
                CommonPlayerData.CaptainSkillsReceivedStates.Value[ i ] = captainSkills.CaptainSkills[ i ].ReceivedState.Value.ToBoolID ();
            }


            CommonPlayerData.EmpiresFury.Value = Object.FindObjectOfType<EmpiresFury> ().CurrentPoints.Value;
            #endregion

            #region ShipEquipment
            var shipEquipment = shipRefs.Get<Ship.EntityEquipment> ();
            // Equipment is saved as eight lists. The loop walks ItemAssignmentID from None while
            // its byte value is below 8 and stores each list at the index equal to the enum's
            // numeric value. Equipment[type] must have an entry for each of those values.
            ShipData.ShipEquipmentItemsIDs.Value = new System.Collections.Generic.List<ushort>[ 8 ];
            for (ItemAssignmentID type = ItemAssignmentID.None ; ( byte ) type < 8 ; type++) {
                ShipData.ShipEquipmentItemsIDs.Value[ ( int ) type ] = new System.Collections.Generic.List<ushort> ();
                for (int i = 0 ; i < shipEquipment.Equipment[ type ].Count ; i++) {
                    ShipData.ShipEquipmentItemsIDs.Value[ ( int ) type ].Add ( ( ushort ) shipEquipment.Equipment[ type ][ i ].Value );
                }
            }


            #endregion
        }

        /// <summary>
        /// Each type check runs on its own, so a Data of any other type is ignored without error.
        /// Init copies values into the existing containers instead of replacing them, so references
        /// taken from these properties stay valid after loading.
        /// </summary>
        public override void Load ( Data data ) {
            if (data is ShipData)
                ShipData.Init ( data );
            if (data is SailorsData)
                SailorsData.Init ( data );
            if (data is TasksData)
                TasksData.Init ( data );
            if (data is UnlocksData)
                UnlocksData.Init ( data );
            if (data is CommonPlayerData)
                CommonPlayerData.Init ( data );
        }
    }
}
