/*
 * Draws a line joining two captain-skill entries in the GUI. UpdateLinePositions compares every
 * anchor of the first entry with every anchor of the second, picks the closest pair, and sets the
 * line's two points there in the line's local space. SetLineSpriteToActive swaps the line's sprite
 * between the active and inactive one.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace CaptainSkills
{
    public class GUICaptainSKillConnection : MonoBehaviour
    {
        [SerializeField] private CaptainSkillID[] _captainSkillsID = new CaptainSkillID[2];
        [SerializeField] private GUICaptainSkillEntry[] _skillsEntries = new GUICaptainSkillEntry[2];
        [SerializeField] private UILineRendererMC _line;
        [SerializeField] private Sprite _activeLineSprite;
        [SerializeField] private Sprite _inactiveLineSprite;

        public CaptainSkillID[] CaptainSkillsID => _captainSkillsID;

        public void UpdateLinePositions()
        {
            UILineRendererAnchor[] fromAnchors = _skillsEntries[0].Anchors;
            UILineRendererAnchor[] toAnchors = _skillsEntries[1].Anchors;
            // If either entry has no anchors, the line keeps its old points.
            if (fromAnchors == null || toAnchors == null || fromAnchors.Length == 0 || toAnchors.Length == 0)
            {
                return;
            }

            Vector3 from = fromAnchors[0].transform.position;
            Vector3 to = toAnchors[0].transform.position;
            // All pairs are tried, so 2 and 3 anchors give 6 distances; on a tie, the first pair
            // found stays.
            float shortestDistance = float.MaxValue;
            foreach (UILineRendererAnchor fromAnchor in fromAnchors)
            {
                foreach (UILineRendererAnchor toAnchor in toAnchors)
                {
                    float distance = Vector3.Distance(fromAnchor.transform.position, toAnchor.transform.position);
                    if (distance < shortestDistance)
                    {
                        shortestDistance = distance;
                        from = fromAnchor.transform.position;
                        to = toAnchor.transform.position;
                    }
                }
            }

            Transform lineTransform = _line.transform;
            // Points are converted from world space to the line's local space, and the cast to
            // Vector2 drops z.
            _line.Points = new Vector2[]
            {
                lineTransform.InverseTransformPoint(from),
                lineTransform.InverseTransformPoint(to)
            };
        }

        public void SetLineSpriteToActive(bool active)
        {
            _line.sprite = active ? _activeLineSprite : _inactiveLineSprite;
        }
    }
}
