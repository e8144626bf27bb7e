/*
 * Builds the ship and crew data in a fixed order inside CreateShipData. First come names, traits,
 * resources, tasks, gunnery targets, rations, working modes, flags, backgrounds, levels, skills
 * and specializations. Then CreateShipAssets fills ShipAssets, and last come the ship and crew
 * presets. Later steps read earlier results. CreateTasks stores WorkClip in ShipAssets for Task to
 * put on action sub-tasks. CreateBackgrounds reads SailorsNames. ShipPreset reads ShipAssets.Sails
 * and reads ShipStats by index. Every object's private fields are written by name through
 * Build.Set, so each string must match a field of its class.
 */
using System.Collections.Generic;
using Combat.Naval;
using GameResources;
using GameSetup;
using Interactables;
using Rations;
using Ship;
using Ship.Sails;
using ShipResources;
using ShipShooting;
using Stats;
using Tasks;
using Tasks.SubTasks;
using Traits;
using UnityEngine;
using WorkingMode;
using Workplaces;

namespace Start
{
    // The ship and crew assets: the player ship preset, the crew preset, sailors' names, backgrounds, traits, stats and
    // levels, the resources and tasks the jobs use, rations, working modes, flags and the gunnery target groups.
    public partial class GameData
    {
        /// <summary>
        /// CreateShipData sets each of these once. The private setters leave them read-only to the
        /// rest of the game data and to outside code.
        /// </summary>
        public EntityPreset PlayerShipPreset { get; private set; }
        public List<CrewPreset> CrewPresets { get; private set; }
        public SailorNamesList SailorsNames { get; private set; }
        public SailorNamesList SpanishSailorsNames { get; private set; }
        public TraitsCollectionSO Traits { get; private set; }
        public ResourcesCollectionSO ResourcesCollection { get; private set; }
        public TasksCollection TasksCollection { get; private set; }
        public ShipTargetsInfo ShipTargetsInfo { get; private set; }
        public RationModesData RationModesData { get; private set; }
        public WorkingModesData WorkingModesData { get; private set; }
        public ShipFlagSpritesCollectionSO Flags { get; private set; }
        public SailorsBackgroundsData SailorsBackgroundsData { get; private set; }
        public SailorExpLevels SailorExpLevels { get; private set; }
        public SailorSkillsData SailorSkillsData { get; private set; }
        public SailorSpecializationsData SailorSpecializationsData { get; private set; }

        // The assets that only the player ship prefab refers to.
        public ShipPrefabAssets ShipAssets { get; private set; }

        /// <summary>
        /// A plain holder. CreateTasks sets WorkClip, CreateShipAssets sets everything else, and
        /// ShipPreset reads back Sails and ShipStats.
        /// </summary>
        public class ShipPrefabAssets
        {
            public SailParams_Base[] Sails;
            public PlayerShipStatsParams ShipStats;
            public SailorStatsParams SailorStats;
            public WorkplacesExpData WorkplacesExp;
            public CombatOrdersHolder CombatOrders;
            public CannonAmmoSO CannonAmmo;
            public ShipCannonsParams CannonsParams;
            public EldaTro.MovementTypeSO DeckMovement;
            public SailorAnimationsHolderSO SailorAnimations;
            public RuntimeAnimatorController SailorAnimator;
            public AnimationClip WorkClip;
            public CameraControl.CameraPointSettings CameraManeuver;
            public CameraControl.CameraPointSettings CameraFreeLook;
            public RagdollBodyPartPresetSO RagdollPart;
            /// <summary>
            /// The dictionary references never change. The Workplace and Data helpers add the
            /// entries, and a repeated key replaces the earlier asset.
            /// </summary>
            public readonly Dictionary<WorkplaceID, WorkplaceParams> Workplaces = new Dictionary<WorkplaceID, WorkplaceParams>();
            public readonly Dictionary<string, InteractableObjectData> Interactables = new Dictionary<string, InteractableObjectData>();
        }

        partial void CreateShipData()
        {
            // This must come first, because CreateTasks writes the work clip into ShipAssets and
            // Task reads it back from there.
            ShipAssets = new ShipPrefabAssets();
            SailorsNames = Names("SailorsNames",
                new[] { "Jack", "Tom", "Will", "Ned", "Sam", "Harry", "John", "Dick" },
                new[] { "Smith", "Hawkins", "Morgan", "Brown", "Cole", "Flint", "Gray", "Hook" });
            SpanishSailorsNames = Names("SpanishSailorsNames",
                new[] { "Diego", "Pablo", "Juan", "Carlos" },
                new[] { "Garcia", "Lopez", "Moreno", "Ruiz" });
            Traits = CreateTraits();
            ResourcesCollection = CreateResources();
            TasksCollection = CreateTasks();
            ShipTargetsInfo = CreateShipTargets();
            RationModesData = CreateRations();
            WorkingModesData = CreateWorkingModes();
            Flags = Build.Asset<ShipFlagSpritesCollectionSO>("Flags").Set("_flags", new[]
            {
                Flag("Flag_Skull", Color.white, Color.black),
                Flag("Flag_Cross", Color.red, Color.white),
                Flag("Flag_Anchor", Color.yellow, Color.blue),
            });
            // CreateBackgrounds gives every background the SailorsNames list, so the names must
            // already be set above.
            SailorsBackgroundsData = CreateBackgrounds();
            SailorExpLevels = Build.Asset<SailorExpLevels>("SailorExpLevels").Set("_levels", new[] { 10, 25, 50, 100, 200 });
            SailorSkillsData = Build.Asset<SailorSkillsData>("SailorSkillsData");
            // The loop adds one entry for every enum value from LessFood to DeadeyeKay inclusive,
            // each with empty tooltips. An ID outside that range gets no entry.
            for (var id = SkillID.LessFood; id <= SkillID.DeadeyeKay; id++)
                SailorSkillsData.Skills.Add(new SkillParams(id).Set("_tooltipBody", "").Set("_tooltipLyrical", ""));
            SailorSpecializationsData = Build.Asset<SailorSpecializationsData>("SailorSpecializationsData");
            // Entries go from None up to but not including Count. For the background-style
            // numbering that means None gets an entry and the Count marker does not.
            for (var id = SailorSpecializationID.None; id < SailorSpecializationID.Count; id++)
                SailorSpecializationsData.Specializations.Add(new SpecializationParams(id));

            // This must run before CreatePlayerShipPreset, because ShipPreset reads
            // ShipAssets.Sails and ShipAssets.ShipStats.StatsParams.
            CreateShipAssets();
            PlayerShipPreset = CreatePlayerShipPreset();
            CrewPresets = new List<CrewPreset> { CreateCrewPreset() };
        }

