/*
 * Drives the encounter screen: a header with name, description and icon, a scrolling story split
 * into past and current text, and a fixed pool of choice widgets. Init builds the pool and must
 * run before InitTextMeshProTooltip, which walks it. Each passage goes through
 * AddTextToCurrentStory: the previous current text moves into the past text, the new text fades
 * in, and the choices are refilled. A click on a widget comes back through SelectChoice and
 * OnChoiceSelected, and AddSelectedChoiceText echoes the chosen line. Every text change restarts a
 * short run of per-frame scroll resets in Update.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Encounters;
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BranoTo
{
    public class GUIInk : ScreenGUI
    {
        #region Const Fields

        /// <summary>
        /// Seconds that each DOTween fade of story text and choices takes.
        /// </summary>
        [SerializeField] protected float _timeToShowText = 0.5f;
        [SerializeField] protected List<InkIconKey> _inkIconsKeys = new List<InkIconKey>();

        #endregion

        #region Fields

        /// <summary>
        /// Starts with an empty handler, so Invoke works even when nothing has subscribed.
        /// </summary>
        public event Action<int> OnChoiceSelected = a => { };
        /// <summary>
        /// Size of the widget pool built in Init. Ink choices past this count get no widget, which
        /// matches the ten number keys read by InkEncounterController.
        /// </summary>
        protected int _maxChoicesCount = 10;
        
        [SerializeField] protected Ease _easeType = Ease.Linear;
        [SerializeField] protected GUIInkChoice _choicePrefab;
        [SerializeField] protected RectTransform _choicesRoot;
        protected GUIInkChoice[] _choices;
        [SerializeField] protected GameObject _completedMarkRef;
        [SerializeField] protected TextMeshProUGUI _headerText;
        [SerializeField] private TextMeshProUGUI _descriptionText;
        [SerializeField] protected Image _headerBackRef;
        [SerializeField] protected Image _lineImageRef;
        [SerializeField] private CanvasGroup _introCanvasGroup;
        [SerializeField] private CanvasGroup _encounterCanvasGroup;
        [SerializeField] protected Image _encounterIcon;

        [SerializeField] protected TextMeshProUGUI _pastStoryText;
        [SerializeField] protected TextMeshProUGUI _currentStoryText;
        [SerializeField] protected ScrollRectFix _scrollRect;

        [SerializeField] protected GUITextMeshProTooltip[] _guiTextMeshProTooltips;

        protected Vector2Int _resetScrollVector = new Vector2Int(0, -1);

        /// <summary>
        /// After each text change, _currentResetScrollFrames is set to 0 and Update calls Reset on
        /// this many consecutive frames: frames 0 through 4 give five calls, then it stops.
        /// </summary>
        protected int _resetScrollForFrames = 5;
        protected int _currentResetScrollFrames = 0;

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations

        /// <summary>
        /// Fills the pool with _maxChoicesCount instantiated widgets under _choicesRoot. Each
        /// widget gets its slot index and SelectChoice as its click callback. SetChoice(null)
        /// deactivates each widget until real choices arrive, and Clear puts the header and story
        /// into the intro state.
        /// </summary>
        public void Init(EncounterProcessor encounterProcessor)
        {
            _choices = new GUIInkChoice[_maxChoicesCount];
            for (int i = 0; i < _maxChoicesCount; i++)
            {
                GUIInkChoice inkChoice = Instantiate(_choicePrefab, _choicesRoot);
                inkChoice.Init(encounterProcessor, _inkIconsKeys, i, SelectChoice);
                inkChoice.SetChoice(null);
                _choices[i] = inkChoice;
            }

            Clear();
        }

        /// <summary>
        /// Depends on Init having run, because it iterates _choices; before Init that array is
        /// null.
        /// </summary>
        public void InitTextMeshProTooltip(Sailors.WorkersRegistry workersRegistry, EncountersTooltipsData encountersTooltipsData, ShipResources.ShipResourcesHolder shipResourcesHolder)
        {
            foreach (GUITextMeshProTooltip textMeshProTooltip in _guiTextMeshProTooltips)
            {
                textMeshProTooltip.Init(workersRegistry, encountersTooltipsData, shipResourcesHolder);
            }
            
            for (int i = 0; i < _choices.Length; i++)
            {
                _choices[i].InitTextMeshProTooltip(workersRegistry, encountersTooltipsData, shipResourcesHolder);
            }
        }

        public void SetHeader(string nameText, string descriptionText)
        {
            _headerText.text = nameText;
            _descriptionText.text = descriptionText;
        }

        /// <summary>
        /// Uses Unity's object-to-bool conversion, so the icon is enabled only when a live sprite
        /// is given. A null sprite leaves the intro and encounter groups as Clear set them.
        /// </summary>
        public void SetEncounterIcon(Sprite sprite)
        {
            _encounterIcon.sprite = sprite;
            _encounterIcon.enabled = _encounterIcon.sprite;
            if (sprite != null)
            {
                _lineImageRef.enabled = true;
                _headerBackRef.enabled = true;
                _introCanvasGroup.SetVisibility(false, 1);
                _encounterCanvasGroup.SetVisibility(true, 1);
            }
        }

        protected virtual void Update()
        {
            if (_currentResetScrollFrames < _resetScrollForFrames)
            {
                _scrollRect.Reset(_resetScrollVector);
                _currentResetScrollFrames++;
            }
        }

        /// <summary>
        /// Ink text may carry literal backslash-t and backslash-n sequences, and these become a
        /// real tab and newline. The first text after Clear goes straight into the past text and
        /// leaves current empty, so it does not fade. Later calls move the old current text into
        /// the past text. Example: "A", then "B", then "C" gives past "A" with current "B", then
        /// past "AB" with current "C".
        /// </summary>
        public void AddTextToCurrentStory(string text, Choice[] choices)
        {
            text = text.Replace("\\t", "\t");
            text = text.Replace("\\n", "\n");

            if (_pastStoryText.text=="")
            {
                _pastStoryText.text = text;
            }
            else
            {
                _pastStoryText.text += _currentStoryText.text;
                _currentStoryText.text = text;
            }

            // A null choice array leaves the widgets as they were; only a non-null array refills
            // them.
            if (choices != null)
            {
                SetNewChoices(choices);
            }

            ShowTextGradually(choices);
            // Restarts the scroll reset so Update keeps the view pinned while the new text lays
            // out.
            _currentResetScrollFrames = 0;
        }

        /// <summary>
        /// Sets the current text fully transparent and fades its alpha to 1 over _timeToShowText.
        /// Empty current text is skipped, which covers the first passage after Clear.
        /// </summary>
        protected void ShowTextGradually(Choice[] choices)
        {
            Color hiddenColor = new Color();
            hiddenColor.a = 0;

            if (_currentStoryText.text != "")
            {
                _currentStoryText.color = hiddenColor;
                _currentStoryText.DOFade(1, _timeToShowText).SetEase(_easeType);
            }

            if (choices != null)
            {
                // Fades in only the first choices.Length widgets. SetChoice left their alpha at 0,
                // and the rest are inactive.
                for (int i = 0; i < _choices.Length; i++)
                {
                    if (i >= choices.Length)
                    {
                        continue;
                    }

                    _choices[i].ChoiceCanvasGroup.DOFade(1, _timeToShowText).SetEase(_easeType);
                }
            }
        }

        /// <summary>
        /// Echoes the chosen option before the next passage arrives. It reads the widget's
        /// displayed text, keeps only what follows the last "&lt;/size&gt;", and formats it as an
        /// indented dash line. Example: "2. &lt;size=50%&gt;x&lt;/size&gt;Leave" becomes "\n\t-
        /// Leave\n". Without any "&lt;/size&gt;" the whole text is kept, number prefix included.
        /// The next AddTextToCurrentStory then moves this line into the past text.
        /// </summary>
        public void AddSelectedChoiceText(Choice choice, int index)
        {
            // Indices beyond the widget pool are ignored.
            if (index>=_choices.Length)
            {
                return;
            }
            string choiceString = _choices[index].Text.text;
            _pastStoryText.text += _currentStoryText.text;

            string[] split = choiceString.Split("</size>");
            choiceString = "\n\t- " + split[split.Length - 1] + "\n";
            choiceString = choiceString.Replace("\\t", "\t");
            choiceString = choiceString.Replace("\\n", "\n");
            _currentStoryText.text = choiceString;
            _currentResetScrollFrames = 0;
        }

        /// <summary>
        /// Widgets past the number of ink choices receive null, which hides them.
        /// </summary>
        protected void SetNewChoices(Choice[] choices)
        {
            for (int i = 0; i < _choices.Length; i++)
            {
                _choices[i].SetChoice(i < choices.Length ? choices[i] : null);
            }
        }

        /// <summary>
        /// Callback handed to every widget in Init; it forwards the slot index to subscribers.
        /// </summary>
        protected void SelectChoice(int index)
        {
            OnChoiceSelected.Invoke(index);
        }

        public void OnEncounterFinished()
        {
            _completedMarkRef.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns the header and story to the intro state: texts blank, header images off, intro
        /// group visible and completed mark hidden. The choice widgets are not touched here.
        /// </summary>
        public void Clear()
        {
            _completedMarkRef.gameObject.SetActive(false);
            _headerBackRef.enabled = false;
            _introCanvasGroup.SetVisibility(true, 1);
            _encounterCanvasGroup.SetVisibility(false, 1);
            _descriptionText.text = "";
            _headerText.text = "";
            _lineImageRef.enabled = false;
            _pastStoryText.text = String.Empty;
            _currentStoryText.text = String.Empty;
            _encounterIcon.enabled = false;
        }
        #endregion

        #region Other methods

        #endregion
    }
}
