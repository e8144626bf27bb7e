/*
 * Highlights the journal button while GUICaptainJournal is shown, listening only while enabled.
 * Init calls base.Init first because the lookup reads _overlayManager; _captainJournal stays null
 * when no CaptainJournal entry holds a GUICaptainJournal.
 */
using System.Linq;
using Overlay;
using Quests;

namespace GUISidePanel
{
    public class OpenCaptainJournal : GUISidePanel.WindowToggleButton
    {
        private GUICaptainJournal _captainJournal;
        
        public override void Init()
        {
            base.Init();
            _captainJournal = _overlayManager.Windows.FirstOrDefault(t => t.WindowID == WindowID.CaptainJournal)?.Window as GUICaptainJournal;
        }

        private void OnEnable()
        {
            GUICaptainJournal.OnShown += OnButtonEffectActive;
            GUICaptainJournal.OnHidden += OnButtonEffectDisabled;
        }
        private void OnDisable()
        {
            GUICaptainJournal.OnShown -= OnButtonEffectActive;
            GUICaptainJournal.OnHidden -= OnButtonEffectDisabled;
        }
    }
}