        /// <summary>
        /// The arrays are copied into new lists because the fields hold List&lt;string&gt;.
        /// Reflection's SetValue throws ArgumentException when given a value of another type.
        /// </summary>
        private static SailorNamesList Names(string name, string[] first, string[] last) =>
            Build.Asset<SailorNamesList>(name).Set("_firstNames", new List<string>(first)).Set("_lastNames", new List<string>(last));

        private static FlagInfo Flag(string sprite, Color emblem, Color background) =>
            new FlagInfo().Set("_sprite", Build.BlankSprite(sprite)).Set("_spriteColor", emblem).Set("_backgroundColor", background);

        private static TraitsCollectionSO CreateTraits()
        {
            // Each trait gets exactly one effect, its name also serves as its description, and it
            // excludes no other traits. The value is an sbyte, so it must fit in -128..127 (-5
            // does). Only Disappointed sets _canGivenByRandomizer to false.
            TraitParamsSO Trait(TraitsID id, string name, bool positive, TraitEffectID effect, sbyte value, bool random = true) =>
                Build.Asset<TraitParamsSO>(id.ToString())
                    .Set("_traitID", id).Set("_inkKey", id.ToString()).Set("_traitSprite", Build.BlankSprite(id.ToString()))
                    .Set("_traitName", name).Set("_description", name).Set("_isPositive", positive)
                    .Set("_traitEffects", new List<TraitEffectParams> { new TraitEffectParams().Set("_traitEffectID", effect).Set("_value", value) })
                    .Set("_excludedTraits", new List<TraitsID>()).Set("_canGivenByRandomizer", random);

            return Build.Asset<TraitsCollectionSO>("Traits").Set("_traitParams", new List<TraitParamsSO>
            {
                Trait(TraitsID.Brawny, "Brawny", true, TraitEffectID.Fighter, 1),
                Trait(TraitsID.Agile, "Agile", true, TraitEffectID.Deckhand, 1),
                Trait(TraitsID.Frail, "Frail", false, TraitEffectID.Fighter, -1),
                Trait(TraitsID.Drunkard, "Drunkard", false, TraitEffectID.Perception, -1),
                Trait(TraitsID.Disappointed, "Disappointed", false, TraitEffectID.MoraleGainPerDay, -5, false),
            });
        }

        private static ResourcesCollectionSO CreateResources()
        {
            ResourceInCollection Resource(InteractableObjectID id, int weight, int price, ResourceTags[] tags,
                int energy = 0, int hp = 0, int morale = 0, ResourceToUse[] craft = null, ItemAssignmentID[] assignments = null,
                EquipmentEffect[] effects = null)
            {
                // _canTakeInExpedition is true when the resource gives energy or carries equipment
                // effects. Biscuit (energy 20) and Axe (an effect) qualify, while Medicine
                // (neither) does not. Every resource takes 5 as its craft duration, even with no
                // craft inputs.
                var options = new ResourceOptions()
                    .Set("_name", id.ToString()).Set("_description", id.ToString()).Set("_sprite", Build.BlankSprite(id.ToString()))
                    .Set("_tags", new List<ResourceTags>(tags)).Set("_weight", weight).Set("_price", price)
                    .Set("_isSalvageable", true).Set("_isAbordagable", true).Set("_canTakeInExpedition", energy > 0 || effects != null)
                    .Set("_energyGain", energy).Set("_hpGain", hp).Set("_moraleGain", morale)
                    .Set("_resourcesForCraft", new List<ResourceToUse>(craft ?? new ResourceToUse[0])).Set("_craftDuration", 5);
                var itemAssignments = new List<ItemAssignmentWrapper>();
                // Each assignment gets a wrapper that shares the same effects array. A resource
                // with no assignments gets an empty wrapper array, so effects given without
                // assignments reach no wrapper but still count for expeditions.
                foreach (ItemAssignmentID assignment in assignments ?? new ItemAssignmentID[0])
                    itemAssignments.Add(new ItemAssignmentWrapper().Set("_itemAssignmentID", assignment).Set("_equipmentEffects", effects ?? new EquipmentEffect[0]));
                options.Set("_itemAssignments", itemAssignments.ToArray());
                // _nameTech and the object type both come from the ID. Since each ID appears once
                // in the list below, a Find by InteractableObjectType returns that one entry.
                return new ResourceInCollection().Set("_nameTech", id.ToString()).Set("_interactableObjectType", id).Set("_resourceOptions", options);
            }

            ResourceToUse Use(InteractableObjectID id, int amount) => new ResourceToUse().Set("_resourceID", id).Set("_amount", amount);

            // The tag arrays are shared by reference among the resources, but Resource copies them
            // into a fresh list each time.
            var food = new[] { ResourceTags.Food, ResourceTags.Edible };
            var materials = new[] { ResourceTags.Materials };
            var ammo = new[] { ResourceTags.Ammunition };
            var items = new[] { ResourceTags.Items };
            // After the tags, the positional arguments are energy, hp, morale and craft inputs.
            // MeatSoup, for example, gives 30 energy, 5 hp and 10 morale, and needs one Meat and
            // one Fruit. GameStatItemCannon0 gets exactly one Cannons assignment, which is the
            // ItemAssignments[0] that the NPC presets give their cannon damage.
            return Build.Asset<ResourcesCollectionSO>("ResourcesCollection").Set("_resources", new List<ResourceInCollection>
            {
                Resource(InteractableObjectID.Axe, 2, 10, items, craft: new[] { Use(InteractableObjectID.IronIngot, 1), Use(InteractableObjectID.Plank, 1) },
                    assignments: new[] { ItemAssignmentID.SailorInEncounter },
                    effects: new[] { new EquipmentEffect().Set("_equipmentEffectID", EquipmentEffectID.ENC_CanChopTrees) }),
                Resource(InteractableObjectID.RoundShot, 1, 2, ammo, craft: new[] { Use(InteractableObjectID.IronIngot, 1) }),
                Resource(InteractableObjectID.ChainShot, 1, 3, ammo, craft: new[] { Use(InteractableObjectID.IronIngot, 2) }),
                Resource(InteractableObjectID.GrapeShot, 1, 3, ammo, craft: new[] { Use(InteractableObjectID.IronIngot, 1) }),
                Resource(InteractableObjectID.Gold, 0, 1, items),
                Resource(InteractableObjectID.Medicine, 1, 10, items),
                Resource(InteractableObjectID.Rum, 1, 5, items),
                Resource(InteractableObjectID.IronIngot, 2, 4, materials),
                Resource(InteractableObjectID.Plank, 2, 2, materials),
                Resource(InteractableObjectID.Sailcloth, 1, 3, materials),
                Resource(InteractableObjectID.MeatSoup, 1, 4, food, 30, 5, 10, new[] { Use(InteractableObjectID.Meat, 1), Use(InteractableObjectID.Fruit, 1) }),
                Resource(InteractableObjectID.FishSoup, 1, 4, food, 30, 5, 10, new[] { Use(InteractableObjectID.Fish, 1) }),
                Resource(InteractableObjectID.Biscuit, 1, 2, food, 20),
                Resource(InteractableObjectID.Meat, 1, 3, food, 20),
                Resource(InteractableObjectID.Fish, 1, 2, food, 20),
                Resource(InteractableObjectID.SaltedFish, 1, 3, food, 25),
                Resource(InteractableObjectID.Fruit, 1, 2, food, 15, 5),
                Resource(InteractableObjectID.Water, 1, 1, new[] { ResourceTags.Food }),
                Resource(InteractableObjectID.CottonSails, 0, 50, items, assignments: new[] { ItemAssignmentID.Riggers }),
                Resource(InteractableObjectID.GameDecorationFlag0, 0, 0, items, assignments: new[] { ItemAssignmentID.Decoration }),
                Resource(InteractableObjectID.GameStatItemStorage0, 0, 0, items, assignments: new[] { ItemAssignmentID.Halt }),
                Resource(InteractableObjectID.GameStatItemCannon0, 0, 0, items, assignments: new[] { ItemAssignmentID.Cannons }),
            });
        }

