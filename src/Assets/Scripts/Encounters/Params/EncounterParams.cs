/*
 * Serializable description of one encounter: its ID, quest scenario and knot name, starting
 * feature states, passed and available sprites, and description and tooltip text. Each item is a
 * serialized field with a read-only property over it.
 */
using UnityEngine;

namespace Encounters
{
    [System.Serializable]
    public class EncounterParams
    {
        [SerializeField] private EncounterID                        _encounterID;
                          public EncounterID                        EncounterID => _encounterID;
        [SerializeField] protected Quests.QuestScenarioID   _questScenarioID;
                          public Quests.QuestScenarioID           QuestScenarioID => _questScenarioID;

        [SerializeField]
        protected string                    _name;
        public    string                    Name => _name;



        [SerializeField] private string _questKnotName;
        public    string  QuestKnotName => _questKnotName;



        /// <summary>
        /// The property returns this array itself, so changes made through it alter the stored
        /// presets.
        /// </summary>
        [SerializeField] private int[] _startFeaturesStatePresets_Reversed;
        public    int[]                 StartFeaturesStatePresets => _startFeaturesStatePresets_Reversed;

        public void StartFeaturesStatePresets_DEFAULT()
        {
            // A single entry holding 0.
            _startFeaturesStatePresets_Reversed = new int[1];
        }


        
        [SerializeField] protected Sprite _spritePassed;
        public    Sprite SpritePassed => _spritePassed;
        [SerializeField] protected Sprite _spriteAvailable;
        public    Sprite SpriteAvailable => _spriteAvailable;



        /// <summary>
        /// TextArea lets the inspector box grow from 1 to 6 lines.
        /// </summary>
        [TextArea(1,6)][SerializeField] protected string _description;
        public    string Description => _description;

        [TextArea(3,6)][SerializeField] private string _tooltipHeader;
        public    string TooltipHeader => _tooltipHeader;
        [TextArea(3,6)][SerializeField] private string _tooltipBody;
        public    string TooltipBody => _tooltipBody;



        /// <summary>
        /// Sets the ID, resets the presets to one zero entry, then derives the name from the ID.
        /// </summary>
        public EncounterParams(EncounterID encounterID)
        {
            _encounterID = encounterID;

            StartFeaturesStatePresets_DEFAULT();

            OnIDSetup();
        }
         
        private void OnIDSetup()
        {
            // Name mirrors the ID's ToString text and is set only here, at construction.
            _name = _encounterID.ToString();
        }
    }
}
