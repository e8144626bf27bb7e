/*
 * Serializable holder for one inspector-set integer, the experience gain it exposes read-only.
 */
using Interactables;
using UnityEngine;

namespace MiniIslandQuests
{
    [System.Serializable]
    public class EffectsOnExpeditionEnd
    {
        [SerializeField]
        private int _experienceGain;

        public int ExperienceGain => _experienceGain;
    }
}