        // A sub-task: where it is done, how long the action lasts, whether the sailor plays an action clip there and
        // whether the sailor looks for the object himself.
        private readonly struct SubTaskSpec
        {
            public readonly SubTaskID ID;
            public readonly InteractableObjectID Where;
            public readonly float Duration;
            public readonly bool Action, Search;

            public SubTaskSpec(SubTaskID id, InteractableObjectID where, float duration, bool action, bool search)
            {
                ID = id; Where = where; Duration = duration; Action = action; Search = search;
            }
        }

        /// <summary>
        /// The defaults mean no place, zero duration, no action clip and no search, which is the
        /// form the bare TakePosition steps use.
        /// </summary>
        private static SubTaskSpec Sub(SubTaskID id, InteractableObjectID where = InteractableObjectID.None, float duration = 0f,
            bool action = false, bool search = false) => new SubTaskSpec(id, where, duration, action, search);

        // One task: its sub-tasks in order, each depending on the one before (as TaskParams.AddTask sets them).
        private TaskParams Task(TaskID id, TaskType type, string name, params SubTaskSpec[] subTasks)
        {
            var task = new TaskParams().Set("_taskNameTech", id.ToString()).Set("_taskName", name).Set("_taskDescription", name)
                .Set("_taskIconSprite", Build.BlankSprite(id.ToString())).Set("_taskType", type).Set("_taskID", id);
            foreach (SubTaskSpec sub in subTasks)
            {
                // AddTask makes and returns the next sub-task in order. Its ID goes through
                // SetSubTaskID, while the remaining fields go through Set.
                SubTaskParams added = task.AddTask();
                added.SetSubTaskID(sub.ID);
                // Every action sub-task gets the one shared WorkClip. If ShipAssets.WorkClip were
                // not set yet, the array would hold null.
                added.Set("_whereDoTask", sub.Where).Set("_duration", sub.Duration).Set("_searchObject", sub.Search)
                    .Set("_sailorActionAnimations", sub.Action ? new[] { ShipAssets.WorkClip } : new AnimationClip[0]);
            }
            return task;
        }

        /// <summary>
        /// Returns the same task with its craft flag and product set, so it can wrap a Task call
        /// inline.
        /// </summary>
        private static TaskParams Craft(TaskParams task, InteractableObjectID product) =>
            task.Set("_craft", true).Set("_resourceCraftID", product);

