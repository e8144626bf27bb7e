/*
 * Shows the active sprite on the icon when the flag is true and the inactive one otherwise,
 * keeping no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Expeditions
{
    public class GUIFilterButton : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Sprite _active;
        [SerializeField] private Sprite _inActive;

        public void SetActiveState(bool v) => _icon.sprite = v ? _active : _inActive;
    }
}
