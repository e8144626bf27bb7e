/*
 * Map button for one scenario region, filled from a ScenarioRegionWrapper in Init. SetState picks
 * one of the wrapper's three sprites by comparing this region with the selected and current region
 * IDs. SetQuest shows a quest marker only for quests listed in this region. OnClick passes the
 * region ID to the callback given in Init.
 */
using System;
using AlvaNex;
using Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WorldMap {
    public class GUIRegion : GUIMapObject {
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Image _nameImage;
        [SerializeField]
        private CanvasGroup _questCG;
        [SerializeField]
        private Tooltip _questTooltip;
        private Action<ScenarioRegionID> _onClick;
        private ScenarioRegionWrapper _regionWrapper;
        
        public ScenarioRegionID ScenarioRegionID { get; private set; }

        public void Init(ScenarioRegionWrapper regionWrapper, Vector2 rectSize, Action<ScenarioRegionID> onClick) {
            _regionWrapper = regionWrapper;
            ScenarioRegionID = regionWrapper.ScenarioRegionID;

            Init(rectSize);

            _onClick = onClick;
            _nameImage.sprite = regionWrapper.SpriteNameText;
            _text.text = regionWrapper.Name;
        }

        public void SetQuest(QuestScenario questScenario) {
            // A quest not listed for this region hides the marker and leaves the tooltip text
            // unchanged.
            if (!_regionWrapper.ScenariosInRegion.Contains(questScenario.QuestParamsScenario.QuestID)) {
                _questCG.SetVisibility(false);

                return;
            }

            _questTooltip.TooltipData.Body = questScenario.QuestParamsScenario.Name;
            _questCG.SetVisibility(true);
        }
        
        public void SetState(ScenarioRegionID selectedRegion, ScenarioRegionID currentRegionID) {
            // Current wins over selected: a region that is both gets SpriteCurrent, and one that
            // is neither gets SpriteNotSelected.
            _icon.sprite = ScenarioRegionID == currentRegionID ? _regionWrapper.SpriteCurrent : ScenarioRegionID == selectedRegion ? _regionWrapper.SpriteSelected : _regionWrapper.SpriteNotSelected;
        }

        public void OnClick() {
            _onClick(ScenarioRegionID);
        }
    }
}
