/*
 * Defines inspector-editable cannon ammo entries, each pairing an ammo id with its prefab and
 * sprite, and a ScriptableObject asset, created from the SO/Cannon ammo menu, that holds an array
 * of them.
 */
using UnityEngine;

namespace ShipShooting
{
    [System.Serializable]
    public class CannonAmmo
    {
        [SerializeField] private Interactables.InteractableObjectID _type;
        [SerializeField] private GameObject _prefab;
        [SerializeField] private Sprite _ammoSprite;

        public Interactables.InteractableObjectID Type => _type;
        public GameObject Prefab => _prefab;
        public Sprite AmmoSprite => _ammoSprite;
    }

    [CreateAssetMenu(menuName = "SO/Cannon ammo")]
    public class CannonAmmoSO : ScriptableObject
    {
        [SerializeField] private CannonAmmo[] _cannonAmmo;

        public CannonAmmo[] CannonAmmo => _cannonAmmo;
    }
}
