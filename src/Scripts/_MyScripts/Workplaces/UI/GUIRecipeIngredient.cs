/*
 * UI row for one recipe ingredient that shows its icon and amount, keeps its resource type and
 * forwards clicks to the callback given to Init.
 */
using System;
using GameResources;
using Interactables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Workplaces
{
    public class GUIRecipeIngredient : MonoBehaviour
    {
        [SerializeField] private Image _ingredientIcon;
        [SerializeField] private TextMeshProUGUI _ingredientAmount;

        private Action _onClick;
        public InteractableObjectID ResourceType { get; private set; }

        public void Init(Sprite sprite, int amount, InteractableObjectID resourceType, Action onClick)
        {
            _ingredientIcon.sprite = sprite;

            ResourceType = resourceType;
            UpdateAmount(amount);

            _onClick = onClick;
        }

        /// <summary>
        /// The int amount arrives as a float; interpolation prints whole values without decimals,
        /// so 5 shows as 5.
        /// </summary>
        private void UpdateAmount(float v)
        {
            _ingredientAmount.text = $"{v}";
        }

        public void OnClick()
        {
            _onClick.Invoke();
        }
    }
}
