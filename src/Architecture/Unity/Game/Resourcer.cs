/*
 * Scene component that gathers references to shared data assets, such as sailor names, traits,
 * ship resources, tasks, prices, encounters, quests, captain progression, loot, rations, working
 * modes, flags, sailor backgrounds, levels, skills, specializations and crew presets. Each
 * reference is exposed through a read-only property so other systems reach the data through one
 * object. Its only logic is initializing the two sailor name lists in Awake, so code that draws
 * names must run after this component has woken.
 */
namespace Data
{
    using System.Collections.Generic;
    using Encounters;
    using Trade;
    using UnityEngine;
    using World;

    public class Resourcer : MonoBehaviour
    {
        [SerializeField]
        private SailorNamesList _sailorsNames;

        /// <summary>
        /// A second, separate name list; both lists must be assigned because Awake initializes each
        /// of them.
        /// </summary>
        [SerializeField]
        private SailorNamesList _spanishSailorsNames;

        [SerializeField]
        private Traits.TraitsCollectionSO _traits;

        [SerializeField]
        ShipResources.ResourcesCollectionSO _resourcesCollection;

        [SerializeField]
        Tasks.TasksCollection _tasksCollection;

        [SerializeField]
        PricesCollection _pricesCollection;

        [SerializeField]
        Combat.Naval.ShipTargetsInfo _shipTargetsInfo;

        [SerializeField]
        WorldObjectsData _worldObjectsData;

        [SerializeField]
        EncountersData _encountersData;

        [SerializeField]
        Quests.QuestsData _questsData;

        [SerializeField]
        CaptainExp.CaptainExpData _captainExpData;

        [SerializeField]
        CaptainSkills.CaptainSkillsData _captainSkillsData;

        /// <summary>
        /// Unity serializes this field under the name lootData, so renaming it would lose the
        /// inspector assignment.
        /// </summary>
        [SerializeField]
        POILoot.LootData lootData;

        [SerializeField]
        Rations.RationModesData _rationModesData;

        [SerializeField]
        WorkingMode.WorkingModesData _workingModesData;

        [SerializeField]
        private global::Ship.ShipFlagSpritesCollectionSO _flags;

        [SerializeField]
        EncountersTooltipsData _encountersTooltipsData;

        [SerializeField]
        private GameSetup.SailorsBackgroundsData _sailorsBackgroundsData;

        [SerializeField]
        private Stats.SailorExpLevels _sailorExpLevels;

        [SerializeField]
        private Stats.SailorSkillsData _sailorSkillsData;

        [SerializeField]
        private Stats.SailorSpecializationsData _sailorSpecializationsData;

        /// <summary>
        /// The property returns this list itself, so callers share and can modify it.
        /// </summary>
        [SerializeField]
        private List<GameSetup.CrewPreset> _playerCrewPresets;

        public SailorNamesList SailorsNames => _sailorsNames;

        public SailorNamesList SpanishSailorsNames => _spanishSailorsNames;

        public Traits.TraitsCollectionSO Traits => _traits;

        public ShipResources.ResourcesCollectionSO ResourcesCollection => _resourcesCollection;
        public Tasks.TasksCollection TasksCollection => _tasksCollection;
        public PricesCollection PricesCollection => _pricesCollection;
        public Combat.Naval.ShipTargetsInfo ShipTargetsInfo => _shipTargetsInfo;
        public WorldObjectsData WorldObjectsData => _worldObjectsData;
        public EncountersData EncountersData => _encountersData;
        public Quests.QuestsData QuestsData => _questsData;
        public CaptainExp.CaptainExpData CaptainExpData => _captainExpData;
        public CaptainSkills.CaptainSkillsData CaptainSkillsData => _captainSkillsData;
        public POILoot.LootData LootData => lootData;
        public Rations.RationModesData RationModesData => _rationModesData;
        public WorkingMode.WorkingModesData WorkingModesData => _workingModesData;
        public global::Ship.ShipFlagSpritesCollectionSO Flags => _flags;
        public EncountersTooltipsData EncountersTooltipsData => _encountersTooltipsData;
        public GameSetup.SailorsBackgroundsData SailorsBackgroundsData => _sailorsBackgroundsData;
        public Stats.SailorExpLevels SailorExpLevels => _sailorExpLevels;
        public Stats.SailorSkillsData SailorSkillsData => _sailorSkillsData;
        public Stats.SailorSpecializationsData SailorSpecializationsData => _sailorSpecializationsData;
        public List<GameSetup.CrewPreset> PlayerCrewPresets => _playerCrewPresets;

        /// <summary>
        /// Unity calls Awake on every scene object before any Start, so both name lists are ready
        /// for users from Start onward.
        /// </summary>
        void Awake()
        {
            _sailorsNames.Init();
                _spanishSailorsNames.Init();
        }
    }
}
