/*
 * Keeps a sailor's four attributes (Fitness, Combat, Marksmanship, Perception) as reactive values.
 * Each value is a permanent base plus trait, captain, equipment and skill contributions, clamped
 * to 0..10. Init stores the base values and dependencies, then hooks recalculation to trait-bonus
 * events, captain bonus changes and changes in the number of achieved skills. Within this class
 * Recalculate is the only writer of the reactive values, and it reads the equipment totals that
 * OnEquipmentUpdate refills. Perception is resolved first and Fitness second, because several
 * bonuses to later attributes depend on their final values.
 */
using System;
using System.Linq;
using ShipResources;
using Stats;
using Traits;
using UniRx;
using UnityEngine;
using CaptainSkills;
using Interactables;

namespace Skills
{
    public class SailorAttributes : MonoBehaviour
    {
        /// <summary>
        /// Base values before any modifier, assigned only in Init.
        /// </summary>
        public byte Fitness_Permanent { get; private set; }
        public byte Combat_Permanent { get; private set; }
        public byte Marksmanship_Permanent { get; private set; }
        public byte Perception_Permanent { get; private set; }

        /// <summary>
        /// Final clamped attribute values (0..10), rewritten by every Recalculate; observers are
        /// notified when a value changes.
        /// </summary>
        public ReactiveProperty<byte> Fitness { get; private set; } = new ReactiveProperty<byte>();
        public ReactiveProperty<byte> Combat { get; private set; } = new ReactiveProperty<byte>();
        public ReactiveProperty<byte> Marksmanship { get; private set; } = new ReactiveProperty<byte>();
        public ReactiveProperty<byte> Perception { get; private set; } = new ReactiveProperty<byte>();

        /// <summary>
        /// Trait contributions copied from the traits component on each trait-bonus update; they
        /// stay 0 until the first update arrives.
        /// </summary>
        public sbyte FitnessTraits { get; private set; }
        public sbyte CombatTraits { get; private set; }
        public sbyte MarksmanshipTraits { get; private set; }
        public sbyte PerceptionTraits { get; private set; }

        /// <summary>
        /// Captain contributions, refreshed from the captain's bonus skills whenever they emit.
        /// </summary>
        public sbyte FitnessCaptainBonus { get; private set; }
        public sbyte CombatCaptainBonus { get; private set; }
        /// <summary>
        /// Get-only and never assigned, so the marksmanship captain contribution is always 0.
        /// </summary>
        public sbyte MarksmanshipCaptainBonus { get; }
        public sbyte PerceptionCaptainBonus { get; private set; }

        /// <summary>
        /// Sums of equipment effects from the two items passed to OnEquipmentUpdate; reset to 0 at
        /// the start of each call.
        /// </summary>
        public sbyte FitnessEquipment { get; private set; } = 0;
        public sbyte CombatEquipment { get; private set; } = 0;
        public sbyte MarksmanshipEquipment { get; private set; } = 0;
        public sbyte PerceptionEquipment { get; private set; } = 0;

        /// <summary>
        /// Skill contributions, rebuilt from zero on every Recalculate, so removing a skill also
        /// removes its effect.
        /// </summary>
        public sbyte FitnessSkillsBonuses { get; private set; }
        public sbyte PerceptionSkillsBonuses { get; private set; }
        public sbyte CombatSkillBonuses { get; private set; }
        public sbyte MarksmanshipSkillBonuses { get; private set; }

        /// <summary>
        /// Either 1 or 2; set to 2 by the Soldier specialization once its Fitness or Perception
        /// threshold is met.
        /// </summary>
        public sbyte CombatSpecMultiplier { get; private set; } = 1;
        public sbyte MarksmanshipSpecMultiplier { get; private set; } = 1;
        
        private SailorTraits _sailorTraits; 
        private SailorStats _sailorStats;
        private ResourcesCollectionSO _resourcesCollection;
        

