/*
 * Editor asset for one selectable captain story: story and captain names, a portrait and
 * description for display, the starting ship preset, the captain skills granted at start, an intro
 * encounter and the intro slides. GameSetupData cycles through an array of these and reads
 * CaptainName and CaptainSkillsPreset.ReceivedSkillsOnStart when it builds new player data.
 */
namespace Scenario
{
    using CaptainSkills;
    using Encounters;
    using GameSetup;
    using UnityEngine;

    [CreateAssetMenu(menuName = "SO/CaptainStory")]
    public class CaptainStorySO : ScriptableObject
    {
        [SerializeField]
        private string _storyName;
        [SerializeField]
        private string _captainName;
        [SerializeField]
        private Sprite _portrait;
        [TextArea(5, 20)]
        [SerializeField]
        private string _storyDescription;
        [SerializeField]
        private EntityPreset _shipPreset;
        [SerializeField]
        private CaptainSkillsPreset _captainSkillsPreset;
        [SerializeField]
        private WorldObjectEncountersData _introEncounterData;
        /// <summary>
        /// Slides in play order; IntroPlayer skips any slide whose text list is empty.
        /// </summary>
        [SerializeField]
        Slide[] _introSlides;

        public string StoryName => _storyName;
        public string CaptainName => _captainName;
        public Sprite Portrait => _portrait;
        public string StoryDescription => _storyDescription;
        public EntityPreset ShipPreset => _shipPreset;
        public CaptainSkillsPreset CaptainSkillsPreset => _captainSkillsPreset;
        public WorldObjectEncountersData IntroEncounterData => _introEncounterData;
        public Slide[] IntroSlides => _introSlides;
    }
}