        private TasksCollection CreateTasks()
        {
            // The clip is made here, before any Task call below reads it: one looping clip, 2
            // seconds long.
            ShipAssets.WorkClip = new AnimationClip { name = "Work", isLooping = true, length = 2f };
            const InteractableObjectID none = InteractableObjectID.None;
            // Bare TakePosition steps get no clip and no duration. Search is set only for
            // IdleStand and SleepHammockBottom, and KillYourself takes place at the sailor
            // himself.
            var tasks = new List<TaskParams>
            {
                Task(TaskID.WorkplaceStandBy, TaskType.Work, "Standing by", Sub(SubTaskID.WorkplaceStandBy, none, 10f, true)),
                Task(TaskID.SteerWheel, TaskType.Work, "Steering", Sub(SubTaskID.TakePosition), Sub(SubTaskID.SteerWheel, none, 60f, true)),
                Task(TaskID.Paddle_Main_LowerSail, TaskType.Work, "Working the main sail", Sub(SubTaskID.TakePosition), Sub(SubTaskID.PaddleWork, none, 8f, true)),
                Task(TaskID.Paddle_Fore_LowerSail, TaskType.Work, "Working the fore sail", Sub(SubTaskID.TakePosition), Sub(SubTaskID.PaddleWork, none, 8f, true)),
                Task(TaskID.CannonReady, TaskType.Work, "Ready at the gun", Sub(SubTaskID.CannonReady, none, 10f, true)),
                Task(TaskID.CannonReloading, TaskType.Work, "Reloading", Sub(SubTaskID.TakePosition), Sub(SubTaskID.CannonReloading, none, 6f, true)),
                Task(TaskID.CannonShoot, TaskType.Work, "Firing", Sub(SubTaskID.TakePosition), Sub(SubTaskID.CannonShoot, none, 1f, true)),
                Craft(Task(TaskID.CookFishSoup, TaskType.Work, "Cook fish soup", Sub(SubTaskID.Take, InteractableObjectID.Fish, 1f, true), Sub(SubTaskID.Craft, none, 8f, true)), InteractableObjectID.FishSoup),
                Craft(Task(TaskID.CookMeatSoup, TaskType.Work, "Cook meat soup", Sub(SubTaskID.Take, InteractableObjectID.Meat, 1f, true), Sub(SubTaskID.Craft, none, 8f, true)), InteractableObjectID.MeatSoup),
                Craft(Task(TaskID.CraftCannonball, TaskType.Work, "Cast cannonballs", Sub(SubTaskID.Take, InteractableObjectID.IronIngot, 1f, true), Sub(SubTaskID.Craft, none, 10f, true)), InteractableObjectID.RoundShot),
                Task(TaskID.RepairHull, TaskType.Work, "Repair the hull", Sub(SubTaskID.Take, InteractableObjectID.Plank, 1f, true), Sub(SubTaskID.RepairHull, none, 10f, true)),
                Task(TaskID.Singing, TaskType.Work, "Sing a shanty", Sub(SubTaskID.TakePosition), Sub(SubTaskID.Singing, none, 10f, true)),
                Task(TaskID.IdleStand, TaskType.Idle, "Idle", Sub(SubTaskID.IdleStand, none, 4f, true, true)),
                Task(TaskID.Eat, TaskType.Eat, "Eat", Sub(SubTaskID.TakePlate, InteractableObjectID.TakeFoodPoint, 1f, true),
                    Sub(SubTaskID.TakeTablePosition, none, 1f, true), Sub(SubTaskID.Eat, none, 5f, true), Sub(SubTaskID.LeaveTablePosition, none, 1f, true)),
                Task(TaskID.SleepHammockBottom, TaskType.Sleep, "Sleep", Sub(SubTaskID.SleepHammockBottom, none, 60f, true, true)),
                Task(TaskID.KillYourself, TaskType.KillingSelf, "Dying", Sub(SubTaskID.KillYourself, InteractableObjectID.SailorAsInteractable, 1f)),
            };
            return Build.Asset<TasksCollection>("TasksCollection").Set("_tasks", tasks);
        }

        private static ShipTargetsInfo CreateShipTargets()
        {
            ShipTargetsGroup Group(ShipTargetTagsID tag, params InteractableObjectID[] from) =>
                new ShipTargetsGroup().Set("_tag", tag).Set("_targetableFrom", from);

            // The armory box takes 10 damage from a round shot, 4 from chain shot and 2 from grape
            // shot. Round shot that hits it does medium hull damage, and the other shots do low.
            // Its related stat is ShipGuns.
            var armory = new ShipTargetInfo(ShipTargetID.Armory)
                .Set("_relatedStatsType", new[] { StatID.ShipGuns })
                .Set("_damageFromRoundshot", 10f).Set("_damageFromGrapeshot", 2f).Set("_damageFromChainshot", 4f)
                .Set("_damageFromRoundshotToHull", HullDamage.Medium).Set("_damageFromGrapeshotToHull", HullDamage.Low)
                .Set("_damageFromChainshotToHull", HullDamage.Low);
            // Every shot that hits takes its damage off the hull; a box's related stats take it too.
            var hull = new ShipTargetInfo(ShipTargetIDOf(ShipTargetTagsID.Hull)).Set("_relatedStatsType", new StatID[0]);
            // Sails relate to the Sailing stat. Like the hull box, they set no damage values, so
            // they keep the defaults of ShipTargetInfo.
            var sails = new ShipTargetInfo(ShipTargetIDOf(ShipTargetTagsID.Sails)).Set("_relatedStatsType", new[] { StatID.Sailing });
            // The groups pair each tag with the shots in its _targetableFrom list. Round shot
            // reaches the hull and guns, grape shot only the guns, and chain shot only the sails.
            return Build.Asset<ShipTargetsInfo>("ShipTargetsInfo")
                .Set("_shipTargetsParams", new List<ShipTargetInfo> { armory, hull, sails })
                .Set("_shipTargetsGroups", new List<ShipTargetsGroup>
                {
                    Group(ShipTargetTagsID.Hull, InteractableObjectID.RoundShot),
                    Group(ShipTargetTagsID.Guns, InteractableObjectID.GrapeShot, InteractableObjectID.RoundShot),
                    Group(ShipTargetTagsID.Sails, InteractableObjectID.ChainShot),
                })
                .Set("_hullDamageSO", Build.Asset<HullDamageSO>("HullDamage"));
        }

        private static RationModesData CreateRations()
        {
            RationModeParams Mode(RationModeID id, float health, float delta, string description) =>
                new RationModeParams(id).Set("_sailorHealthPerDay", health).Set("_affectOnRationDelta", delta)
                    .Set("_sprite", Build.BlankSprite(id.ToString())).Set("_description", description);

            var data = Build.Asset<RationModesData>("RationModes").Set("_rationModes", new List<RationModeParams>
            {
                Mode(RationModeID.Hunger, -10f, 1f, "No food is given out."),
                Mode(RationModeID.Half, -2f, 2f, "One portion for two mouths."),
                Mode(RationModeID.Standard, 0f, 1f, "A portion for every sailor."),
                Mode(RationModeID.Double, 5f, 0.5f, "Two portions for every sailor."),
            });
            // Recalc runs only once every field is written, because Set writes fields directly and
            // triggers nothing itself.
            data.RationModes.ForEach(r => r.Recalc());
            return data;
        }

