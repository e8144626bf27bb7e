/*
 * Builds a ship's crew from saved SailorsData. FirstInit resolves the captain name and caches the
 * ship's registries, then runs StartActivationProcess. That coroutine starts one CreateSailor
 * coroutine every _framesPerSailor frames. Each CreateSailor instantiates a prefab chosen by rank
 * and alive state, then restores stats, skills, attributes, traits, appearance, grid, task worker
 * and portrait. SecondInit reads the filled _sailors array to reassign saved workplaces. The
 * AddNew methods send preset-generated data through the same activation path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;
using Stats;
using Traits;
using Workplaces;
using CaptainSkills;
using Sailors;
using Scenario;
using Tasks;
using SaveSystem;
using EldaTro;
using ShipResources;
using Ship;

namespace Initializers
{
    public class SailorsInitializer : MonoBehaviour
    {
        /// <summary>
        /// Sets the spacing between spawns. With 10, sailors start on loop frames 0, 10, 20 and so
        /// on. The value must be at least 1, because the countdown reloads only when it reaches
        /// exactly 0.
        /// </summary>
        [SerializeField] private int _framesPerSailor = 10;
        
        /// <summary>
        /// GetSailorPrefab picks from these prefabs. Captains always get _captainPrefab, dead
        /// sailors get _sailorDeadPrefab, and all others get _sailorPrefab.
        /// </summary>
        [SerializeField] private GameObject _captainPrefab;
        [SerializeField] private GameObject _sailorPrefab;
        [SerializeField] private GameObject _sailorDeadPrefab;

        /// <summary>
        /// Generates SailorsData for sailors added during play. AddNewSailorInGame returns without
        /// doing anything while this is unassigned.
        /// </summary>
        [SerializeField] private GameSetup.CrewPreset _defaultCrewPreset;

        private EntityRefs _shipRefs;
        
        private WorkplacesRegistry _workplacesRegistry;
        private WorkersRegistry _workersRegistry;
        private GenerateSailorsPortraits _portraitsGenerator;

        private PathfindingManager _pathfindingManager;
        
        private PathfindingMultithreading _pathfindingMultithreading;

        private Resourcer _resourcer;

        private CaptainSkillsHolder _captainSkillsHolder;

        private SailorsData _sailorsData;

        /// <summary>
        /// Indexed like the SailorsData arrays. Each StartActivationProcess rebuilds it, so after
        /// sailors are added in play it holds only the new ones.
        /// </summary>
        private Sailor[] _sailors;

        private string _captainName;

        /// <summary>
        /// Must run before the other public methods, because it caches the registries and the
        /// Resourcer they use.
        /// </summary>
        public IEnumerator FirstInit(SailorsData sailorsData, EntityRefs shipRefs,
            CaptainSkillsHolder captainSkillsHolder = null)
        {
            // A non-blank saved name is kept. Otherwise the setup screen's name is used, or
            // "Nameless" when there is no GameSetupData or it returns null.
            if (sailorsData.CaptainName.Value != "")
            {
                _captainName = sailorsData.CaptainName.Value;
            }
            else
            {
                _captainName = FindObjectOfType<GameSetupData>()?.CaptainName ?? "Nameless";
            }
            
            // Writes the resolved name back so later reads of the data see it.
            sailorsData.CaptainName.Value = _captainName;

            _sailorsData = sailorsData;
            _shipRefs = shipRefs;
            _captainSkillsHolder = captainSkillsHolder;

            _portraitsGenerator = shipRefs.Get<GenerateSailorsPortraits>();
            _workplacesRegistry = shipRefs.Get<WorkplacesRegistry>();
            _workersRegistry = shipRefs.Get<WorkersRegistry>();
            _pathfindingManager = _shipRefs.Get<PathfindingManager>();
            _pathfindingMultithreading = shipRefs.Get<PathfindingMultithreading>();
            // Found in the scene, not through the ship refs.
            _resourcer = FindObjectOfType<Resourcer>();

            var interactableObjectsRegistry = shipRefs.Get<Interactables.InteractableObjectsRegistry>();

            shipRefs.Get<SailorStatsRegistry>().Init(_shipRefs);
           
            // Completes once every spawn has been started. Single CreateSailor coroutines may
            // still be waiting on their portraits at that point.
            yield return StartCoroutine(StartActivationProcess(true, interactableObjectsRegistry));
        }

        /// <summary>
        /// Call this only after FirstInit has finished, because it indexes _sailors by the saved
        /// order. Slots whose saved ID is None, or whose workplace the registry cannot find, are
        /// skipped.
        /// </summary>
        public void SecondInit()
        {
            for (int i = 0; i < _sailorsData.Count.Value; i++)
            {
                WorkplaceID id = (WorkplaceID)_sailorsData.WorkplacesID.Value[i];

                if (id == WorkplaceID.None) continue;
                
                Workplace workplace = _workplacesRegistry.GetWorkplaceByID(id);
                
                if(workplace == null) continue;
                
                workplace.AssignWorker(_sailors[i].TaskWorker, false);
            }
        }
        
        /// <summary>
        /// When haveCaptainInData is true, index 0 becomes the captain. On a player ship the loop
        /// stops early once alive workers reach MAX_SAILORS. Other ships have no cap here.
        /// </summary>
        public IEnumerator StartActivationProcess(bool haveCaptainInData, Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        {
            int currFramesPerSailor = _framesPerSailor;
            
            // The portrait camera stays on for the whole run and is switched off after the loop
            // ends.
            _portraitsGenerator?.SetCameraState(true);
            _portraitsGenerator?.Prepare();
            
            _sailors = new Sailor[_sailorsData.Count.Value];
            
            // i moves forward only when a sailor is started, so each sailor takes about
            // _framesPerSailor frames of this loop.
            for(int i = 0; i < _sailorsData.Count.Value;)
            {
                if (_workersRegistry.AliveWorkers.Count >= _workersRegistry.MAX_SAILORS.Value &&
                    _shipRefs is PlayerShipRefs)
                {
                    break;
                }
               
                // Tracing _framesPerSailor 10: the first pass spawns and counts down to 9. The
                // tenth pass reaches 0 and reloads 10, so the eleventh pass spawns the next
                // sailor.
                if(currFramesPerSailor == _framesPerSailor)
                {
                    StartCoroutine(CreateSailor(i, haveCaptainInData, interactableObjectsRegistry));
                    i++;
                }

                currFramesPerSailor--;
                if (currFramesPerSailor == 0)
                    currFramesPerSailor = _framesPerSailor;
                
                // Yields one frame per pass, whether or not a sailor was spawned.
                yield return null;
            }
            
            _portraitsGenerator?.SetCameraState(false);
        }

        /// <summary>
        /// Replaces _sailorsData with data for the new sailors only. It spawns them with
        /// haveCaptainInData false, so index 0 is an ordinary sailor.
        /// </summary>
        public void AddNewSailorsInGame(SailorsData sailorsData, Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        { 
            _sailorsData = sailorsData;
            
            StartCoroutine(StartActivationProcess(false, interactableObjectsRegistry));
        }


        public void AddNewSailorsInGameFromQuest(int sailorsCount, Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        {
            
        }
        

        /// <summary>
        /// Spawns sailorsCount sailors that share one background. The background is chosen by ID
        /// name, or at random for "random". On no match it logs an error and returns false.
        /// </summary>
        public bool AddNewSailorInGameFromQuest(int sailorsCount, string backgroundName,
            Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        {
            GameSetup.SailorBackgroundParams bg = null;

            if (string.Equals("random", backgroundName))
            {
                bg = _resourcer.SailorsBackgroundsData.GetRandom();
            }
            else
            {
                // Compares the enum's ToString with backgroundName using an ordinal comparison, so
                // the case must match.
                bg = _resourcer.SailorsBackgroundsData.Backgrounds.Find(t => 
                    string.Equals(t.SailorBackgroundID.ToString(), backgroundName));
            }

            if (bg == null)
            {
                Debug.LogError("No background " + backgroundName + " found");
                return false;
            }
            
            GameSetup.SailorPresetWrap wrap = new GameSetup.SailorPresetWrap(
                bg.SailorTypeID, 
                WorkplaceID.None, 
                bg.SailorBackgroundID
            );
            
            List<GameSetup.SailorPresetWrap> sailorPresetWraps = new List<GameSetup.SailorPresetWrap>();
            
            for (int i = 0; i < sailorsCount; i++)
            {
                sailorPresetWraps.Add(wrap);
            }

            SailorsData data = _defaultCrewPreset.GetSailorsData(sailorPresetWraps, 1);

            AddNewSailorsInGame(data, interactableObjectsRegistry);

            return true;
        }
        
        /// <summary>
        /// Spawns one sailor from a background preset with no workplace.
        /// </summary>
        public void AddNewSailorInGame(GameSetup.SailorBackgroundParams sailorPreset, 
            Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        {
            if(_defaultCrewPreset == null) return;
            
            List<GameSetup.SailorPresetWrap> sailorPresetWraps = new List<GameSetup.SailorPresetWrap>();

            sailorPresetWraps.Add(new GameSetup.SailorPresetWrap(sailorPreset.SailorTypeID, 
                WorkplaceID.None, 
                sailorPreset.SailorBackgroundID));
            
            AddNewSailorsInGame(_defaultCrewPreset.GetSailorsData(sailorPresetWraps, 1), interactableObjectsRegistry);
        }

        /// <summary>
        /// Restores one sailor from entry sailorIndex of every SailorsData array. Everything before
        /// the portrait yield runs on the frame this coroutine is started. The saved pose is
        /// applied after the yield, because the sailor stands at the photo point for the capture.
        /// </summary>
        private IEnumerator CreateSailor(int sailorIndex, bool haveCaptainInData,
            Interactables.InteractableObjectsRegistry interactableObjectsRegistry)
        {
            // The alive state picks the prefab and gates interaction, appearance, pathfinding,
            // task running and animation below.
            bool isAlive = SaveSystemHelpers.ToBool(_sailorsData.SailorsAliveStates.Value[sailorIndex]);
            // Only index 0 can be the captain, and only when the data says it holds one.
            SailorRankID sailorRankID = sailorIndex == 0 && haveCaptainInData ? SailorRankID.Captain : SailorRankID.Sailor;
            
            GameObject sailorGO = Instantiate(GetSailorPrefab(sailorRankID, isAlive), _shipRefs.SailorsRoot);
            
            Sailor sailor = sailorGO.GetComponent<Sailor>();
            
            sailor.Init(_resourcer, isAlive);

            sailor.SetUniqueID(_sailorsData.SailorsUniqueIDs.Value[sailorIndex]);
 
            // Matches the background by comparing its ID, cast to ushort, with the saved value.
            GameSetup.SailorBackgroundParams bg = _resourcer.SailorsBackgroundsData
                .Backgrounds.Find(t => (ushort)t.SailorBackgroundID == _sailorsData.SailorsBackgroundID.Value[sailorIndex]);

            sailor.BackgroundParams = bg;

            sailor.MasterShip = _shipRefs;
            sailor.SailorRankID = sailorRankID;
            
            // The captain takes the resolved captain name. Other sailors look up their saved
            // NameID in their background's name list. The GameObject gets the same name.
            string name = sailorRankID == SailorRankID.Captain ? _captainName : 
                bg.NamesList.GetNameByID(_sailorsData.NameID.Value[sailorIndex]);
            
            sailor.NameID = _sailorsData.NameID.Value[sailorIndex];
            
            sailor.Name = sailorGO.name = name;
           

            SailorStats stats = sailor.GetComponent<SailorStats>();
            
            stats.Init(sailor, _resourcer.SailorExpLevels, _resourcer.SailorSpecializationsData);

            stats.ApplySpecializationID((SailorSpecializationID)_sailorsData.Specializations.Value[sailorIndex]);
            
            Stat health = stats.GetStat(StatID.Health);

            health.SetBonusMaxValue(_sailorsData.HealthsBonus.Value[sailorIndex]);
            
            health.LoadStatValue(_sailorsData.Healths.Value[sailorIndex]);
            
            stats.GetStat(StatID.Morale).LoadStatValue(_sailorsData.Morales.Value[sailorIndex]);
            
            stats.GetStat(StatID.Loyalty).LoadStatValue(_sailorsData.Loyalties.Value[sailorIndex]);
            
            stats.CurrentExp.Value = _sailorsData.SailorsExps.Value[sailorIndex];
            
            // Clamps the saved level and skill points to 0..Levels.Length. For example, with 10
            // levels a saved level of 12 loads as 10.
            stats.SetLevel((ushort)Mathf.Clamp(_sailorsData.SailorsLevels.Value[sailorIndex], 0, _resourcer.SailorExpLevels.Levels.Length));
            
            stats.SkillPointsAvailable.Value = (ushort)Mathf.Clamp(_sailorsData.SailorsSkillPoints.Value[sailorIndex], 0, _resourcer.SailorExpLevels.Levels.Length);

            // Re-applies achieved skills one at a time in saved order.
            for (int i = 0; i < _sailorsData.SailorsSkillsAchieved.Value[sailorIndex].Count; i++)
            {
                stats.ApplySkill((SkillID)_sailorsData.SailorsSkillsAchieved.Value[sailorIndex][i]);
            }
            
            // Attributes receive the traits and stats components and the captain skills holder.
            // The holder is null when FirstInit got none. Traits are added below, after this call.
            sailor.SailorAttributes.Init(
                _sailorsData.SailorsBaseFitness.Value[sailorIndex],
                _sailorsData.SailorsBasePerception.Value[sailorIndex], 
                _sailorsData.SailorsBaseCombat.Value[sailorIndex],
                _sailorsData.SailorsBaseMarksmanship.Value[sailorIndex],
                
                sailor.SailorTraits, sailor.SailorStats,
                
                _captainSkillsHolder,
                _resourcer.ResourcesCollection
                );

            var traits = sailor.GetComponent<SailorTraits>();

            foreach (var traitID in _sailorsData.Traits.Value[sailorIndex])
            {
                var traitParams = _resourcer.Traits.GetTraitParams((TraitsID)traitID);

                // An unknown trait ID is logged and skipped so the remaining traits still load.
                if (!traitParams)
                {
                    Debug.LogError(string.Format("Trait {0} doesn't exist in collection, can't add", traitID));
                    continue;
                }

                traits.AddTrait(traitParams.CreateTrait());
            }

            if (isAlive)
            {
                sailor.GetComponent<Interactables.SailorAsInteractable>().Init(interactableObjectsRegistry, _shipRefs);

                sailor.SailorModelRef = sailorGO.GetComponent<SailorModel>();
                
                // Captains keep their prefab's look. Only ordinary sailors load saved mesh,
                // material and blendshape choices for hair, head, torso and legs.
                if(sailorRankID != SailorRankID.Captain)
                    sailor.RandomSailorAppearance.Load(_sailorsData.SailorsRandomizedState.Value,
                        _sailorsData.HairMeshID.Value[sailorIndex],
                        _sailorsData.HairMaterialID.Value[sailorIndex],
                        _sailorsData.HairBlendshapesID.Value[sailorIndex],
                        
                        _sailorsData.HeadMeshID.Value[sailorIndex],
                        _sailorsData.HeadMaterialID.Value[sailorIndex],
                        _sailorsData.HeadBlendshapesID.Value[sailorIndex],
                        
                        _sailorsData.TorsoMeshID.Value[sailorIndex],
                        _sailorsData.TorsoMaterialID.Value[sailorIndex],
                        _sailorsData.TorsoBlendshapesID.Value[sailorIndex],
                        
                        _sailorsData.LegsMeshID.Value[sailorIndex],
                        _sailorsData.LegsMaterialID.Value[sailorIndex],
                        _sailorsData.LegsBlendshapesID.Value[sailorIndex]
                    );

                GridID gridID = (GridID) _sailorsData.GridsID.Value[sailorIndex];

                // Finds the grid by saved GridID. If none matches, an error is logged and the
                // pathfinding unit is left uninitialised.
                ShipGrid grid = _pathfindingManager.Grids.Find(t => t.GridID == gridID);

                if (grid)
                {
                    PathfindingUnit pathfindingUnit = sailor.PathfindingUnit;
                    pathfindingUnit.Init(_pathfindingManager, _pathfindingMultithreading);
                    pathfindingUnit.CurrentGrid = grid;
                    pathfindingUnit.CurrentMovementType = grid.GetMovementTypeSO(pathfindingUnit);
                }
                else
                {
                    Debug.LogError("No grid with ID " + _sailorsData.GridsID.Value[sailorIndex] + " was found!");
                }
                
                sailor.SailorModelRef.Init(sailor);
            }
            
            TaskWorker taskWorker = sailor.GetComponent<TaskWorker>();
            
            // Dead sailors also get an initialised task worker, but only alive ones subscribe to
            // tasks and start running them.
            taskWorker.Init(_shipRefs, sailor, isAlive);

            if(isAlive)taskWorker.WorkerTaskManager.Subscribe();
            
            sailor.transform.position = _portraitsGenerator.PhotoPoint.position;
            sailor.transform.rotation = _portraitsGenerator.PhotoPoint.rotation;

            // A blank texture of portrait size backs the sprite. The camera capture below fills
            // it.
            sailor.Portrait = Sprite.Create(new Texture2D(GenerateSailorsPortraits.PORTRAIT_WIDTH, GenerateSailorsPortraits.PORTRAIT_HEIGHT),
                    new Rect(0, 0, GenerateSailorsPortraits.PORTRAIT_WIDTH, GenerateSailorsPortraits.PORTRAIT_HEIGHT), Vector2.zero);

            // Registration happens before the first yield, on the same frame
            // StartActivationProcess starts this coroutine.
            _workersRegistry.AddWorker(taskWorker, isAlive);

            if(isAlive)taskWorker.WorkerTaskManager.InitTasksExecution();

            // Stored before the portrait yield, so the entry exists even while the capture is
            // pending.
            _sailors[sailorIndex] = sailor;
            
            // Clears the workplace here. Saved workplaces come back through SecondInit.
            sailor.TaskWorker.SetWorkplace(null);

            stats.CurrentInfirmaryState.Value = (InfirmaryState) _sailorsData.SailorsInfirmaryStates.Value[sailorIndex];
            stats.CurrentDyingTime = _sailorsData.SailorsCurrentDyingMinutes.Value[sailorIndex];
            // A zero step applies the loaded dying minutes without adding time.
            stats.UpdateDyingTimer(0);
            
            // Waits for the portrait capture while the sailor is still at the photo point.
            yield return _portraitsGenerator.SetSpriteFromCamera(sailor.Portrait);

            if (isAlive)
            {
                sailor.SailorModelRef.AnimatorController.EnableAnimator();
                
                // The position is local to SailorsRoot, the parent given at Instantiate. The
                // rotation is set in world space around Y only.
                sailorGO.transform.localPosition = new Vector3(_sailorsData.LocalPositionsX.Value[sailorIndex], _sailorsData.LocalPositionsY.Value[sailorIndex], _sailorsData.LocalPositionsZ.Value[sailorIndex]);
                sailorGO.transform.rotation = Quaternion.Euler(0, _sailorsData.RotationsY.Value[sailorIndex], 0);
            }
        }

        private GameObject GetSailorPrefab(SailorRankID sailorRankID, bool isAlive)
        {
            if (sailorRankID == SailorRankID.Captain) return _captainPrefab;
            
            if (!isAlive) return _sailorDeadPrefab;

            return _sailorPrefab;
        }

        /// <summary>
        /// Maps a specialization name to its ID with an exact, case-sensitive match. Unmatched
        /// names log an error and return None.
        /// </summary>
        private SailorSpecializationID SpecStringToID(string s)
        {
            SailorSpecializationID currentSpecializationID = SailorSpecializationID.None;
            
            switch (s)
            {
                case "Rigger":
                    currentSpecializationID = SailorSpecializationID.Rigger;
                    break;
                case "Helmsman":
                    currentSpecializationID = SailorSpecializationID.Helmsman;
                    break;
                case "Gunner":
                    currentSpecializationID = SailorSpecializationID.Gunner;
                    break;
                case "Pathfinder":
                    currentSpecializationID = SailorSpecializationID.Pathfinder;
                    break;
                case "Artisan":
                    currentSpecializationID = SailorSpecializationID.Artisan;
                    break;
                case "Cook":
                    currentSpecializationID = SailorSpecializationID.Cook;
                    break;
                case "Soldier":
                    currentSpecializationID = SailorSpecializationID.Soldier;
                    break;
            }

            if (currentSpecializationID == SailorSpecializationID.None)
            {
                Debug.LogError("Undefined specialization string " + s);
            }

            return currentSpecializationID;
        }
    }
}
