/*
 * Shows the combat, gathering and inventory bonuses of a group item, with one row for each stat.
 */
using TMPro;
using UnityEngine;

namespace Crew.View
{
    public class GUIGroupItemSelectEntry : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _valueCombatStrength;
        [SerializeField] private TextMeshProUGUI _valueGatheringSpeed;
        [SerializeField] private TextMeshProUGUI _valueInventorySpace;

        public void Init(int combatStrength, int gatheringSpeed, int inventorySpace)
        {
            // Positive values get an explicit plus sign and negative values keep their own minus,
            // so 3 shows "+3" and -2 shows "-2".
            _valueCombatStrength.text = $"{(combatStrength > 0 ? "+" : "")}{combatStrength}";
            _valueGatheringSpeed.text = $"{(gatheringSpeed > 0 ? "+" : "")}{gatheringSpeed}";
            _valueInventorySpace.text = $"{(inventorySpace > 0 ? "+" : "")}{inventorySpace}";

            // A zero stat hides the row that holds its text (the label's parent), so only nonzero
            // bonuses are listed.
            _valueCombatStrength.transform.parent.gameObject.SetActive(combatStrength != 0);
            _valueGatheringSpeed.transform.parent.gameObject.SetActive(gatheringSpeed != 0);
            _valueInventorySpace.transform.parent.gameObject.SetActive(inventorySpace != 0);
        }
    }
}
