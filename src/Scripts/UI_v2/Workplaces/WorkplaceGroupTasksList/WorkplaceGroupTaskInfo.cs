/*
 * Fills a tooltip panel that describes a workplace group task. Init searches the group's linked
 * tasks. For the first one marked Craft, it shows the produced resource's name, description and
 * icon, one row per ingredient, and the food effects. When no linked task crafts, the panel is
 * hidden. Ingredient rows subscribe to the ship's resource amounts so on-ship counts refresh live.
 * SetDefaultTaskName fills the text for the default idle or guns state, and the two problem
 * setters toggle warning roots.
 */
using System;
using System.Linq;
using Tasks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Workplaces
{
    public class WorkplaceGroupTaskInfo : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private CanvasGroup _recipeCG;
        [SerializeField]
        private TextMeshProUGUI _taskName;
        [SerializeField]
        private TextMeshProUGUI _taskDescription;
        [SerializeField]
        private GameObject _foodEffects;

        [SerializeField]
        private Vector3 OffsetFromCursor = new Vector3(25, -25, 0);

        [SerializeField]
        private GameObject _noWorkersProblemRoot;
        [SerializeField]
        private GameObject _noResourcesProblemRoot;

        [SerializeField]
        private GuiWorkplaceItemInProgress[] _craftIngredientsInProgress;
        [SerializeField]
        private TextMeshProUGUI[] _craftIngredientsNames;
        [SerializeField]
        private Image[] _craftIngredientsIcons;
        [SerializeField]
        private TextMeshProUGUI[] _craftIngredientsAmountsText;
        [SerializeField]
        private Image _productIcon;

        /// <summary>
        /// These arrays hold one entry per ingredient row: the amount the recipe requires and the
        /// amount currently on the ship. Both are sized in Init to the serialized row count.
        /// </summary>
        private int[] _craftIngredientsAmounts;
        private int[] _craftIngredientsAmountsOnShip;

        [SerializeField]
        private TextMeshProUGUI _hpGain;
        [SerializeField]
        private TextMeshProUGUI _moraleGain;

        private ShipResources.ResourceInCollection _resourceInCollection;
        private ShipResources.ShipResourcesHolder _shipResourcesHolder;

        private string _workplaceName = "";
        [SerializeField]
        private RectTransform _rect;

        public void Init(ShipResources.ShipResourcesHolder shipResourcesHolder, ShipResources.ResourcesCollectionSO resourcesCollection, TasksCollection tasksCollection, WorkplaceGroupTaskParams groupTaskParams)
        {
            // A null params object leaves the panel exactly as it was.
            if (groupTaskParams == null)
                return;

            // The task's own description is written first. It is overwritten with the resource
            // description if a craft task is found.
            _taskDescription.text = groupTaskParams.TaskDescription;
            _shipResourcesHolder = shipResourcesHolder;

            var isCraftable = false;
            _resourceInCollection = null;

            foreach (var tasksLink in groupTaskParams.TasksLinks)
            {
                // Find returns the first task whose TaskID matches the link.
                var taskParams = tasksCollection.Tasks.Find(t => { return t.TaskID == tasksLink.TaskID; });

                if (taskParams.Craft)
                {
                    isCraftable = true;
                    _resourceInCollection = resourcesCollection.Resources.Find(t => { return t.InteractableObjectType == taskParams.ResourceCraftID; });
                    // The break means only the first craft task among the links is used.
                    break;
                }
            }

            _foodEffects.SetActive(false);

            if (isCraftable)
            {
                var resourceOptions = resourcesCollection.Resources.FirstOrDefault(t => t.InteractableObjectType == _resourceInCollection.InteractableObjectType)?.ResourceOptions;

                if (resourceOptions == null)
                    return;

                _productIcon.sprite = resourceOptions.Sprite;

                var craftAmount = _resourceInCollection.ResourceOptions.CraftAmount;
                // The displayed name gets a count suffix only above one. For example, CraftAmount
                // 3 with name "Bread" gives "Bread x3", and 1 gives just "Bread". The same text is
                // also assigned to this component's GameObject name.
                _taskName.text = name = resourceOptions.Name + (craftAmount > 1 ? $" x{craftAmount}" : "");
                _taskDescription.text = resourceOptions.Description;

                _craftIngredientsAmounts = new int[_craftIngredientsInProgress.Length];
                _craftIngredientsAmountsOnShip = new int[_craftIngredientsInProgress.Length];

                // The number of rows comes from the serialized arrays, which are indexed in
                // parallel. For example, with 4 rows and 2 ingredients, rows 0 and 1 are filled
                // and rows 2 and 3 are hidden.
                for (int i = 0; i < _craftIngredientsInProgress.Length; i++)
                {
                    _craftIngredientsIcons[i].enabled = i < _resourceInCollection.ResourceOptions.ResourcesForCraft.Count;
                    _craftIngredientsNames[i].enabled = i < _resourceInCollection.ResourceOptions.ResourcesForCraft.Count;
                    _craftIngredientsInProgress[i].gameObject.SetActive(i < _resourceInCollection.ResourceOptions.ResourcesForCraft.Count);

                    if (i < _resourceInCollection.ResourceOptions.ResourcesForCraft.Count)
                    {
                        _craftIngredientsInProgress[i].SetType(shipResourcesHolder.AvailableResources[_resourceInCollection.ResourceOptions.ResourcesForCraft[i].ResourceID]);

                        _craftIngredientsAmounts[i] = _resourceInCollection.ResourceOptions.ResourcesForCraft[i].Amount;
                        var ingredientsResourceInCollection = resourcesCollection.Resources.FirstOrDefault(t => t.InteractableObjectType == _resourceInCollection.ResourceOptions.ResourcesForCraft[i].ResourceID);
                        _craftIngredientsIcons[i].sprite = ingredientsResourceInCollection.ResourceOptions.Sprite;
                        _craftIngredientsNames[i].text = ingredientsResourceInCollection.ResourceOptions.Name;

                        // Every ingredient's amount stream calls the same handler, and that
                        // handler refreshes all rows at once. AddTo disposes these subscriptions
                        // when this object is destroyed.
                        shipResourcesHolder.AvailableResources[_resourceInCollection.ResourceOptions.ResourcesForCraft[i].ResourceID].Amount
                            .Subscribe(OnIngredientAmountChange).AddTo(this);
                    }
                }

                // A resource counts as food if any of its energy, HP or morale gains is nonzero.
                // Only the HP and morale values are written to text.
                var isFood = _resourceInCollection.ResourceOptions.EnergyGain != 0 || _resourceInCollection.ResourceOptions.HpGain != 0 || _resourceInCollection.ResourceOptions.MoraleGain != 0;

                _foodEffects.SetActive(isFood);

                if (isFood)
                {
                    _hpGain.text = $"{_resourceInCollection.ResourceOptions.HpGain}";
                    _moraleGain.text = $"{_resourceInCollection.ResourceOptions.MoraleGain}";
                }
            }
            else
            {
                // With no craft task, the whole panel is hidden.
                _canvasGroup.SetVisibility(false);
            }
        }

        public void SetNoWorkerProblemState(bool v)
        {
            _noWorkersProblemRoot.SetActive(v);
        }

        public void SetNoResourcesProblemState(bool v)
        {
            _noResourcesProblemRoot.SetActive(v);
        }

        public void SetDefaultTaskName(WorkplaceGroupType type)
        {
            // The enum member's name becomes the prefix, followed by ": ".
            _workplaceName = type.ToString();

            // Guns is the only type with a non-idle default. For example, Guns shows "Guns: Guns
            // at the ready", and any other type T shows "T: Idle".
            var idle = type != WorkplaceGroupType.Guns;
            _taskName.text = (_workplaceName == "" ? "" : _workplaceName + ": ") + (idle ? "Idle" : "Guns at the ready");
            _taskDescription.text = idle ? "Sailors are idle, not doing anything nor generating any fatigue." : "Default gunners state: they are ready to shoot if the combat occurs";
            _foodEffects.SetActive(false);
            // The text is filled, but the panel is hidden. A caller must call SetVisibility(true)
            // to show it.
            SetVisibility(false);
        }

        /// <summary>
        /// The incoming value is ignored. Each row re-reads its ingredient's current ship amount,
        /// so one handler serves every subscription.
        /// </summary>
        void OnIngredientAmountChange(int v)
        {
            for (int i = 0; i < _craftIngredientsInProgress.Length; i++)
            {
                if (i < _resourceInCollection.ResourceOptions.ResourcesForCraft.Count)
                {
                    _craftIngredientsAmountsOnShip[i] = _shipResourcesHolder.AvailableResources[_resourceInCollection.ResourceOptions.ResourcesForCraft[i].ResourceID].Amount.Value;
                    _craftIngredientsAmountsText[i].text = $"{_craftIngredientsAmountsOnShip[i]}";
                }
            }
        }

        public void SetVisibility(bool v)
        {
            _canvasGroup.SetVisibility(v);
        }
    }
}
