/*
 * Gives a TextMeshPro text hover tooltips for its links. While the pointer is over the text,
 * Update finds the link under the mouse each frame and fills the shared tooltip from one of three
 * sources, chosen by the link ID: a living sailor for IDs with '!', a ship resource for IDs with
 * '?', and otherwise a keyed entry in EncountersTooltipsData. The found sailor, resource or key is
 * cached until Clear runs, which happens when no link is under the mouse or the pointer leaves.
 * Init must be called before Update does anything.
 */
using System.Linq;
using Data;
using Sailors;
using ShipResources;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Encounters
{
    public class GUITextMeshProTooltip : PointerInteractableForTooltip
    {
        [SerializeField] private TextMeshProUGUI _text;
        private Camera _camera;
        private bool _isHovered;
        private ResourcesCollectionSO _resourcesCollection;
        private WorkersRegistry _workersRegistry;
        private EncountersTooltipsData _encountersTooltipsData;
        private ShipResourcesHolder _shipResourcesHolder;

        private ResourceInCollection _currentResourceInCollection;
        private Sailor _currentSailor;
        private string _currentKey;
        private bool _canShow;

        private bool _isInitialized;

        private void Awake()
        {
            // Falls back to a TextMeshProUGUI on the same GameObject when none is assigned.
            if (_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
            }

            _camera = Camera.current;
            // Resource names from links are resolved against the collection of the Resourcer found
            // in the scene.
            _resourcesCollection = FindObjectOfType<Resourcer>().ResourcesCollection;
        }

        public void Init(WorkersRegistry workersRegistry, EncountersTooltipsData encountersTooltipsData, ShipResourcesHolder shipResourcesHolder)
        {
            _workersRegistry = workersRegistry;
            _encountersTooltipsData = encountersTooltipsData;
            _shipResourcesHolder = shipResourcesHolder;
            _isInitialized = true;
        }
        private void Update()
        {
            if (!_isInitialized || !_isHovered)
            {
                return;
            }
            int linkID = Extensions.FindIntersectingLink(_text, Input.mousePosition, null);
            if (linkID != -1)
            {
                TMP_LinkInfo linkInfo = _text.textInfo.linkInfo[linkID];

                string id = linkInfo.GetLinkID();

                // The sailor lookup runs only while no sailor is cached, so a hovered sailor link
                // is searched once rather than every frame.
                if (id.Contains('!') && _currentSailor == null)
                {
                    // Drops the first character, so an ID of '!Name' yields 'Name'. That name is
                    // compared with each alive worker's sailor name, and the first match wins.
                    string resName = id.Substring(1, id.Length - 1);
                    
                    Sailor resTmp = null;
                    for (var i = 0; i < _workersRegistry.AliveWorkers.Count; ++i)
                    {
                        if (_workersRegistry.AliveWorkers[i].Sailor.Name == resName)
                        {
                            resTmp = _workersRegistry.AliveWorkers[i].Sailor;
                            break;
                        }
                    }
                    // If no alive worker matches, the tooltip is left as it was and _currentSailor
                    // stays null.
                    if (resTmp)
                    {
                        _tooltip.TooltipData = new GUITooltipData(resTmp.Tooltip.TooltipData);
                    }

                    _currentSailor = resTmp;
                }
                if (id.Contains('?') && _currentResourceInCollection == null)
                {
                    string resName = id.Substring(1, id.Length - 1);

                    var itemID = _resourcesCollection.ItemStringToID(resName);
                    var resTmp = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == itemID);

                    if (resTmp != null)
                    {
                        _currentResourceInCollection = resTmp;
                        _tooltip.TooltipData.EnableSailorGraphics = false;
                        _tooltip.TooltipData.Header = resTmp.ResourceOptions.Name;
                        // The body is the resource description, and the lyrical line reports the
                        // amount currently in the ship's available resources.
                        var lyricalText =
                            $"{_shipResourcesHolder.AvailableResources[resTmp.InteractableObjectType].Amount.Value} units in storage";
                        _tooltip.TooltipData.Body = resTmp.ResourceOptions.Description;
                        _tooltip.TooltipData.LyricalText = lyricalText;
                    }
                }

                // The ID is treated as a key into EncountersTooltipsData only when neither a
                // sailor nor a resource matched. An unknown key logs an error and leaves the
                // tooltip unchanged.
                if (_currentSailor == null && _currentResourceInCollection == null)
                {
                    var tooltipParams = _encountersTooltipsData.TooltipParams.FirstOrDefault(t => t.Key == id);
                    if (tooltipParams != null)
                    {
                        _currentKey = id;
                        _tooltip.TooltipData.EnableSailorGraphics = false;
                        _tooltip.TooltipData.Header = tooltipParams.TooltipData.Header;
                        _tooltip.TooltipData.Body = tooltipParams.TooltipData.Body;
                        _tooltip.TooltipData.LyricalText = tooltipParams.TooltipData.LyricalText;
                    }
                    else
                    {
                        Debug.LogError($"No key {id}");
                    }
                }
                if (_currentSailor != null || _currentResourceInCollection != null || _currentKey != string.Empty)
                {
                    _canShow = true;
                }
            }
            else
            {
                // Moving off every link clears the cached matches and the tooltip text.
                _canShow = false;
                Clear();
            }
            
            if (!_canShow)
            {
                Clear();
            }
        }

        protected override void LeftMouseClick()
        {
            OnLeftMouseClick?.Invoke();
        }

        public void OpenSailorWindow()
        {
            // Only a sailor link cached by Update can open the character window; resource and key
            // links do nothing here.
            if (_currentSailor != null)
            {
                GUIHub.Me.ShowCharacterWindow(_currentSailor);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            _isHovered = true;
            base.OnPointerEnter(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            _isHovered = false;
            Clear();
            base.OnPointerExit(eventData);
        }

        private void Clear()
        {
            _currentSailor = null;
            _currentResourceInCollection = null;
            _currentKey = string.Empty;
            _tooltip.TooltipData.Header = string.Empty;
            _tooltip.TooltipData.Body = string.Empty;
            _tooltip.TooltipData.LyricalText = string.Empty;
        }
    }
}
