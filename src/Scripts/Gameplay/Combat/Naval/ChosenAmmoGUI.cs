/*
 * Holds the image whose sprite GUICombat swaps to show the chosen ammo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class ChosenAmmoGUI : MonoBehaviour
    {
        [SerializeField] private Image _buttonImage;

        public Image ButtonImage => _buttonImage;
    }
}