       /// <summary>
       /// Must run before anything calls Recalculate, which dereferences _sailorStats. sailorTraits
       /// must be non-null because its event is subscribed directly.
       /// </summary>
       public void Init(byte basefitness, byte basePerception, byte baseCombat, byte baseMarksmanship, SailorTraits sailorTraits, SailorStats sailorStats, CaptainSkillsHolder captainSkillsHolder, 
            ResourcesCollectionSO resourcesCollection)
        {
            _resourcesCollection = resourcesCollection;
            Fitness_Permanent = basefitness;
            Perception_Permanent = basePerception;
            Combat_Permanent = baseCombat;
            Marksmanship_Permanent = baseMarksmanship;
            _sailorTraits = sailorTraits;
            _sailorStats = sailorStats;
            _sailorTraits.OnTraitBonusesUpdate += OnTraitsBonusesUpdate;
            AssignCaptainSkill(captainSkillsHolder);
            // Computes initial values at once instead of waiting for the first event.
            Recalculate();
            // Recalculates whenever skills are added to or removed from SkillsAchieved; AddTo ties
            // the subscription to this component's lifetime.
            sailorStats.SkillsAchieved.ObserveCountChanged().Subscribe(x => { Recalculate();}).AddTo(this);
        }
        
        public void AssignCaptainSkill(CaptainSkillsHolder captainSkillsHolder)
        {
            // Unity's bool check on the holder: with no holder, nothing is subscribed and the
            // captain bonuses stay 0.
            if (captainSkillsHolder)
            {
                var combatBonus = captainSkillsHolder.CaptainSkills.Find(t => t is Crew_Combat_Bonus) as Crew_Combat_Bonus;
                combatBonus.ReceivedState.Subscribe(x =>
                {
                    CombatCaptainBonus = combatBonus.Bonus;
                }).AddTo(this);
                
                var fitnessBonus = captainSkillsHolder.CaptainSkills.Find(t => t is Crew_Fitness_Bonus)  as Crew_Fitness_Bonus;
                fitnessBonus.ReceivedState.Subscribe(x =>
                {
                    FitnessCaptainBonus = fitnessBonus.Bonus;
                }).AddTo(this);

                var perceptionBonus = captainSkillsHolder.CaptainSkills.Find(t => t is Crew_Perception_Bonus) as Crew_Perception_Bonus;
                perceptionBonus.ReceivedState.Subscribe(x =>
                {
                    PerceptionCaptainBonus = perceptionBonus.Bonus;
                }).AddTo(this);
                
                // Registered after the three bonus-storing subscriptions. If observers are
                // notified in subscription order, the stored bonus is updated before Recalculate
                // reads it.
                combatBonus.ReceivedState.Subscribe(x =>
                {
                    Recalculate();
                }).AddTo(this);
                
                fitnessBonus.ReceivedState.Subscribe(x =>
                {
                    Recalculate();
                }).AddTo(this);
                
                perceptionBonus.ReceivedState.Subscribe(x =>
                {
                    Recalculate();
                }).AddTo(this);
            }
        }
        
        private void OnDisable()
        {   
            // Unity's bool check skips unsubscribing when Init never ran or the traits component
            // is gone.
            if(_sailorTraits)
                _sailorTraits.OnTraitBonusesUpdate -= OnTraitsBonusesUpdate;
        }
        
        /// <summary>
        /// Returns the current clamped value for one attribute. None returns the sum of all four,
        /// which is at most 40 while each value stays in Recalculate's 0..10 range. Any other ID
        /// returns 0.
        /// </summary>
        public byte GetAtrribute(SailorAttributeID attributeID) 
        {
            switch (attributeID)
            {
                // Deckhand maps to Fitness and Fighter maps to Combat.
                case SailorAttributeID.None:
                    return (byte) (Fitness.Value + Combat.Value + Marksmanship.Value + Perception.Value);
                case SailorAttributeID.Deckhand:
                    return Fitness.Value;
                case SailorAttributeID.Fighter:
                    return Combat.Value;
                case SailorAttributeID.Marksmanship:
                    return Marksmanship.Value;
                case SailorAttributeID.Perception:
                    return Perception.Value;            
            }

            return 0;
        }
        
