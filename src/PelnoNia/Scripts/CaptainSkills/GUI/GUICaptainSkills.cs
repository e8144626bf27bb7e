/*
 * A screen for the captain skill tree that binds prebuilt entry widgets and connection lines to
 * the skills in a CaptainSkillsHolder. Init pairs each skill with the entry of matching ID and
 * hands it a click callback, which asks the holder to receive the skill. Skill state changes light
 * up the lines touching that skill, and Show repositions all lines before the screen opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace CaptainSkills
{
    [ExecuteInEditMode]
    public class GUICaptainSkills : ScreenGUI
    {
        private static Color _tabHeaderActiveColor = Color.white;
        private static Color _tabHeaderInactiveColor = Color.gray;
        private static Color _tabHeaderHoverColor = new Color(0.75f, 0.75f, 0.75f);
        
        [SerializeField] private List<GUICaptainSkillEntry> _guiSkillsEntries = new List<GUICaptainSkillEntry>();
        [SerializeField] private List<GUICaptainSKillConnection> _guiSkillsConnections = new List<GUICaptainSKillConnection>();
        [SerializeField] private CaptainSkillsData _captainSkillsData;
        [SerializeField] private GUICaptainSkillEntry guiCaptainSkillEntryPrefab;
        [SerializeField] private RectTransform _guiSkillsEntriesRoot;
        [SerializeField] private GUICaptainSKillConnection guiCaptainSKillsConnectionPrefab;
        
        private List<IDisposable> _disposables = new List<IDisposable>();
        private CaptainSkillsHolder _captainSkillsHolder;
        private bool _wasShownOnce;
        private Vector2 _minRootRectSize;

        public void Init(CaptainSkillsHolder captainSkillsHolder)
        {
            _captainSkillsHolder = captainSkillsHolder;

            // Entries are matched by ID, but a count mismatch aborts the whole binding and leaves
            // every entry unbound.
            if (_captainSkillsHolder.CaptainSkills.Count != _guiSkillsEntries.Count)
            {
                Debug.LogError("Captain skills counts doesn't match");
                return;
            }
            
            for (int i = 0; i < _captainSkillsHolder.CaptainSkills.Count; i++)
            {
                var skill = _captainSkillsHolder.CaptainSkills[i];
                var guiSkillEntry = _guiSkillsEntries.FirstOrDefault(t => t.CaptainSkillID == skill.CaptainSkillParams.CaptainSkillID);
                guiSkillEntry.Init(skill, captainSkillsHolder, OnSkillClick);
                // AddTo(this) ties these subscriptions to this component's GameObject, so they end
                // when it is destroyed.
                skill.AvailableState.Subscribe(x => OnSkillStateChanged(skill)).AddTo(this);
                skill.ReceivedState.Subscribe(x => OnSkillStateChanged(skill)).AddTo(this);
            }
        }

        public override void Show()
        {
            foreach (GUICaptainSKillConnection guiConn in _guiSkillsConnections)
            {
                // Line ends are recomputed from the entries each time the screen is shown.
                guiConn.UpdateLinePositions();
            }
            
            base.Show();
        }

        private void OnSkillStateChanged(CaptainSkill skill)
        {
            foreach (GUICaptainSKillConnection guiConn in _guiSkillsConnections)
            {
                // A connection joins two skills, and it is skipped unless the changed skill sits
                // at either end.
                if (guiConn.CaptainSkillsID[0] != skill.CaptainSkillParams.CaptainSkillID
                    && guiConn.CaptainSkillsID[1] != skill.CaptainSkillParams.CaptainSkillID)
                {
                    continue;
                }

                // Lines are only switched to active here, never back, so a connection lights up as
                // soon as either of its skills is received.
                if (skill.ReceivedState.Value)
                {
                    guiConn.SetLineSpriteToActive(true);
                }
            }
        }

        private void OnSkillClick(CaptainSkill skill)
        {
            _captainSkillsHolder.TryToReceiveSkill(skill);
        }
        private void Dispose()
        {
            _disposables.ForEach(t => t.Dispose());
            _disposables.Clear();
        }
    }
}
