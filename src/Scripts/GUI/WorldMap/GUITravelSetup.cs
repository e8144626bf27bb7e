/*
 * Binds the travel setup panel to a TravelSystem: predicted ration and working modes, travel
 * notes, progress, and the start, continue and cancel buttons. Init subscribes to TravelData's
 * reactive values and notes collection, each tied to this component's lifetime through AddTo, plus
 * the OnTravelSetupShow event, which is removed on disable. Notes are split into effects and
 * issues by ID and kept in two lists with one GUI entry per ID. Mode clicks only request the next
 * predicted mode, and the result comes back through the subscriptions.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using World;

namespace WorldMap
{
    public class GUITravelSetup : ScreenGUI
    {
        [SerializeField] private TextMeshProUGUI _header;
        [SerializeField] private Image _rationModeIcon;
        [SerializeField] private Image _workingModeIcon;
        [SerializeField] private TextMeshProUGUI _workingModeText;
        [SerializeField] private Tooltip _rationModeTooltip;
        [SerializeField] private TextMeshProUGUI _rationModeText;
        [SerializeField] private Tooltip _workingModeTooltip;
        [SerializeField] private GUITravelNote guiTravelNotePrefab;
        [SerializeField] private RectTransform _effectsNotesRoot;
        [SerializeField] private RectTransform _issuesNotesRoot;
        [SerializeField] private Image _travelProgressBar;
        [SerializeField] private TextMeshProUGUI _travelToText;
        [SerializeField] private TextMeshProUGUI _daysLeft;
        [SerializeField] private CanvasGroup _travelInfoCG;
        [SerializeField] private CanvasGroup _travelProgressCG;
        [SerializeField] private GameObject _startTravelButton;
        [SerializeField] private GameObject _continueTravelButton;
        [SerializeField] private GameObject _cancelTravelButton;

        private List<GUITravelNote> _guiIssuesNotes = new List<GUITravelNote>();
        private List<GUITravelNote> _guiEffectsNotes = new List<GUITravelNote>();
        private TravelSystem _travelSystem;

        public void Init(TravelSystem travelSystem)
        {
            _travelSystem = travelSystem;
            _travelSystem.TravelData.RationOnShip.CurrentRationModeParamsPredict
                .Subscribe(OnRationModeChangedPredict)
                .AddTo(this);
            _travelSystem.TravelData.WorkingModeOnShip.CurrentWorkingModeParamsPredict
                .Subscribe(OnWorkingModeChangedPredict)
                .AddTo(this);
            _travelSystem.TravelData.TravelNotes
                .ObserveAdd()
                .Subscribe(x =>
                {
                    OnIssueAdded(x.Value);

                })
                .AddTo(this);
            _travelSystem.TravelData.TravelNotes
                .ObserveRemove()
                .Subscribe(x =>
                {
                    OnIssueRemoved(x.Value);
                })
                .AddTo(this);
            _travelSystem.TravelData.PassedDistanceInMinutes
                .Subscribe(OnTravelProgress)
                .AddTo(this);

            _travelSystem.OnTravelSetupShow += OnTravelSetupShow;
        }
        
        private void OnDisable()
        {
            _travelSystem.OnTravelSetupShow -= OnTravelSetupShow;
        }

        private void OnTravelProgress(int passedMinutes)
        {
            // Fill is the passed share of the total, so 720 of 1440 minutes gives 0.5, and the day
            // count converts the remaining 720 minutes. A total of 0 makes the float division give
            // infinity or NaN instead of throwing.
            _travelProgressBar.fillAmount =  (float) passedMinutes / (float)_travelSystem.TravelData.TotalDistanceInMinutes.Value;
            _daysLeft.text = $"{AlvaNex.Calcs.MinutesToDays(_travelSystem.TravelData.TotalDistanceInMinutes.Value - passedMinutes)}d";
        }

        public void OnTravelSetupShow(bool v)
        {
            // Progress is shown only while travelling and before the passed distance reaches the
            // total; the info panel just follows v.
            _travelProgressCG.SetVisibility(_travelSystem.IsTravelling.Value  && _travelSystem.TravelData.PassedDistanceInMinutes.Value < _travelSystem.TravelData.TotalDistanceInMinutes.Value, 1.0f);
            _travelInfoCG.SetVisibility(v, 1.0f);
            // For a non-negative passed distance, exactly one of start and continue is active;
            // cancel is offered only before any distance is covered, alongside start.
            _startTravelButton.SetActive(_travelSystem.TravelData.PassedDistanceInMinutes.Value == 0);
            _continueTravelButton.SetActive( _travelSystem.TravelData.PassedDistanceInMinutes.Value > 0);
            _cancelTravelButton.SetActive(_travelSystem.TravelData.PassedDistanceInMinutes.Value == 0);
            // With no destination, the previous text is left unchanged.
            if (_travelSystem.TravelData.To != null)
            {
                _travelToText.text = $"Travelling to {_travelSystem.TravelData.To.Name}";
            }
        }
        
        private void OnRationModeChangedPredict(Rations.RationModeParams rationModeParams)
        {
            _rationModeIcon.sprite = rationModeParams.Sprite;
            _rationModeText.text = rationModeParams.Name;
            // Tooltip data is read from the ration state at the moment the predicted mode changes.
            _rationModeTooltip.TooltipData = _travelSystem.TravelData.RationOnShip.CurrentRationTooltipDataPredict;
        }

        public void OnRationModeClick()
        {
            // The UI is not changed here; if the mode does change, the
            // CurrentRationModeParamsPredict subscription updates the icon, name and tooltip.
            _travelSystem.TravelData.RationOnShip.TrySetNextRationModePredict();
        }
        
        private void OnWorkingModeChangedPredict(WorkingMode.WorkingModeParams workingModeParams)
        {
            _workingModeIcon.sprite = workingModeParams.Sprite;
            _workingModeText.text = workingModeParams.Name;
            _workingModeTooltip.TooltipData = _travelSystem.TravelData.WorkingModeOnShip.CurrentWorkingModeTooltipDataPredict;
        }
        
        public void OnWorkingModeClick()
        {
            _travelSystem.TravelData.WorkingModeOnShip.TrySetNextWorkingModePredict();
        }

        private void OnIssueAdded(TravelNote travelNote)
        {

            // Notes with an ID below ISSUES go to the effects list and root, and all others to the
            // issues ones; OnIssueRemoved uses the same split to find them.
            List<GUITravelNote> guiNotesList = travelNote.TravelNoteID < TravelNoteID.ISSUES ? _guiEffectsNotes : _guiIssuesNotes;
            RectTransform root = travelNote.TravelNoteID < TravelNoteID.ISSUES ?_effectsNotesRoot : _issuesNotesRoot;
            GUITravelNote notExist = guiNotesList.Find(t => t.TravelNote.TravelNoteID == travelNote.TravelNoteID);
            // Unity's object check treats destroyed entries as missing; a second note with an ID
            // already shown is logged and ignored, which keeps one entry per ID.
            if (notExist)
            {
                Debug.LogError("Whut? How? Magic");
                return;
            }
            
            GUITravelNote guiTravelNote = Instantiate(guiTravelNotePrefab, root);
            guiTravelNote.Init(travelNote);
            guiNotesList.Add(guiTravelNote);
        }
        
        
        private void OnIssueRemoved(TravelNote travelNote)
        {
            List<GUITravelNote> guiNotesList = travelNote.TravelNoteID < TravelNoteID.ISSUES ? _guiEffectsNotes : _guiIssuesNotes;
            var guiIssueSpot = guiNotesList.Find(t => t.TravelNote.TravelNoteID == travelNote.TravelNoteID);
            if (!guiIssueSpot)
            {
                Debug.LogError("Whut? How? Magic");
                return;
            }
            // Removal from the list is immediate while Destroy takes effect only at the end of the
            // frame, so later lookups in the same frame no longer find the entry.
            guiNotesList.Remove(guiIssueSpot);
            Destroy(guiIssueSpot.gameObject);
        }

        public void StartTravel()
        {
           _travelSystem.StartTravel();
        }
        
        public void ContinueTravel()
        {
            _travelSystem.ContinueTravel();
        }
        
        public void OpenCrewView()
        {
            GUIHub.Me.OpenCrewInTravel();
        }
    }
}
