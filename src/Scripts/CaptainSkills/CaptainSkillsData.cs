/*
 * An asset that stores the list of captain skill parameters and the connections between skills.
 * Runtime code reads it through the CaptainSkills and Connections lists and lookup by ID. The
 * private helpers maintain the lists: one fills in missing entries from the enum, others sort, and
 * one reports duplicate connections by logging errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CaptainSkills
{
    [CreateAssetMenu(menuName = "SO/Captain skills data")]
    public class CaptainSkillsData : ScriptableObject
    {
        #region Publics
        public List<CaptainSkillParams> CaptainSkills => _captainSkills;

        /// <summary>
        /// Returns the first entry with that ID, or null when none matches.
        /// </summary>
        public CaptainSkillParams GetCaptainSkill(CaptainSkillID skillID)
        {
            return this.CaptainSkills.FirstOrDefault(t => t.CaptainSkillID == skillID);
        }

        public List<CaptainSkillConnection> Connections => _connections;
        #endregion

        #region Privates
        [SerializeField]
        private List<CaptainSkillParams> _captainSkills = new List<CaptainSkillParams>();
        [SerializeField]
        private List<CaptainSkillConnection> _connections = new List<CaptainSkillConnection>();

        /// <summary>
        /// Walks enum values from Expedition_Bargain_Bonus up to, but not including, COUNT.
        /// Undefined numeric gaps are skipped. Names made only of upper-case letters are also
        /// skipped, but a name containing an underscore or digit fails that test and is kept.
        /// Existing entries are never replaced or removed, only missing IDs are appended.
        /// </summary>
        private void Actualize()
        {
            for (CaptainSkillID i = CaptainSkillID.Expedition_Bargain_Bonus; i < CaptainSkillID.COUNT; i++)
            {
                if (Enum.IsDefined(typeof(CaptainSkillID), i))
                {
                    if (i.ToString().All(char.IsUpper))
                    {
                        continue;
                    }

                    if (_captainSkills.FirstOrDefault(t => t.CaptainSkillID == i) == null)
                    {
                        _captainSkills.Add(new CaptainSkillParams(i));
                    }
                }
            }
        }

        /// <summary>
        /// The ordinal comparison uses character codes, so an upper-case letter sorts before any
        /// lower-case one, for example "Zeal" before "anchor".
        /// </summary>
        private void SortByName() =>
            _captainSkills.Sort((source, other) =>
            ReferenceEquals(this, other) ? 0 :
            other is null ? 1 : string.Compare(source.Name, other.Name, StringComparison.Ordinal));

        private void SortByEnum() =>
            _captainSkills.Sort((source, other) =>
            ReferenceEquals(this, other) ? 0 :
            other is null ? 1 : source.CaptainSkillID.CompareTo(other.CaptainSkillID));

        /// <summary>
        /// Each new connection gets the duplicate check as its change callback.
        /// </summary>
        private void AddConnection()
        {
            _connections.Add(new CaptainSkillConnection(CheckConnectionsDuplicates));
        }

        /// <summary>
        /// Compares every pair once (j starts at i + 1) and treats links as undirected: A to B and
        /// B to A count as the same. For [A to B, C to D, B to A], only pair 0 and 2 logs.
        /// Duplicates are only reported, and the list is left as it is.
        /// </summary>
        private void CheckConnectionsDuplicates()
        {
            for (int i = 0; i < _connections.Count; i++)
            {
                CaptainSkillConnection connectionLeft = _connections[i];

                for (int j = i + 1; j < _connections.Count; j++)
                {
                    CaptainSkillConnection connectionRight = _connections[j];

                    if ((connectionLeft.Source == connectionRight.Source && connectionLeft.Target == connectionRight.Target)
                        || (connectionLeft.Source == connectionRight.Target && connectionLeft.Target == connectionRight.Source))
                    {
                        Debug.LogError($"Duplicated entry {connectionLeft.Source} -> {connectionRight.Source} | {connectionLeft.Target} -> {connectionRight.Target}");
                    }
                }
            }
        }

        /// <summary>
        /// Orders connections by the string form of their source ID, ordinally.
        /// </summary>
        private void SortLeftConnectionsByName() =>
            _connections.Sort((source, other) =>
            ReferenceEquals(this, other) ? 0 :
            other is null ? 1 : string.Compare(
                source.Source.ConvertToString(true),
                other.Source.ConvertToString(true),
                StringComparison.Ordinal));

        /// <summary>
        /// Same as the source sort but keyed on the target ID.
        /// </summary>
        private void SortRightConnectionsByName() =>
            _connections.Sort((source, other) =>
            ReferenceEquals(this, other) ? 0 :
            other is null ? 1 : string.Compare(
                source.Target.ConvertToString(true),
                other.Target.ConvertToString(true),
                StringComparison.Ordinal));
        #endregion
    }
}
