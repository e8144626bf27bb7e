/*
 * Displays one ammo type's sprite and name on a button and, on click, reports the integer id given
 * at Init to the stored callback, leaving the mapping back to ammo to the caller.
 */
using Interactables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class SelectAmmoTypeButton : MonoBehaviour
    {
        [SerializeField] private Image _ammoImage;
        [SerializeField] private TextMeshProUGUI _ammoText;
        
        private InteractableObjectID _cannonAmmoType;
        public InteractableObjectID CannonAmmoType => _cannonAmmoType;
        
        private Sprite _cannonAmmoSprite;
        public Sprite CannonAmmoSprite => _cannonAmmoSprite;
        
        private System.Action<int> _onClick;
        private int _id;

        public void Init(InteractableObjectID cannonAmmoType, Sprite cannonAmmoSprite, System.Action<int> onClick, int id)
        {
            _ammoImage.sprite = cannonAmmoSprite;
            _ammoText.text = cannonAmmoType.ConvertToString(true);
            _cannonAmmoType = cannonAmmoType;
            _cannonAmmoSprite = cannonAmmoSprite;
            _onClick = onClick;
            _id = id;
        }
        
        /// <summary>
        /// Init must run first: _onClick is null until then and invoking it would throw.
        /// </summary>
        public void OnClick()
        {
            _onClick(_id);
        }
        
    }
}
