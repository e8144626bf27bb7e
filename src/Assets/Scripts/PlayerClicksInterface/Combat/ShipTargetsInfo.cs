/*
 * ScriptableObject holding hit-zone damage settings, target groups and hull damage amounts. Static
 * and instance helpers translate between stats, group tags and ammo types. A stat maps to a tag,
 * the tag maps to the first group carrying it, and that group's ammo list tells whether an ammo
 * type can damage the stat. Actualize fills in and sorts the zone entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interactables;
using JetBrains.Annotations;
using UnityEngine;

namespace Combat.Naval
{
    [CreateAssetMenu(menuName = "SO/Ship targets damage info")]
    public class ShipTargetsInfo : ScriptableObject
    {
        #region Fields

        [SerializeField] private List<ShipTargetInfo> _shipTargetsParams = new List<ShipTargetInfo>();

        [SerializeField] private List<ShipTargetsGroup> _shipTargetsGroups;
        [SerializeField] private HullDamageSO _hullDamageSO;

        #endregion

        #region Properties

        public List<ShipTargetInfo> ShipTargetsParams => _shipTargetsParams;
        public List<ShipTargetsGroup> ShipTargetsGroups => _shipTargetsGroups;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new list of the groups whose TargetableFrom contains the ammo type, in their
        /// original order, or an empty list if none match.
        /// </summary>
        public static List<ShipTargetsGroup> GetTargetGroupsToWhichCanDealDamage(InteractableObjectID ammoType,
            List<ShipTargetsGroup> targetsGroups)
        {
            var list = new List<ShipTargetsGroup>();

            foreach (var targetsGroup in targetsGroups)
            {
                if (targetsGroup.TargetableFrom.Contains(ammoType))
                    list.Add(targetsGroup);
            }

            return list;
        }

        /// <summary>
        /// Maps a damage level to the matching amount from the HullDamageSO; None and unknown
        /// levels give 0.
        /// </summary>
        public int GetDamageToHull(HullDamage hullDamage)
        {
            switch (hullDamage)
            {
                case HullDamage.None:
                    return 0;
                case HullDamage.Low:
                    return _hullDamageSO.Low;
                case HullDamage.Medium:
                    return _hullDamageSO.Medium;
                case HullDamage.High:
                    return _hullDamageSO.High;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Stats other than hull, guns and sailing fall back to the hull tag.
        /// </summary>
        public static ShipTargetTagsID GetTargetTagByStatType(Stats.StatID statID)
        {
            var shipTargetTagsID = ShipTargetTagsID.Hull;
            switch (statID)
            {
                case Stats.StatID.ShipHull:
                    shipTargetTagsID = ShipTargetTagsID.Hull;
                    break;
                case Stats.StatID.ShipGuns:
                    shipTargetTagsID = ShipTargetTagsID.Guns;
                    break;
                case Stats.StatID.Sailing:
                    shipTargetTagsID = ShipTargetTagsID.Sails;
                    break;
            }

            return shipTargetTagsID;
        }

        public ShipTargetsGroup GetTargetGroupByStatType(Stats.StatID statID)
        {
            var targetTag = GetTargetTagByStatType(statID);
            // First throws if no group carries the tag, so each tag that GetTargetTagByStatType
            // can return needs a group in the asset.
            return ShipTargetsGroups.First(t => t.Tag == targetTag);
        }

        /// <summary>
        /// Inverse of GetTargetTagByStatType; tags without a stat log an error and return None.
        /// </summary>
        public Stats.StatID GetStatTypeFromTargetGroup(ShipTargetsGroup targetsGroup)
        {
            switch (targetsGroup.Tag)
            {
                case ShipTargetTagsID.Hull:
                    return Stats.StatID.ShipHull;
                case ShipTargetTagsID.Guns:
                    return Stats.StatID.ShipGuns;
                case ShipTargetTagsID.Sails:
                    return Stats.StatID.Sailing;
                default:
                    Debug.LogError($"No stat found for {targetsGroup}");
                    return Stats.StatID.None;
            }
        }

        /// <summary>
        /// Example: Sailing maps to the Sails tag, and the result is whether that group's
        /// TargetableFrom includes the ammo type.
        /// </summary>
        public bool IsStatTargetableFromAmmo(Stats.StatID statID, InteractableObjectID cannonAmmoType)
        {
            return GetTargetGroupByStatType(statID).TargetableFrom.Contains(cannonAmmoType);
        }

        private void Actualize()
        {
            // Tries every numeric value from Armory's up to 199. It adds an entry only for values
            // defined in the enum and not yet present, so repeated runs add no duplicates. Enum
            // values below Armory's, or at 200 and above, are not covered.
            ShipTargetID shipTargetId = ShipTargetID.Armory;
            while ((int) shipTargetId < 200)
            {
                if (Enum.IsDefined(typeof(ShipTargetID), shipTargetId))
                {
                    if (ShipTargetsParams.FirstOrDefault(t => t.ID == shipTargetId) == null)
                        ShipTargetsParams.Add(new ShipTargetInfo(shipTargetId));
                }

                shipTargetId++;
            }

            // Orders entries by ordinal comparison of their IDs' string forms from
            // ConvertToString.
            ShipTargetsParams.Sort((info1, info2) => info2 == null
                ? 1
                : string.Compare(info1.ID.ConvertToString(true), info2.ID.ConvertToString(true),
                    StringComparison.Ordinal));
        }

        #endregion
    }
}
