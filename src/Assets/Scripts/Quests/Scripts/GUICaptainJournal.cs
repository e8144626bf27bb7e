/*
 * Drives the captain journal screen: Init binds captain experience, level, skill points and the
 * fury meter to text and bar widgets through UniRx subscriptions, and hooks quest events so each
 * new quest gets a GUIQuestEntry row under the active or completed list. A completed quest moves
 * its existing row to the completed list rather than getting a new one. Tabs are index-matched
 * arrays of headers and canvas groups selected by CurrentTabID. Show and Hide raise static events,
 * and Show also advances the open-captain-UI tutorial step. Init must run before the screen is
 * disabled, because OnDisable unsubscribes through the quests holder that Init stores.
 */
using System;
using System.Collections.Generic;
using CaptainExp;
using Empire;
using Quests;
using Scenario;
using Sirenix.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Quests
{
	public class GUICaptainJournal : ScreenGUI
	{
		public CaptainJournalTabID CurrentTabID { get; private set; }

		public static event Action OnShown = () => { };
		public static event Action OnHidden = () => { };

		/// <summary>
		/// Indexed by the integer value of CaptainJournalTabID, in the same order as
		/// _tabContentsGroups; both arrays need an entry for every tab ID in use.
		/// </summary>
		[SerializeField] private Image[] _tabHeaders;
		[SerializeField] private CanvasGroup[] _tabContentsGroups;

		[SerializeField] private RectTransform _activeQuestsRoot;
		[SerializeField] private RectTransform _completedQuestsRoot;
		[SerializeField] private GUIQuestEntry _guiQuestEntryPrefab;
		[SerializeField] private ScrollRect _scrollRectActive;
		[SerializeField] private ScrollRect _scrollRectCompleted;

		[SerializeField] private TextMeshProUGUI _captainLevel;
		[SerializeField] private TextMeshProUGUI _captainExpText;
		[SerializeField] private TextMeshProUGUI _storyText;
		[SerializeField] private TextMeshProUGUI _skillPoints;		
		[SerializeField] private Image _captainExpPG;

		private static Color _tabHeaderActiveColor = Color.white;
		private static Color _tabHeaderInactiveColor = Color.gray;
		private static Color _tabHeaderHoverColor = new Color(0.75f, 0.75f, 0.75f);

		private QuestsHolder _questsHolder;
		private CaptainExp.CaptainExp _captainExp;
		
		[SerializeField] private Image _portraitRef;
		
		[SerializeField] private Image _furyBar;
		[SerializeField] private Image _furyLevelBar;

		[SerializeField] private TextMeshProUGUI _bonusText1;
		[SerializeField] private TextMeshProUGUI _bonusText2;
		[SerializeField] private TextMeshProUGUI _bonusText3;

		[SerializeField] private TextMeshProUGUI _furyTier;

		[SerializeField] private TextMeshProUGUI _captainName;
		[SerializeField] private TextMeshProUGUI _backgroundName;
		
		[SerializeField] private TextMeshProUGUI _furyPointsText;

		/// <summary>
		/// Rows created by OnQuestAdded, searched by quest reference when a quest completes.
		/// </summary>
		private List<GUIQuestEntry> _guiQuestsEntries = new List<GUIQuestEntry>();

		private List<IDisposable> _disposables = new List<IDisposable>();
		
		/// <summary>
		/// Becomes true once the open-captain-UI tutorial step has been iterated, after which Show
		/// stops trying.
		/// </summary>
		private bool _goalCompletedOpenCaptainUI;

		/// <summary>
		/// Levels in CaptainExp start at zero, so the level text adds one: level 0 shows as "Level
		/// 1".
		/// </summary>
		public void Init(QuestsHolder questsHolder, CaptainExp.CaptainExp captainExp, string captainName, string scenarioName, Scenario.CaptainStorySO story)
		{
			_questsHolder = questsHolder;
			_captainExp = captainExp;
			_captainName.text = captainName;
			_backgroundName.text = scenarioName;
			_portraitRef.sprite = story.Portrait;
			_storyText.text = story.StoryDescription;

			//UI captain exp subscribe
			_captainExp
				.CurrentExp
				.Subscribe(OnCaptainExpChanged)
				.AddTo(this);

			//UI captain level subscribe
			_captainExp.CurrentLevel
				.Subscribe(x => { _captainLevel.text = $"Level {(x + 1)}"; })
				.AddTo(this);

			//UI skill points subscribe
			_captainExp.SkillPointsAvailable
				.Subscribe(x => { _skillPoints.text = $"Available skill points: {x}"; })
				.AddTo(this);

			// The fury bindings below dereference this component, so one must exist in the scene.
			var empiresFury = Object.FindObjectOfType<EmpiresFury>();
			SubscribeFuryToUI(empiresFury);
			
			// Scenario and side quests share one handler, which picks the parent list from the
			// quest's completion state.
			questsHolder.OnScenarioQuestAdded += OnQuestAdded;
			questsHolder.OnSideQuestAdded += OnQuestAdded;
			questsHolder.OnQuestCompleted += OnQuestCompleted;

			ResetScrolls();
		}

		private void ResetScrolls()
		{
			MeshUtils.Reset(_scrollRectActive, Vector2Int.zero);
			MeshUtils.Reset(_scrollRectCompleted, Vector2Int.zero);
		}

		private void SubscribeFuryToUI(EmpiresFury empiresFury)
		{
			empiresFury.CurrentPointsForLevelNormalized.Subscribe(p =>
			{
				// Fill combines the level with in-level progress scaled to a third: level 0.25 and
				// points 0.6 give 0.25 + 0.2 = 0.45.
				_furyBar.fillAmount = empiresFury.CurrentLevelNormalized.Value + p / 3f;
			}).AddTo(this);

			empiresFury.CurrentLevelNormalized.Subscribe(ln =>
			{
				// Recomputes the fury's normalized values before the fill is rebuilt from the new
				// level.
				empiresFury.UpdateNormalizedValue();
				_furyBar.fillAmount = ln + empiresFury.CurrentPointsForLevelNormalized.Value / 3f;
			}).AddTo(this);

			empiresFury.CurrentPoints.Subscribe(l =>
			{
				// The denominator is 3 × (tier + 1) × points per level below tier 3, and 3 × tier
				// × points per level from tier 3 on. With 10 points per level, tier 1 gives 60,
				// and tiers 2 and 3 both give 90.
				_furyPointsText.text = $"{l}/{3*(empiresFury.CurrentTier.Value + (empiresFury.CurrentTier.Value < 3 ? 1 : 0)) * empiresFury.GetPointsForLevel()}";
			});
			
			empiresFury.CurrentTier.Subscribe(t =>
			{
				// Each tier change adds another CurrentPoints subscription that uses the tier
				// value t captured here.
				empiresFury.CurrentPoints.Subscribe(l =>
				{
					_furyPointsText.text = $"{l}/{3*(t + (t < 3 ? 1 : 0)) * empiresFury.GetPointsForLevel()}";
				});
				UpdateCurrentTierText(t);
			}).AddTo(this);
		}

		private void OnCaptainExpChanged(ushort exp)
		{
			// Example: 25 exp with 100 needed shows "25/100" and fills 0.25; the float cast keeps
			// the ratio from truncating to 0.
			_captainExpText.text = $"{exp}/{_captainExp.CaptainExpData.ExpPointsToLevelUp}";
			_captainExpPG.fillAmount = (float)exp / _captainExp.CaptainExpData.ExpPointsToLevelUp;
		}

		private void UpdateCurrentTierText(int tier)
		{
			switch (tier)
			{
				case 0:
					_furyTier.text = "I";
					_bonusText1.text = "";
					_bonusText2.text = "No bonuses";
					_bonusText3.text = "";
					break;
				case 1:
					_furyTier.text = "II";
					_bonusText1.text = "+5% speed";
					_bonusText2.text = "+10% ship systems hp";
					_bonusText3.text = "+5% cannons damage";
					break;
				case 2:
					_furyTier.text = "III";
					_bonusText1.text = "+10% speed";
					_bonusText2.text = "+20% ship systems hp";
					_bonusText3.text = "+10% cannons damage";
					break;
				case 3:
					_furyTier.text = "IV";
					_bonusText1.text = "+15% speed";
					_bonusText2.text = "+30% ship systems hp";
					_bonusText3.text = "+15% cannons damage";
					break;
			}
		}
		
		private void OnQuestAdded(Quest quest)
		{
			// The parent is chosen by completion state, so a quest that is already complete when
			// added lands straight in the completed list.
			var q = Instantiate(_guiQuestEntryPrefab, GetQuestRoot(quest));
			MeshUtils.Reset(_scrollRectActive, Vector2Int.zero);
			q.Init(quest);
			_guiQuestsEntries.Add(q);
		}

		private RectTransform GetQuestRoot(Quest quest)
		{
			return !quest.IsComplete ? _activeQuestsRoot : _completedQuestsRoot;
		}

		private void OnDisable()
		{
			Dispose();
		}

		private void OnQuestCompleted(Quest quest)
		{
			// Matches by reference; a quest never passed to OnQuestAdded has no row and is
			// ignored.
			var guiQuestEntry = _guiQuestsEntries.Find(t => t.Quest == quest);
			if (guiQuestEntry == null) return;
			// Reparents by the quest's current completion state, so the row moves only if
			// IsComplete is already true.
			guiQuestEntry.transform.SetParent(GetQuestRoot(quest));
			MeshUtils.Reset(_scrollRectCompleted, Vector2Int.zero);
		}

		public void ShowInfo()
		{
			// SwitchTab returns early when tab 0 is already current, but Show calls OpenCurrentTab
			// anyway, so the visuals are refreshed either way.
			SwitchTab(0);
			Show();
		}

		public void ShowQuests()
		{
			SwitchTab(1);
			Show();
		}

		public override void Show()
		{
			OpenCurrentTab();
			OnShown();

			if (!_goalCompletedOpenCaptainUI)
			{
				// Returns false unless the tutorial quest is the current first scenario quest, so
				// each Show retries until it succeeds once.
				_goalCompletedOpenCaptainUI = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_OpenCaptainUi);
			}
			
			base.Show();
		}

		public override void Hide()
		{
			OnHidden();
			base.Hide();
		}
		
		private void OpenCurrentTab()
		{
			// Every header and group is reset to inactive first, then the one at CurrentTabID is
			// enabled; an ID outside the arrays throws IndexOutOfRangeException.
			_tabHeaders.ForEach(t => t.color = _tabHeaderInactiveColor);
			_tabContentsGroups.ForEach(t => SetTabState(t, false));

			SetTabState(_tabContentsGroups[(int)CurrentTabID], true);
			_tabHeaders[(int)CurrentTabID].color = _tabHeaderActiveColor;
		}

		private void SetTabState(CanvasGroup tab, bool v)
		{
			if (v)
				tab.SetVisibility(true);
			else
				tab.SetVisibility(false);
		}

		public void SetActiveTab(CaptainJournalTabID tabID)
		{
			// Only stores the ID; headers and groups update on the next Show or SwitchTab.
			CurrentTabID = tabID;
		}

		public void SwitchTab(int tabID)
		{
			if ((int)CurrentTabID == tabID)
			{
				return;
			}
			CurrentTabID = (CaptainJournalTabID)tabID;

			OpenCurrentTab();
		}

		private void Dispose()
		{
			// Needs _questsHolder from Init. After this the journal receives no quest events until
			// Init runs again.
			_questsHolder.OnScenarioQuestAdded -= OnQuestAdded;
			_questsHolder.OnSideQuestAdded -= OnQuestAdded;
			_questsHolder.OnQuestCompleted -= OnQuestCompleted;

			_disposables.ForEach(t => t.Dispose());
			_disposables.Clear();
		}

		public void HoverTab(int _upgradeGroupID)
		{
			// Hovering the current tab changes nothing; otherwise the hovered header gets the
			// hover color while the current one keeps the active color.
			if ((int)CurrentTabID == _upgradeGroupID) return;
			
			_tabHeaders.ForEach(t => t.color = _tabHeaderInactiveColor);

			_tabHeaders[_upgradeGroupID].color = _tabHeaderHoverColor;
			_tabHeaders[(int)CurrentTabID].color = _tabHeaderActiveColor;
		}

		public void UnHoverTab()
		{
			// Restores the state OpenCurrentTab leaves: only the current tab's header is
			// highlighted.
			_tabHeaders.ForEach(t => t.color = _tabHeaderInactiveColor);
			_tabHeaders[(int)CurrentTabID].color = _tabHeaderActiveColor;
		}
	}
}