        /// <summary>
        /// Display name for an attribute ID; None and unlisted IDs give string.Empty.
        /// </summary>
        public static string GetName(SailorAttributeID attributeID) 
        {
            switch (attributeID)
            {
                case SailorAttributeID.Deckhand:
                    return "Fitness";
                case SailorAttributeID.Fighter:
                    return "Combat";
                case SailorAttributeID.Marksmanship:
                    return "Marksmanship";
                case SailorAttributeID.Perception:
                    return "Perception";            
            }
            
            return string.Empty;
        }
        
        /// <summary>
        /// Copies the four trait bonuses by effect ID, then recalculates so the attribute values
        /// reflect them.
        /// </summary>
        private void OnTraitsBonusesUpdate()
        {
            FitnessTraits = _sailorTraits.TraitsBonuses[TraitEffectID.Deckhand];
            CombatTraits = _sailorTraits.TraitsBonuses[TraitEffectID.Fighter];
            MarksmanshipTraits = _sailorTraits.TraitsBonuses[TraitEffectID.Marksmanship];
            PerceptionTraits = _sailorTraits.TraitsBonuses[TraitEffectID.Perception];
            
            Recalculate();
        }
        
        /// <summary>
        /// Rebuilds the equipment totals from scratch for the two held items. Recalculate reads the
        /// new totals the next time it runs.
        /// </summary>
        public void OnEquipmentUpdate(InteractableObjectID firstItem, InteractableObjectID secondItem)
        {
            FitnessEquipment = 0;
            CombatEquipment = 0;
            MarksmanshipEquipment = 0;
            PerceptionEquipment = 0;

            InteractableObjectID[] itemTypes = {firstItem, secondItem};

            foreach (var itemID in itemTypes)
            {
                // Empty slots contribute nothing.
                if(itemID == InteractableObjectID.None)
                    continue;
            
                var resourceType = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == itemID);
                // A held item with no matching resource entry is logged and skipped, leaving its
                // slot's contribution at 0.
                if (resourceType == null)
                {
                    Debug.LogError($"No resource {itemID} in collection");
                    continue;
                }
                // Walks every item assignment of the resource and every effect inside it, adding
                // each matching bonus. Passing the same item twice counts its effects twice; for
                // example, two items each giving FitnessBonus 1 make FitnessEquipment 2.
                for (int j = 0; j < resourceType.ResourceOptions.ItemAssignments.Length; j++)
                {
                    ItemAssignmentWrapper outfitResource = resourceType.ResourceOptions.ItemAssignments[j];
                    for (var q = 0; q < outfitResource.EquipmentEffects.Length; q++)
                    {
                        if (outfitResource.EquipmentEffects[q].EquipmentEffectID ==
                            Ship.EquipmentEffectID.FitnessBonus)
                        {
                            FitnessEquipment += (sbyte)outfitResource.EquipmentEffects[q].EffectValue;
                        }
                        
                        if (outfitResource.EquipmentEffects[q].EquipmentEffectID ==
                            Ship.EquipmentEffectID.PerceptionBonus)
                        {
                            PerceptionEquipment += (sbyte)outfitResource.EquipmentEffects[q].EffectValue;
                        }
                        
                        if (outfitResource.EquipmentEffects[q].EquipmentEffectID ==
                            Ship.EquipmentEffectID.CombatBonus)
                        {
                            CombatEquipment += (sbyte)outfitResource.EquipmentEffects[q].EffectValue;
                        }

                        if (outfitResource.EquipmentEffects[q].EquipmentEffectID ==
                            Ship.EquipmentEffectID.MarksmanshipBonus)
                        {
                            MarksmanshipEquipment += (sbyte)outfitResource.EquipmentEffects[q].EffectValue;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Order matters here. Perception is computed first because the Kenny skills and Pathfinder
        /// check read it. Fitness comes next because the Soldier combat multiplier reads it. Combat
        /// and Marksmanship come last, after their multipliers are fixed.
        /// </summary>
        public void Recalculate()
        {
            FitnessSkillsBonuses = 0;
            PerceptionSkillsBonuses = 0;
            CombatSkillBonuses = 0;
            MarksmanshipSkillBonuses = 0;
            
            CombatSpecMultiplier = 1;
            MarksmanshipSpecMultiplier = 1;

            // Skill effects stack. For example, Sharpshooters plus Scouts give Perception +4,
            // Marksmanship +2, Fitness -2 and Combat -1.
            if (_sailorStats.SkillsAchieved.Contains(SkillID.Sharpshooters))
            {
                MarksmanshipSkillBonuses += 2;
                PerceptionSkillsBonuses += 1;
                FitnessSkillsBonuses -= 1;
            }

            if (_sailorStats.SkillsAchieved.Contains(SkillID.Scouts))
            {
                PerceptionSkillsBonuses += 3;
                FitnessSkillsBonuses -= 1;
                CombatSkillBonuses -= 1;
            }

            if (_sailorStats.SkillsAchieved.Contains(SkillID.DeadeyeKay))
            {
                FitnessSkillsBonuses += 2;
                PerceptionSkillsBonuses -= 1;
            }

            if (_sailorStats.SkillsAchieved.Contains(SkillID.Medics))
            {
                FitnessSkillsBonuses += 1;
            }

            // The int sum is narrowed to sbyte, then clamped to 0..10. For example, base 5 +
            // traits 1 + equipment 2 + Scouts 3 = 11 gives 10, and a total of -1 gives 0.
            sbyte perceptionRaw = (sbyte)(Perception_Permanent + PerceptionTraits + PerceptionCaptainBonus + PerceptionEquipment + PerceptionSkillsBonuses);
            var perceptionClamped = Mathf.Clamp(perceptionRaw, 0, 10);
            Perception.Value = (byte)perceptionClamped;

            // Both Kenny skills reward a clamped Perception of 0 or 1, so they only apply to
            // low-Perception sailors.
            if (Perception.Value <= 1 && _sailorStats.SkillsAchieved.Contains(SkillID.TotFightersKenny))
            {
                CombatSkillBonuses += 3;
            }
            
            if (Perception.Value <= 1 && _sailorStats.SkillsAchieved.Contains(SkillID.ReflexesKenny))
            {
                FitnessSkillsBonuses += 3;
            }

            // Null check guards sailors with no specialization set. Pathfinder needs the final
            // Perception of at least 3.
            if (Perception.Value >= 3 && _sailorStats.SailorSpecializationParams.Value != null &&
                _sailorStats.SailorSpecializationParams.Value.SpecializationID == SailorSpecializationID.Pathfinder)
            {
                FitnessSkillsBonuses += 2;
            }

            sbyte fitnessRaw = (sbyte)(Fitness_Permanent + FitnessTraits + FitnessCaptainBonus + FitnessEquipment + FitnessSkillsBonuses);
            var fitnessClamped = Mathf.Clamp(fitnessRaw, 0, 10);
            Fitness.Value = (byte)fitnessClamped;

            // A Soldier with Fitness of at least 4 doubles the whole combat sum. For example, a
            // sum of 6 becomes 12 and is clamped to 10.
            if (Fitness.Value >= 4 && _sailorStats.SailorSpecializationParams.Value != null &&
                _sailorStats.SailorSpecializationParams.Value.SpecializationID == SailorSpecializationID.Soldier)
            {
                CombatSpecMultiplier = 2;
            }
            
            if (Perception.Value >= 4 && _sailorStats.SailorSpecializationParams.Value != null &&
                _sailorStats.SailorSpecializationParams.Value.SpecializationID == SailorSpecializationID.Soldier)
            {
                MarksmanshipSpecMultiplier = 2;
            }
            
            // The multiplier applies to the full sum, negative parts included, before clamping.
            sbyte combatRaw = (sbyte)(CombatSpecMultiplier * (Combat_Permanent + CombatTraits + CombatCaptainBonus + CombatEquipment + CombatSkillBonuses));
            var combatClamped = Mathf.Clamp(combatRaw, 0, 10);
            Combat.Value = (byte)combatClamped;

            sbyte marksmanshipRaw = (sbyte)(MarksmanshipSpecMultiplier * (Marksmanship_Permanent + MarksmanshipTraits + MarksmanshipCaptainBonus + MarksmanshipEquipment + MarksmanshipSkillBonuses));
            var marksmanshipClamped = Mathf.Clamp(marksmanshipRaw, 0, 10);
            Marksmanship.Value = (byte)marksmanshipClamped;
        }
    }
}
