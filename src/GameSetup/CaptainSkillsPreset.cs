/*
 * Asset, created from the SO menu, that holds a serialized list of captain skill IDs exposed
 * through ReceivedSkillsOnStart.
 */
using CaptainSkills;
using System.Collections.Generic;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Captain skills preset")]
    public class CaptainSkillsPreset : ScriptableObject
    {
        [SerializeField] private List<CaptainSkillID> _receivedSkillsOnStart = null;
        public List<CaptainSkillID> ReceivedSkillsOnStart => _receivedSkillsOnStart;
    }
}