        private static WorkingModesData CreateWorkingModes()
        {
            // The arguments run as health, morale and experience per day, then ship speed, turn
            // speed, cannon damage and accuracy. Hard costs 5 health and 10 morale a day for 6
            // experience, and gives the highest speed, turn, damage and accuracy.
            WorkingModeParams Mode(WorkingModeID id, float health, float morale, float exp, float speed, float turn, float damage, float accuracy) =>
                new WorkingModeParams(id).Set("_sprite", Build.BlankSprite(id.ToString())).Set("_description", $"{id} work on deck.")
                    .Set("_sailorHealthPerDay", health).Set("_sailorMoralePerDay", morale).Set("_sailorExpPerDay", exp)
                    .Set("_shipSpeed", speed).Set("_turnSpeed", turn).Set("_cannonsDamage", damage).Set("_cannonsAccuracy", accuracy);

            var data = Build.Asset<WorkingModesData>("WorkingModes").Set("_workingModes", new List<WorkingModeParams>
            {
                Mode(WorkingModeID.Low, 5f, 5f, 1f, 10f, 5f, 0f, 0f),
                Mode(WorkingModeID.Medium, 0f, 0f, 3f, 20f, 10f, 1f, 1f),
                Mode(WorkingModeID.Hard, -5f, -10f, 6f, 30f, 15f, 2f, 2f),
            });
            data.WorkingModes.ForEach(m => m.Recalc());
            return data;
        }

        private SailorsBackgroundsData CreateBackgrounds()
        {
            // Every background shares the SailorsNames list, a hiring fee of 20 and a start
            // loyalty of 15. The MinMax vectors give a range for each attribute: for example,
            // Artisan fitness runs from 2 to 4. The trait tables pair a count with a chance: 0
            // with 0.6 and 1 with 1 for positive traits.
            SailorBackgroundParams Background(SailorBackgroundID id, SailorTypeID type, float health, Vector2 fitness, Vector2 perception,
                Vector2 combat, Vector2 marksmanship, string body) =>
                new SailorBackgroundParams(id).Set("_sailorTypeID", type).Set("_icon", Build.BlankSprite(id.ToString()))
                    .Set("_namesList", SailorsNames).Set("_hiringFee", 20).Set("_startLoyalty", 15f).Set("_bonusHealth", health)
                    .Set("_baseFitnessMinMax", fitness).Set("_basePerceptionMinMax", perception)
                    .Set("_baseCombatMinMax", combat).Set("_baseMarksmanshipMinMax", marksmanship)
                    .Set("_positiveTraitsCountChance", new[] { new Vector2(0, 0.6f), new Vector2(1, 1f) })
                    .Set("_negativeTraitsCountChance", new[] { new Vector2(0, 0.7f), new Vector2(1, 1f) })
                    .Set("_tooltipHeader", id.ToString()).Set("_tooltipBody", body).Set("_tooltipLyrical", body);

            // The random pool names both backgrounds. None appears in neither the backgrounds nor
            // the pool.
            return Build.Asset<SailorsBackgroundsData>("SailorsBackgrounds")
                .Set("_backgrounds", new List<SailorBackgroundParams>
                {
                    Background(SailorBackgroundID.Artisan, SailorTypeID.Able, 10f, new Vector2(2, 4), new Vector2(2, 4), new Vector2(1, 3), new Vector2(1, 3), "A handy sailor who knows his trade."),
                    Background(SailorBackgroundID.Beggar, SailorTypeID.Seaman, 0f, new Vector2(1, 3), new Vector2(1, 3), new Vector2(1, 3), new Vector2(1, 2), "Signed on for a bowl of soup."),
                })
                .Set("_randomBackgrounds", new List<SailorBackgroundID> { SailorBackgroundID.Artisan, SailorBackgroundID.Beggar });
        }

        private void CreateShipAssets()
        {
            ShipPrefabAssets a = ShipAssets;
            // A sail's power by the angle between the wind (where it blows) and the heading, in hundreds of degrees:
            // full with the wind astern, less abeam, backwards into the wind. The lower sails give half the speed of all six.
            AnimationCurve sailCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.9f, 0.8f), new Keyframe(1.8f, -0.5f));
            // All six sails share this one curve instance, so a change to it changes every sail.
            T Sail<T>(string name, float power) where T : SailParams_Base =>
                Build.Asset<T>(name).Set("_curve", sailCurve).Set("_maxForwardSpeedFactorOnDeployed", power);
            // The six speed factors add up to 1: 0.1 + 0.2 + 0.15 + 0.2 + 0.2 + 0.15.
            a.Sails = new SailParams_Base[]
            {
                Sail<SailParams_Bowsprit>("Sail_Bowsprit", 0.1f),
                Sail<SailParams_ForeLow>("Sail_ForeLow", 0.2f),
                Sail<SailParams_ForeTop>("Sail_ForeTop", 0.15f),
                Sail<SailParams_MainLow>("Sail_MainLow", 0.2f),
                Sail<SailParams_MainTop>("Sail_MainTop", 0.2f),
                Sail<SailParams_Mizzen>("Sail_Mizzen", 0.15f),
            };

            // A state covers a range (from, to) of the stat's normalized value. For every stat
            // below, the ranges join end to end from 0 to 1 with no gap.
            StatState State(string name, float from, float to, params StateEffect[] effects) =>
                new StatState().Set("Name", name).Set("_valueNormalized", new Vector2(from, to)).Set("_stateEffects", effects);
            // The asset name and the stat name both come from the type name, with its prefix cut
            // off: StatParams_ShipHull gives the stat name ShipHull.
            T Stat<T>(float max, float start, float critical, float warning, params StatState[] states) where T : StatParams =>
                Build.Asset<T>(typeof(T).Name).Set("_statName", typeof(T).Name.Replace("StatParams_", "")).Set("_maxValue", max)
                    .Set("_startValue", start).Set("_criticalValue", critical).Set("_warningValue", warning).Set("_states", states)
                    .Set("_affectOnStatsWhenCriticalPerMinute", new AffectOnStatsContainer[0]);

