/*
 * UI entry for one craftable recipe. Init fills the icon, name and craft amount, then spawns one
 * ingredient row per required resource plus a duration row. The energy, HP and morale bonus blocks
 * are shown only when their gain is non-zero. Clicks on the entry or on any of its ingredient rows
 * call the same callback with this item.
 */
using System;
using System.Linq;
using Data;
using Interactables;
using ShipResources;
using TMPro;
using Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Workplaces
{
    public class GUIRecipeItem : MonoBehaviour
    {
        [SerializeField] private Image _recipeIcon;
        [SerializeField] private TextMeshProUGUI _recipeLabel;
        [SerializeField] private TextMeshProUGUI _recipeCraftAmount;
        [SerializeField] private GUIRecipeIngredient _recipeIngredientPrefab;
        [SerializeField] private RectTransform _recipeIngredientsRoot;

        [SerializeField] private GameObject _recipeDuration;

        [SerializeField] private Sprite _energySprite;

        [SerializeField] private Sprite _hpSprite;
        [SerializeField] private Sprite _moraleSprite;
        [SerializeField] private RectTransform _energyRoot;
        [SerializeField] private TextMeshProUGUI _energyBonusValue;
        [SerializeField] private RectTransform _hpRoot;
        [SerializeField] private TextMeshProUGUI _hpBonusValue;
        [SerializeField] private RectTransform _moraleRoot;
        [SerializeField] private TextMeshProUGUI _moraleBonusValue;

        private Action<GUIRecipeItem> _onClick;
        private Resourcer _resourcer;

        public TaskID TaskID { get; private set; }
        public ResourceInCollection ResourceInCollection { get; private set; }

        public void Init(TaskID taskID, ResourceInCollection resource, Action<GUIRecipeItem> onClick, Resourcer resourcer)
        {
            TaskID = taskID;
            ResourceInCollection = resource;
            _onClick = onClick;
            _resourcer = resourcer;

            _recipeIcon.sprite = resource.ResourceOptions.Sprite;

            _recipeIcon.sprite = resource.ResourceOptions.Sprite;
            _recipeLabel.text = resource.ResourceOptions.Name;
            _recipeCraftAmount.text = $"{ResourceInCollection.ResourceOptions.CraftAmount}";

            foreach (var resourceToUse in resource.ResourceOptions.ResourcesForCraft)
            {
                // Each ingredient's sprite is found by matching resource type in the Resourcer
                // collection, and a null sprite is passed when nothing matches. Ingredient clicks
                // route to this item's OnClick.
                Instantiate(_recipeIngredientPrefab, _recipeIngredientsRoot)
                    .Init(_resourcer.ResourcesCollection.Resources.FirstOrDefault(t=>t.InteractableObjectType == resourceToUse.ResourceID)?.ResourceOptions.Sprite, resourceToUse.Amount, resourceToUse.ResourceID, OnClick);
            }

            // The duration row sits among the ingredients. CraftDuration is divided by 30 and
            // rounded up, so 45 gives 1.5 and shows as 2 followed by a smaller h in TextMeshPro
            // rich text.
            int gameHours = 30;
            var recipeDuration = Instantiate(_recipeDuration, _recipeIngredientsRoot);
            int hoursAmount = Mathf.CeilToInt(resource.ResourceOptions.CraftDuration / (float)gameHours);
            recipeDuration.GetComponentInChildren<TextMeshProUGUI>().text = $"{hoursAmount}<size=16>h</size>";

            
            _energyBonusValue.text = $"{resource.ResourceOptions.EnergyGain}";
            // Each bonus block is hidden when its gain is zero, though its text is still set.
            _energyRoot.gameObject.SetActive(resource.ResourceOptions.EnergyGain != 0);
            
            _hpBonusValue.text = $"{resource.ResourceOptions.HpGain}";
            _hpRoot.gameObject.SetActive(resource.ResourceOptions.HpGain != 0);
            
            _moraleBonusValue.text = $"{resource.ResourceOptions.MoraleGain}";
            _moraleRoot.gameObject.SetActive(resource.ResourceOptions.MoraleGain != 0);
        }

        

        public void OnClick()
        {
            // Passes this item so the receiver can read TaskID and ResourceInCollection.
            _onClick.Invoke(this);
        }
    }
}
