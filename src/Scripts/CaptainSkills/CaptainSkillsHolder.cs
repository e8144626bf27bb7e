/*
 * A component that builds one runtime skill object per entry in the skills data. It restores
 * received states from saved player data and spends skill points when the player takes a skill.
 * Receiving a skill, whether bought or loaded, makes every skill linked to it by a connection
 * available. Init must run before TryToReceiveSkill, because that method uses the experience
 * object and resources set in Init.
 */
using System.Collections.Generic;
using CaptainExp;
using Data;
using Quests;
using SaveSystem;
using UnityEngine;

namespace CaptainSkills
{
    public class CaptainSkillsHolder : MonoBehaviour
    {
        #region Publics
        public List<CaptainSkill> CaptainSkills { get; private set; } = new List<CaptainSkill>();

        public CaptainExp.CaptainExp CaptainExp => _captainExp;

        /// <summary>
        /// Skills are all created first and their states loaded afterwards. Loading receives a
        /// skill, which looks up linked skills in CaptainSkills, and each newly added skill is
        /// reset to unavailable. If loading ran inside the first loop, linked skills could be
        /// missing from the list or later reset back to unavailable.
        /// </summary>
        public void Init(CommonPlayerData commonPlayerData, CaptainExp.CaptainExp captainExp, Resourcer resourcer)
        {
            _commonPlayerData = commonPlayerData;
            _captainExp = captainExp;
            _resourcer = resourcer;

            for (int i = 0; i < resourcer.CaptainSkillsData.CaptainSkills.Count; i++)
            {
                TryAddCaptainSkill(resourcer.CaptainSkillsData.CaptainSkills[i].CaptainSkillID);
            }

            for (int i = 0; i < _skillsToLoadState.Count; i++)
            {
                LoadSkillState(_skillsToLoadState[i]);
            }

            // The pending list is emptied after use, so its entries are processed only once.
            _skillsToLoadState.Clear();
        }

        public void TryToReceiveSkill(CaptainSkill skill)
        {
            // Rejects skills already taken, not yet available, or too expensive. The zero check
            // also blocks a zero-cost skill when no points remain. With cost 2: 1 point is
            // rejected, while 3 points leaves 1.
            if (skill.ReceivedState.Value || !skill.AvailableState.Value || _captainExp.SkillPointsAvailable.Value == 0 || _captainExp.SkillPointsAvailable.Value < skill.CaptainSkillParams.Cost)
            {
                return;
            }

            _captainExp.SkillPointsAvailable.Value -= skill.CaptainSkillParams.Cost;
            ReceiveSkill(skill);

            // The flag passed on says whether any points are left; in the example above 1 point
            // remains, so it is true.
            _captainExp.OnSkillPointsChanged?.Invoke(_captainExp.SkillPointsAvailable.Value > 0);

            // The tutorial step is advanced on each purchase until the call returns true; after
            // that it is no longer called.
            if (!_questSpendSkillPointCompleted)
            {
                _questSpendSkillPointCompleted = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_SpendSkillPoint);
            }
        }
        #endregion

        #region Privates
        private CommonPlayerData _commonPlayerData;
        private CaptainExp.CaptainExp _captainExp;
        private List<CaptainSkill> _skillsToLoadState = new List<CaptainSkill>();
        private Resourcer _resourcer;
        private bool _questSpendSkillPointCompleted = false;

        /// <summary>
        /// Connections are treated as undirected: the skill may be the source or the target. Each
        /// linked skill must already exist in CaptainSkills, because the result of Find is used
        /// without a null check. This path skips cost and availability checks, which is why loading
        /// uses it directly.
        /// </summary>
        private void ReceiveSkill(CaptainSkill skill)
        {
            skill.Receive();

            foreach (CaptainSkillConnection conn in _resourcer.CaptainSkillsData.Connections)
            {
                CaptainSkillID skillIDToAvailableState = CaptainSkillID.None;

                if (conn.Source == skill.CaptainSkillParams.CaptainSkillID)
                {
                    skillIDToAvailableState = conn.Target;
                }

                if (conn.Target == skill.CaptainSkillParams.CaptainSkillID)
                {
                    skillIDToAvailableState = conn.Source;
                }

                if (skillIDToAvailableState != CaptainSkillID.None)
                {
                    CaptainSkills.Find((CaptainSkill t) => t.CaptainSkillParams.CaptainSkillID == skillIDToAvailableState).SetAvailabilityState(true);
                }
            }
        }

        /// <summary>
        /// Entries without parameters produce no skill and are left out of both lists.
        /// </summary>
        private void TryAddCaptainSkill(CaptainSkillID captainSkillID)
        {
            CaptainSkill captainSkill = AddCaptainSkill(captainSkillID);

            if (captainSkill != null)
            {
                _skillsToLoadState.Add(captainSkill);

                CaptainSkills.Add(captainSkill);

                captainSkill.SetAvailabilityState(false);
            }
        }

        /// <summary>
        /// The saved ID and received-state arrays are parallel and share indexes. Only the first
        /// matching ID counts. A skill missing from the save stays unreceived.
        /// </summary>
        private void LoadSkillState(CaptainSkill skill)
        {
            int index = -1;
            for (int i = 0; i < _commonPlayerData.CaptainSkillIDs.Value.Length; i++)
            {
                if (_commonPlayerData.CaptainSkillIDs.Value[i] == (ushort)skill.CaptainSkillParams.CaptainSkillID)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0 && _commonPlayerData.CaptainSkillsReceivedStates.Value[index].ToBool())
            {
                ReceiveSkill(skill);
            }
        }

        /// <summary>
        /// If the data list holds two entries with the same ID, Init creates two skills, and both
        /// are built from the first matching entry.
        /// </summary>
        private CaptainSkill AddCaptainSkill(CaptainSkillID captainSkillID)
        {
            CaptainSkillParams questParams = _resourcer.CaptainSkillsData.CaptainSkills.Find((CaptainSkillParams t) => t.CaptainSkillID == captainSkillID);

            if (questParams == null)
            {
                Debug.Log($"No captain skill params {captainSkillID} found in collection");
                return null;
            }

            return questParams.CreateSkill();
        }
        #endregion
    }
}