            // This order fixes the indices: ShipPreset reads StatsParams[0], [1] and [2] as hull,
            // guns and sailing, so the order must not change.
            StatParams[] shipStats =
            {
                Stat<StatParams_ShipHull>(100f, 100f, 25f, 50f, State("Wrecked", 0f, 0.3f), State("Damaged", 0.3f, 0.7f), State("Sound", 0.7f, 1f)),
                Stat<StatParams_ShipGuns>(100f, 100f, 25f, 50f, State("Broken", 0f, 0.3f), State("Worn", 0.3f, 0.7f), State("Ready", 0.7f, 1f)),
                Stat<StatParams_Sailing>(100f, 100f, 25f, 50f, State("Torn", 0f, 0.3f), State("Patched", 0.3f, 0.7f), State("Whole", 0.7f, 1f)),
            };
            a.ShipStats = Build.Asset<PlayerShipStatsParams>("PlayerShipStats").Set("_statsParams", (StatParams_Base[])shipStats);
            // Loyalty starts at 15 out of 20, which is 0.75 normalized and inside Loyal (0.5 to
            // 1). Morale below 40 of 100 falls in Low, which carries the per-day loyalty loss.
            a.SailorStats = Build.Asset<SailorStatsParams>("SailorStats").Set("_statsParams", new StatParams[]
            {
                Stat<StatParams_Health>(100f, 100f, 25f, 50f, State("Wounded", 0f, 0.5f), State("Healthy", 0.5f, 1f)),
                // Low morale costs loyalty every day; a mutinous sailor (loyalty at its critical value) counts towards a mutiny.
                Stat<StatParams_Morale>(100f, 100f, 20f, 40f,
                    State("Low", 0f, 0.4f, new StateEffect().Set("_effectID", StateEffectID.LoyaltyChangePerDay).Set("_value", -2f)), State("Good", 0.4f, 1f)),
                Stat<StatParams_Loyalty>(20f, 15f, 10f, 10f, State("Mutinous", 0f, 0.3f), State("Disloyal", 0.3f, 0.5f), State("Loyal", 0.5f, 1f)),
            });

            // Riggers, helm and galley are paired with 1 and the six guns and the marines with 2.
            // Workplaces not listed get no entry.
            a.WorkplacesExp = Build.Asset<WorkplacesExpData>("WorkplacesExp").Set("_workplacesExp", new List<WorkplaceExp>
            {
                new WorkplaceExp(WorkplaceID.Riggers, 1), new WorkplaceExp(WorkplaceID.SteeringWheelControlling, 1),
                new WorkplaceExp(WorkplaceID.CannonLeft1, 2), new WorkplaceExp(WorkplaceID.CannonLeft2, 2), new WorkplaceExp(WorkplaceID.CannonLeft3, 2),
                new WorkplaceExp(WorkplaceID.CannonRight1, 2), new WorkplaceExp(WorkplaceID.CannonRight2, 2), new WorkplaceExp(WorkplaceID.CannonRight3, 2),
                new WorkplaceExp(WorkplaceID.Kitchen, 1), new WorkplaceExp(WorkplaceID.Marines, 2),
            });

            CombatOrderParams Order(CombatOrderID id, string header, string body) =>
                Build.Asset<CombatOrderParams>(id.ToString()).Set("_orderID", id).Set("_costToActivate", 1)
                    .Set("_activateOrderButtonSprite", Build.BlankSprite(id.ToString())).Set("_tooltipHeader", header).Set("_tooltipBody", body);
            a.CombatOrders = Build.Asset<CombatOrdersHolder>("CombatOrders").Set("_combatAbilityParams", new List<CombatOrderParams>
            {
                Order(CombatOrderID.Maneuver, "Maneuver", "Faster turns and sails."),
                Order(CombatOrderID.ShootaBoyz, "Shoot, boys!", "Faster reloading, worse aim."),
                Order(CombatOrderID.MakeEveryShotCount, "Make every shot count", "Slower reloading, better aim and crits."),
            });

            a.CannonAmmo = Build.Asset<CannonAmmoSO>("CannonAmmo").Set("_cannonAmmo", new[]
            {
                Ammo(InteractableObjectID.RoundShot), Ammo(InteractableObjectID.ChainShot), Ammo(InteractableObjectID.GrapeShot),
            });
            // The accuracy modifier drops with range: 100 at 150, 60 at 300 and 20 at 450.
            a.CannonsParams = Build.Asset<ShipCannonsParams>("PlayerCannons").Set("_distanceParams", new[]
            {
                new DistanceParams().Set("_distance", 150f).Set("_accuracyModifier", 100),
                new DistanceParams().Set("_distance", 300f).Set("_accuracyModifier", 60),
                new DistanceParams().Set("_distance", 450f).Set("_accuracyModifier", 20),
            });

            a.DeckMovement = Build.Asset<EldaTro.MovementTypeSO>("DeckWalk")
                .Set("_movementClip", new AnimationClip { name = "Walk", isLooping = true })
                .Set("_idleClip", new AnimationClip { name = "Stand", isLooping = true });
            a.SailorAnimations = Build.Asset<SailorAnimationsHolderSO>("SailorAnimations");
            // Every public field of the type gets its own looping clip named after the field.
            // SetValue throws on any public field that cannot hold an AnimationClip.
            foreach (var field in typeof(SailorAnimationsHolderSO).GetFields())
                field.SetValue(a.SailorAnimations, new AnimationClip { name = field.Name, isLooping = true });
            a.SailorAnimator = new RuntimeAnimatorController { name = "Sailor" }
                .Set("m_Clips", new[] { new AnimationClip { name = "Default", isLooping = true }, new AnimationClip { name = "FullBody" } });

            // Both camera points share this one limits asset: zoom from 8 to 60, X rotation from 5
            // to 70, and Y rotation a full turn each way.
            var cameraLimits = Build.Asset<CameraControl.CameraLimitsSettings>("ShipCameraLimits")
                .Set("_zoomLimit", new Vector2(8f, 60f)).Set("_rotationLimit_X", new Vector2(5f, 70f)).Set("_rotationLimit_Y", new Vector2(-360f, 360f));
            CameraControl.CameraPointSettings CameraPoint(CameraControl.CameraPointID id, KeyCode hotkey) =>
                Build.Asset<CameraControl.CameraPointSettings>(id.ToString()).Set("_id", id)
                    .Set("_parentingMode", CameraControl.CameraParentingMode.Ship).Set("_defaultVisibility", CameraControl.DefaultVisibilityMode.Visible)
                    .Set("Limits", cameraLimits).Set("_jibEnabled", true).Set("_hotkeyToSwitch", hotkey).Set("_useRails", true);
            // The number keys 1 and 2 switch to the maneuver point and the free-look point.
            a.CameraManeuver = CameraPoint(CameraControl.CameraPointID.Maneuver, KeyCode.Alpha1);
            a.CameraFreeLook = CameraPoint(CameraControl.CameraPointID.FreeLook, KeyCode.Alpha2);

