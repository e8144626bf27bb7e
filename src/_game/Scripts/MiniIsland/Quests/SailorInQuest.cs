/*
 * Wraps one sailor's quest parameters and marks that sailor poisoned or injured. The flags are set
 * on the parameters object itself, so every holder of that object sees the change.
 */
using System;

namespace MiniIslandQuests
{
    [Serializable]
    public class SailorInQuest
    {
        private SailorInQuestParameters _parameters;

        public SailorInQuestParameters Parameters => _parameters;

        public SailorInQuest(SailorInQuestParameters parameters)
        {
            _parameters = parameters;
        }

        public void Poison()
        {
            _parameters.Poisoned = true;
        }
        
        public void Injure()
        {
            _parameters.Injured = true;
        }
    }
}
