/*
 * A UI widget that shows an icon sprite and a text label, both set in one Init call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameSetup
{
    public class GUICrewPresetGroupType : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _text;

        public void Init(Sprite sprite, string text)
        {
            _icon.sprite = sprite;
            _text.text = text;
        }
    }
}