            // The part is a prefab, so it stays out of the scene, and gravity is off on its
            // Rigidbody. The preset also keeps direct references to the three components on that
            // same object.
            GameObject ragdollPart = Build.Prefab("RagdollPart", typeof(Rigidbody), typeof(CapsuleCollider), typeof(CharacterJoint));
            ragdollPart.GetComponent<Rigidbody>().useGravity = false;
            a.RagdollPart = Build.Asset<RagdollBodyPartPresetSO>("RagdollPart").Set("RagdollBodyPart", ragdollPart);
            a.RagdollPart.Rigidbody = ragdollPart.GetComponent<Rigidbody>();
            a.RagdollPart.Collider = ragdollPart.GetComponent<CapsuleCollider>();
            a.RagdollPart.CharacterJoint = ragdollPart.GetComponent<CharacterJoint>();

            // Stores the asset in Interactables under its name and returns it. For example, Cannon
            // lists four sub-tasks, from TakePosition through CannonRepair.
            InteractableObjectData Data(string name, InteractableObjectID type, params SubTaskID[] subTasks) =>
                a.Interactables[name] = Build.Asset<InteractableObjectData>(name).Set("_interactableObjectType", type).Set("_subTasks", subTasks);
            Data("StandBy", InteractableObjectID.None, SubTaskID.WorkplaceStandBy);
            Data("CannonStandBy", InteractableObjectID.None, SubTaskID.CannonReady);
            Data("Cannon", InteractableObjectID.None, SubTaskID.TakePosition, SubTaskID.CannonReloading, SubTaskID.CannonShoot, SubTaskID.CannonRepair);
            Data("SteeringWheel", InteractableObjectID.None, SubTaskID.TakePosition, SubTaskID.SteerWheel);
            Data("Paddle", InteractableObjectID.None, SubTaskID.TakePosition, SubTaskID.PaddleWork);
            Data("IdlePoint", InteractableObjectID.None, SubTaskID.IdleStand);
            Data("Stove", InteractableObjectID.None, SubTaskID.Craft);
            Data("FishBarrel", InteractableObjectID.Fish, SubTaskID.Take);
            Data("MeatBarrel", InteractableObjectID.Meat, SubTaskID.Take);
            Data("Anvil", InteractableObjectID.None, SubTaskID.Craft);
            Data("IronCrate", InteractableObjectID.IronIngot, SubTaskID.Take);
            Data("HullPatch", InteractableObjectID.None, SubTaskID.RepairHull);
            Data("PlankStack", InteractableObjectID.Plank, SubTaskID.Take);
            Data("ShantyPlace", InteractableObjectID.None, SubTaskID.TakePosition, SubTaskID.Singing);
            Data("FoodShelf", InteractableObjectID.TakeFoodPoint, SubTaskID.TakePlate);
            Data("MessTable", InteractableObjectID.None, SubTaskID.TakeTablePosition, SubTaskID.IdleSitTable, SubTaskID.LeaveTablePosition);
            Data("Sailor", InteractableObjectID.SailorAsInteractable, SubTaskID.KillYourself);

