/*
 * Holds every sailor background definition plus a separate list of IDs eligible for random picks.
 * GetRandom draws one ID from that list and returns its definition. The private helpers add
 * placeholder entries for missing enum values and reorder the list by display name or by enum
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Sailors backgrounds collection")]
    public class SailorsBackgroundsData : ScriptableObject
    {
        [SerializeField]
        private List<SailorBackgroundParams> _backgrounds = new List<SailorBackgroundParams>();
        [SerializeField]
        private List<SailorBackgroundID> _randomBackgrounds = new List<SailorBackgroundID>();

        public List<SailorBackgroundParams> Backgrounds => _backgrounds;
        
        private void Actualize()
        {
            // Adds a placeholder for each defined value from Artisan up to Count that has no entry
            // yet; names made only of uppercase letters are skipped and existing entries stay
            // untouched.
            for (var i = SailorBackgroundID.Artisan; i < SailorBackgroundID.Count; i++)
            {
                if (!Enum.IsDefined(typeof(SailorBackgroundID), i) ||
                    i.ToString().All(char.IsUpper) ||
                    _backgrounds.FirstOrDefault(t => t.SailorBackgroundID == i) != null)
                    continue;
                
                _backgrounds.Add(new SailorBackgroundParams(i));
            }
        }

        private void SortByName()
        {
            _backgrounds.Sort((SailorBackgroundParams p1, SailorBackgroundParams p2) =>
            {
                if (ReferenceEquals(this, p2)) return 0;
                return ReferenceEquals(p2, null) ? 1 : string.Compare(p1.DisplayName, p2.DisplayName, StringComparison.Ordinal);
            });
        }

        private void SortByEnum()
        {
            _backgrounds.Sort((SailorBackgroundParams p1, SailorBackgroundParams p2) =>
            {
                if (ReferenceEquals(this, p2)) return 0;
                return ReferenceEquals(p2, null) ? 1 : p1.SailorBackgroundID.CompareTo(p2.SailorBackgroundID);
            });
        }

        public SailorBackgroundParams GetRandom()
        {
            var randomBackgroundID = _randomBackgrounds[AlvaNex.Randomizer.GetRandom(0, _randomBackgrounds.Count)];

            // Returns null when the drawn ID has no matching entry in _backgrounds.
            return _backgrounds.Find(el => el.SailorBackgroundID == randomBackgroundID);
        }
    }
}
