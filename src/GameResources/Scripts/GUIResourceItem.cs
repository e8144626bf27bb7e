/*
 * Holds inspector references to an icon, a value label and a tooltip, plus a resource type read
 * through a property.
 */
using Interactables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources
{
    public class GUIResourceItem : MonoBehaviour
    {
        public InteractableObjectID ResourceType => _resourceType;
        
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _value;

        [SerializeField] private Tooltip _tooltipRef;

        /// <summary>
        /// Never assigned in this class, so ResourceType returns the enum's default value.
        /// </summary>
        private InteractableObjectID _resourceType;
    }
}