            // Stores the workplace in Workplaces by ID. Every workplace uses the stand-by task and
            // allows a queue. The description is built from the name and place count: Riggers
            // gives "Riggers: 2 place(s)."
            WorkplaceParams Workplace(WorkplaceID id, string name, string single, int workers, bool standBy, SailorAttributeID attribute,
                SailorSpecializationID specialization, params TaskID[] tasks) =>
                a.Workplaces[id] = Build.Asset<WorkplaceParams>(id.ToString()).Set("_name", name).Set("_nameForSingleSailor", single)
                    .Set("_icon", Build.BlankSprite(id.ToString())).Set("_useStandByTask", standBy).Set("_queueIsPossible", true)
                    .Set("_tasksCollection", tasks).Set("_maxWorkersCount", workers).Set("workplaceID", id)
                    .Set("_sailorSkillID", attribute).Set("_sailorSpecializationID", specialization)
                    .Set("Description", $"{name}: {workers} place(s).");
            Workplace(WorkplaceID.SteeringWheelControlling, "Helm", "Helmsman", 1, true, SailorAttributeID.Perception, SailorSpecializationID.Helmsman, TaskID.SteerWheel);
            Workplace(WorkplaceID.Riggers, "Riggers", "Rigger", 2, true, SailorAttributeID.Deckhand, SailorSpecializationID.Rigger, TaskID.Paddle_Main_LowerSail, TaskID.Paddle_Fore_LowerSail);
            // This makes six gun workplaces, three on each side, each with one gunner who reloads
            // and fires.
            foreach ((WorkplaceID gun, string name) in new[] { (WorkplaceID.CannonLeft1, "Port gun 1"), (WorkplaceID.CannonLeft2, "Port gun 2"),
                         (WorkplaceID.CannonLeft3, "Port gun 3"), (WorkplaceID.CannonRight1, "Starboard gun 1"), (WorkplaceID.CannonRight2, "Starboard gun 2"),
                         (WorkplaceID.CannonRight3, "Starboard gun 3") })
                Workplace(gun, name, "Gunner", 1, true, SailorAttributeID.Marksmanship, SailorSpecializationID.Gunner, TaskID.CannonReloading, TaskID.CannonShoot);
            Workplace(WorkplaceID.Kitchen, "Galley", "Cook", 1, true, SailorAttributeID.Perception, SailorSpecializationID.Cook, TaskID.CookFishSoup, TaskID.CookMeatSoup);
            Workplace(WorkplaceID.BlacksmithStation, "Blacksmith", "Blacksmith", 1, true, SailorAttributeID.Fighter, SailorSpecializationID.Artisan, TaskID.CraftCannonball);
            Workplace(WorkplaceID.Carpentry, "Carpentry", "Carpenter", 1, true, SailorAttributeID.Deckhand, SailorSpecializationID.Artisan, TaskID.RepairHull);
            Workplace(WorkplaceID.ShipMaintenance, "Deck crew", "Deckhand", 1, true, SailorAttributeID.Deckhand, SailorSpecializationID.None, TaskID.Singing);
            // The infirmary and the landing party list no tasks. The infirmary has six places and
            // no attribute.
            Workplace(WorkplaceID.Infirmary, "Infirmary", "Patient", 6, true, SailorAttributeID.None, SailorSpecializationID.None);
            Workplace(WorkplaceID.Marines, "Landing party", "Forager", 5, true, SailorAttributeID.Fighter, SailorSpecializationID.Soldier);
        }

        // The layer of the boxes that shots hit (ShipTarget).
        public const int ShipTargetLayer = 9;

        // The game's ShipTargetID names only the armory, the guns' box; the hull's and the sails' boxes take their tags' numbers.
        public static ShipTargetID ShipTargetIDOf(ShipTargetTagsID tag) => tag == ShipTargetTagsID.Guns ? ShipTargetID.Armory : (ShipTargetID)tag;

        /// <summary>
        /// The prefab name joins the ID and "Shot", so RoundShot gives RoundShotShot. The trigger
        /// collider's target mask holds only layer 9, which is 1 &lt;&lt; 9 = 512.
        /// </summary>
        private static CannonAmmo Ammo(InteractableObjectID type)
        {
            GameObject shot = Build.Prefab(type + "Shot", typeof(ShotShipAmmo));
            shot.AddComponent<SphereCollider>().isTrigger = true;
            shot.GetComponent<ShotShipAmmo>().Set("_shipTargetLayers", (LayerMask)(1 << ShipTargetLayer));
            return new CannonAmmo().Set("_type", type).Set("_prefab", shot).Set("_ammoSprite", Build.BlankSprite(type.ToString()));
        }

        /// <summary>
        /// The player's ship starts with a whole hull (1) and thirteen cargo entries.
        /// </summary>
        private EntityPreset CreatePlayerShipPreset() =>
            ShipPreset("PlayerShipPreset", 1f,
                Cargo(InteractableObjectID.Biscuit, 20), Cargo(InteractableObjectID.Fish, 15), Cargo(InteractableObjectID.Meat, 10),
                Cargo(InteractableObjectID.Water, 20), Cargo(InteractableObjectID.Plank, 20), Cargo(InteractableObjectID.Sailcloth, 10),
                Cargo(InteractableObjectID.IronIngot, 10), Cargo(InteractableObjectID.RoundShot, 20), Cargo(InteractableObjectID.ChainShot, 10),
                Cargo(InteractableObjectID.Gold, 100), Cargo(InteractableObjectID.Medicine, 5), Cargo(InteractableObjectID.Rum, 5), Cargo(InteractableObjectID.Axe, 2));

        // A ship of six guns and six sails: its hull on start (a share of the most), the other stats whole, and its cargo.
        private EntityPreset ShipPreset(string name, float hullOnStart, params ResourceInSet[] cargo)
        {
            // Looks up a stat in ShipAssets.ShipStats by index and sets its save key and starting
            // share. Hull is index 0, so a hullOnStart of 0.2 starts the hull at 20 of its 100.
            StartShipStat Start(int index, SaveSystem.SaveVarKey key, float normalized) =>
                new StartShipStat().Set("_stat", (StatParams)ShipAssets.ShipStats.StatsParams[index]).Set("_key", key).Set("_valueOnStartNormalized", normalized);

            // Every preset's sails asset points at the same ShipAssets.Sails array of six sail
            // assets.
            var sails = Build.Asset<ShipSailsData>(name + "Sails").Set("_sailsData", ShipAssets.Sails);
            // Each preset gets a new stats asset, but it holds the same stat params array as the
            // player's ship stats.
            var npcStats = Build.Asset<EnemyShipStatsParams>(name + "Stats").Set("_statsParams", ShipAssets.ShipStats.StatsParams);
            return Build.Asset<EntityPreset>(name)
                .Set("_cannonsCount", 6)
                .Set("_shipStats", new[]
                {
                    Start(0, SaveSystem.SaveVarKey.ShipStatHull, hullOnStart), Start(1, SaveSystem.SaveVarKey.ShipStatGuns, 1f),
                    Start(2, SaveSystem.SaveVarKey.ShipStatSailing, 1f),
                })
                .Set("_baseCapacity", 400)
                .Set("_resourcesOnStart", new List<ResourceInSet>(cargo))
                .Set("_shipSailsData", sails)
                .Set("_statsParams", npcStats)
                .Set("_captainXPGainOnKill", 10f)
                .Set("_sailorXPGainOnKill", 5f);
        }

        private static ResourceInSet Cargo(InteractableObjectID id, int amount) => new ResourceInSet().Set("_resourceID", id).Set("_amount", amount);

        /// <summary>
        /// Seven sailors. The first, the captain, and the last have no workplace. The two riggers
        /// fill both of the Riggers' places.
        /// </summary>
        private static CrewPreset CreateCrewPreset() =>
            Crew("SmallCrew", "A small crew",
                Sailor(SailorTypeID.Able, WorkplaceID.None, SailorBackgroundID.Artisan),
                Sailor(SailorTypeID.Able, WorkplaceID.SteeringWheelControlling, SailorBackgroundID.Artisan),
                Sailor(SailorTypeID.Seaman, WorkplaceID.Riggers, SailorBackgroundID.Beggar),
                Sailor(SailorTypeID.Seaman, WorkplaceID.Riggers, SailorBackgroundID.None),
                Sailor(SailorTypeID.Able, WorkplaceID.CannonLeft1, SailorBackgroundID.Artisan),
                Sailor(SailorTypeID.Seaman, WorkplaceID.Marines, SailorBackgroundID.None),
                Sailor(SailorTypeID.Able, WorkplaceID.None, SailorBackgroundID.Artisan));

        // A crew on the main deck; the first sailor is the captain.
        private static CrewPreset Crew(string asset, string name, params SailorPresetWrap[] sailors) =>
            Build.Asset<CrewPreset>(asset)
                .Set("_name", name)
                .Set("_spawnGridID", EldaTro.GridID.MainDeck)
                .Set("_sailors", new List<SailorPresetWrap>(sailors));

        private static SailorPresetWrap Sailor(SailorTypeID type, WorkplaceID workplace, SailorBackgroundID background) =>
            new SailorPresetWrap(type, workplace, background);
    }
}
