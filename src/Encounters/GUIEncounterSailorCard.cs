/*
 * Shows one encounter sailor on a card: a portrait, three attribute numbers and a tooltip, all
 * kept current through UniRx subscriptions. SetSailor stores the sailor's stats and attributes,
 * passes the sailor to the portrait and then rebuilds the subscriptions. Each rebuild first drops
 * the previous ones, so a card reused for another sailor stops reacting to the old one. Health and
 * morale changes refresh the tooltip, the condition flag drives the portrait's active state, and
 * attributes are written as plain numbers. Subclasses extend the card by overriding SetSailor and
 * HandleSailorSubscriptions.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sailors;
using Stats;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Encounters
{
    public class GUIEncounterSailorCard : MonoBehaviour
    {
        [SerializeField] protected GUISailorPortrait _sailorPortrait = null;
        [SerializeField] private Tooltip _tooltip;
        [SerializeField] private TextMeshProUGUI _combatSkillText = null;
        [SerializeField] private TextMeshProUGUI _fitnessSkillText = null;
        [SerializeField] private TextMeshProUGUI _perceptionSkillText = null;
        [SerializeField] private TextMeshProUGUI _libanane;

        private SailorStats _sailorStats;
        private Skills.SailorAttributes _sailorAttributes;
        public EncounterSailor Sailor { get; private set; }
        
        /// <summary>
        /// Holds every subscription made for the current sailor; subclasses add theirs here too, so
        /// one ClearDisposables call releases all of them.
        /// </summary>
        protected List<System.IDisposable> _disposables = new List<System.IDisposable>();
        [SerializeField] private Tooltip _classSpecTooltipRef = null;

        public void Init(EncounterSailor sailor)
        {
            SetSailor(sailor);
        }

        /// <summary>
        /// Releases the subscriptions while the card is disabled, so a hidden card stops reacting
        /// to stat changes.
        /// </summary>
        private void OnDisable()
        {
            ClearDisposables();
        }

        /// <summary>
        /// Null is allowed and means an empty slot: stats and attributes become null and the
        /// portrait receives null.
        /// </summary>
        public virtual void SetSailor(EncounterSailor sailor)
        {
            Sailor = sailor;
            var hasSailor = sailor != null;
            _sailorStats = hasSailor ? sailor.Sailor.SailorStats : null;
            _sailorAttributes = hasSailor ? sailor.Sailor.SailorAttributes : null;
            _sailorPortrait.TogglePortrait(hasSailor ? sailor.Sailor : null);
            HandleSailorSubscriptions();
        }

        protected virtual void HandleSailorSubscriptions()
        {
            // Clearing first keeps a reassigned card from holding subscriptions for both the old
            // and the new sailor.
            ClearDisposables();
            if (Sailor != null)
            {
                _sailorStats.GetStat(StatID.Health).ValueNormalized.Subscribe(x => { UpdateTooltip(); }).AddTo(_disposables);
                _sailorStats.GetStat(StatID.Morale).ValueNormalized.Subscribe(x => { UpdateTooltip(); }).AddTo(_disposables);
                _sailorStats.InCondition.Subscribe(x => { _sailorPortrait.SetActiveState(x); })
                    .AddTo(_disposables);
                // Each attribute label is optional; if its field is unassigned, that subscription
                // is skipped.
                if (_fitnessSkillText)
                {
                    _sailorAttributes.Fitness.Subscribe(x => { _fitnessSkillText.text = $"{x}"; })
                        .AddTo(_disposables);
                }

                if (_combatSkillText)
                {
                    _sailorAttributes.Combat.Subscribe(x => { _combatSkillText.text = $"{x}"; }).AddTo(_disposables);
                }

                if (_perceptionSkillText)
                {
                    _sailorAttributes.Perception.Subscribe(x => { _perceptionSkillText.text = $"{x}"; })
                        .AddTo(_disposables);
                }
            }
            else
            {
                // With no sailor the labels are blanked, and the tooltip header asks for an
                // assignment with an empty body.
                _fitnessSkillText.text = "";
                _combatSkillText.text = "";
                _perceptionSkillText.text = "";
                _tooltip.TooltipData.HeaderTextParameters = new[] { "Assign sailor" };
                _tooltip.TooltipData.BodyTextParameters = System.Array.Empty<string>();
            }
        }

        private void UpdateTooltip()
        {
            if (!_tooltip)
            {
                return;
            }

            // With a sailor, the tooltip gets a new GUITooltipData built from the sailor's tooltip
            // data and is enabled; without one, its data is cleared instead.
            if (Sailor != null)
            {
                _tooltip.TooltipData = new GUITooltipData(Sailor.Sailor.Tooltip.TooltipData);
                _tooltip.enabled = true;
            }

            if (Sailor == null)
            {
                _tooltip.TooltipData.Clear();
            }
        }

        protected void ClearDisposables()
        {
            _disposables.DisposeAndClear();
        }

        public void OnLeftClick()
        {
        }

        public void OnRightClick()
        {
        }
    }
}
