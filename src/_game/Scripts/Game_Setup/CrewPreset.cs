/*
 * Builds a SailorsData save record for a crew. For each sailor entry it picks a background (the
 * preset one, or a random one of the sailor's type), then uses Randomizer to roll level, name,
 * base attributes and traits into the per-sailor arrays at that sailor's index. Unique IDs come
 * from the static NextUniqueID counter, which is shared by all presets and advanced once per
 * generated sailor. Background, name and trait tables are read from a Resourcer found in the
 * scene, so one must be loaded before either GetSailorsData overload is called.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using AlvaNex;
using SaveSystem;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Crew preset")]
    public class CrewPreset : ScriptableObject
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private EldaTro.GridID _spawnGridID;
        [SerializeField]
        private List<SailorPresetWrap> _sailors;
        
        /// <summary>
        /// Shared across every CrewPreset and every call: each generated sailor takes the current
        /// value and then increments it, so callers set it before generation to keep IDs distinct
        /// across crews. As a ushort it wraps to 0 after 65535.
        /// </summary>
        public static ushort NextUniqueID { get; set; }
        public string Name => _name;
        public List<SailorPresetWrap> Sailors => _sailors;

        public SailorsData GetSailorsData()
        {
            return GetSailorsData(_sailors);
        }

        /// <summary>
        /// The sailors list may differ from the serialized one, and output arrays are indexed by
        /// position in that list; countDefaults is not read.
        /// </summary>
        public SailorsData GetSailorsData(List<SailorPresetWrap> sailors, int countDefaults = 0)
        {
            var sailorsData = new SailorsData();

            var resourcer = Object.FindObjectOfType<Resourcer>();
            
            sailorsData.Init(sailors.Count, _spawnGridID);
            sailorsData.SailorsBackgroundID.Value = new ushort[sailors.Count];
            sailorsData.HealthsBonus.Value = new float[sailors.Count];
            
            for (var sailorIndex = 0; sailorIndex < sailorsData.Count.Value; sailorIndex++)
            {
                sailorsData.SailorsUniqueIDs.Value[sailorIndex] = NextUniqueID;
                NextUniqueID++;
                sailorsData.SailorsAliveStates.Value[sailorIndex] = SaveSystemHelpers.BoolID.True;

                SailorBackgroundParams backgroundParams;

                // With no background on the entry, a background whose sailor type matches the
                // entry's type is picked at random; an empty match only logs an error before the
                // indexing below.
                if (sailors[sailorIndex].SailorBackgroundID == SailorBackgroundID.None) // No background set
                {
                    var filteredBackgrounds = resourcer.SailorsBackgroundsData.Backgrounds.Where(t => t.SailorTypeID == sailors[sailorIndex].SailorTypeID).ToArray();
                    if (filteredBackgrounds == null || filteredBackgrounds.Length == 0)
                    {
                        Debug.LogError($"No fit backgrounds for type {sailors[sailorIndex].SailorTypeID}");
                    }
                    backgroundParams = filteredBackgrounds[Randomizer.GetRandom(0, filteredBackgrounds.Length)]; // No background - default random
                }
                else
                {
                    backgroundParams = resourcer.SailorsBackgroundsData.Backgrounds.Find(t => t.SailorBackgroundID == sailors[sailorIndex].SailorBackgroundID); // Predefined background
                    // An unknown predefined ID logs an error and falls back to the Beggar
                    // background.
                    if (backgroundParams == null)
                    {
                        Debug.LogError($"Background {sailors[sailorIndex].SailorBackgroundID} not found");
                        backgroundParams = resourcer.SailorsBackgroundsData.Backgrounds.Find(t => t.SailorBackgroundID == SailorBackgroundID.Beggar);
                    }
                }

                // Level range depends on the chosen background's sailor type, not the entry's; any
                // other type stays at level 0. The same value later becomes the starting skill
                // points.
                var level = 0;
                if (backgroundParams.SailorTypeID == SailorTypeID.Seaman)
                    level = Randomizer.GetRandom(0, 3);
                if (backgroundParams.SailorTypeID == SailorTypeID.Loot)
                    level = Randomizer.GetRandom(1, 3);
                if (backgroundParams.SailorTypeID == SailorTypeID.Able)
                    level = Randomizer.GetRandom(1, 4);
                if (backgroundParams.SailorTypeID == SailorTypeID.Event)
                    level = Randomizer.GetRandom(0, 2);
                
                ushort firstNameID = backgroundParams.FirstNameID;
                ushort lastNameID = backgroundParams.LastNameID;
                // The name comes from the background's fixed first and last name pair, unless the
                // background has its own names list, which replaces it with a random unique name.
                var fullNameID = resourcer.SailorsNames.GetFullNameIndexByIDS(firstNameID, lastNameID);
                if (backgroundParams.NamesList != null)
                    fullNameID = backgroundParams.NamesList.GetRandomUniqueNameID();
                sailorsData.NameID.Value[sailorIndex] = fullNameID; 

                sailorsData.LocalPositionsX.Value[sailorIndex] = 0f;
                sailorsData.LocalPositionsY.Value[sailorIndex] = 0f;
                sailorsData.LocalPositionsZ.Value[sailorIndex] = 0f;
                
                // Health starts at 100 plus the background bonus, e.g. BonusHealth 20 gives 120,
                // and the bonus is also stored on its own.
                sailorsData.Healths.Value[sailorIndex] = 100f + backgroundParams.BonusHealth;
                sailorsData.HealthsBonus.Value[sailorIndex] = backgroundParams.BonusHealth;
                sailorsData.Morales.Value[sailorIndex] = 100;
                sailorsData.Loyalties.Value[sailorIndex] = backgroundParams.StartLoyalty;
                
                // Each base attribute is rolled between the background's min (x) and max (y) and
                // cast to a byte.
                sailorsData.SailorsBaseFitness.Value[sailorIndex] = (byte)Randomizer.GetRandom(backgroundParams.BaseFitnessMinMax.x, backgroundParams.BaseFitnessMinMax.y);
                sailorsData.SailorsBasePerception.Value[sailorIndex] = (byte)Randomizer.GetRandom(backgroundParams.BasePerceptionMinMax.x, backgroundParams.BasePerceptionMinMax.y);
                sailorsData.SailorsBaseCombat.Value[sailorIndex] = (byte)Randomizer.GetRandom(backgroundParams.BaseCombatMinMax.x, backgroundParams.BaseCombatMinMax.y);
                sailorsData.SailorsBaseMarksmanship.Value[sailorIndex] = (byte)Randomizer.GetRandom(backgroundParams.BaseMarksmanshipMinMax.x, backgroundParams.BaseMarksmanshipMinMax.y);
                sailorsData.SailorsBackgroundID.Value[sailorIndex] = (ushort)backgroundParams.SailorBackgroundID;
                
                sailorsData.Traits.Value[sailorIndex] = new List<byte>();
                var traitsCount = 0;
                
                // The chance table is scanned in order and the first entry whose y exceeds the
                // roll p gives the count in x: entries (0,0.5), (1,0.9), (2,1) with p = 0.7 give
                // one trait. A null table or no match leaves the count at 0.
                if (backgroundParams.PositiveTraitsCountChance != null)
                {
                    var p = Randomizer.GetRandom(0f, 1f);
                    foreach (var v in backgroundParams.PositiveTraitsCountChance)
                    {
                        if (p < v.y)
                        {
                            traitsCount = (int)v.x;
                            break;
                        }
                    }
                }
                
                var positiveTraits = resourcer.Traits.GetRandomTraits(traitsCount, true);
                for (var i = 0; i < positiveTraits.Count; i++)
                {
                    sailorsData.Traits.Value[sailorIndex].Add((byte)positiveTraits[i]);
                }
                
                var negativeTraitsCount = 0;
                if (backgroundParams.NegativeTraitsCountChance != null)
                {
                    var p = Randomizer.GetRandom(0f, 1f);
                    foreach (var v in backgroundParams.NegativeTraitsCountChance)
                    {
                        if (p < v.y)
                        {
                            negativeTraitsCount = (int)v.x;
                            break;
                        }
                    }
                }
                // Negative traits are drawn after the positive ones, with the positive list passed
                // in, and appended after them in the same trait list.
                var negativeTraits = resourcer.Traits.GetRandomTraits(negativeTraitsCount, false, positiveTraits);
                for (var i = 0; i < negativeTraits.Count; i++)
                {
                    sailorsData.Traits.Value[sailorIndex].Add((byte)negativeTraits[i]);
                }

                // Extra work
                sailorsData.GridsID.Value[sailorIndex] = (ushort)_spawnGridID;
                // Every sailor is placed on the preset's spawn grid and assigned to the workplace
                // shift from its own entry.
                sailorsData.WorkplacesID.Value[sailorIndex] = (ushort)sailors[sailorIndex].AssignedOnWorkplaceWorkShift;
                
                // Skill points equal the rolled level, so a level-2 sailor starts with 2 points.
                sailorsData.SailorsLevels.Value[sailorIndex] = (ushort)level;
                sailorsData.SailorsSkillPoints.Value[sailorIndex] = (ushort)level;
                
                sailorsData.Specializations.Value[sailorIndex] = 0;
            }

            return sailorsData;
        }
    }
}
