using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace POILoot
{
    /// <summary>
    /// Loot screen entry that shows an experience amount as plain number text.
    /// </summary>
    public class GUILootExpEntry : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _amount;

        /// <summary>
        /// With an amount of 25, the text reads "25".
        /// </summary>
        public void Init(int amount)
        {
            _amount.text = $"{amount}";
        }
    }
}
