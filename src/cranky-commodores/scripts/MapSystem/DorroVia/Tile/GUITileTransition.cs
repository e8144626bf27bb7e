/*
 * Runs a full-screen fade. FadeIn sets a caption, blocks raycasts and fades a canvas group to
 * opaque. OnFadedIn then runs the caller's callback, waits, and hands off to OnFadedOut, which
 * lets clicks through again and fades back to transparent. Every tween uses DOTween with
 * SetUpdate(true), so the fades run on unscaled time and still play while Time.timeScale is zero.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Tile {
    public class GUITileTransition : MonoBehaviour {
        [SerializeField]
        private float _fadeInTime = 2;
        [SerializeField]
        private float _fadeOutTime = 2;
        [SerializeField]
        private float _waitInFadeTime = 1;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        private float _waitInFadeTimeCum;
        private Color _defaultColor;
        private Color _fadeColor;
        private Action OnFadedInCallback;
        
        /// <summary>
        /// Starts transparent, click-through and with an empty caption, so nothing shows until
        /// FadeIn is called.
        /// </summary>
        private void Start() {
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = false;
            _text.text = "";
        }

        public void FadeIn(Action callback, string text, bool fadeOut = true) {
            _text.text = text;
            OnFadedInCallback = callback;
            _canvasGroup.blocksRaycasts = true;
            // The callback is stored instead of being passed along, because OnFadedIn is attached
            // as a method group and reads it only when the fade completes.
            _canvasGroup.DOFade(1, _fadeInTime).SetUpdate(true).OnComplete(OnFadedIn);
        }

        private void OnFadedIn() {
            OnFadedInCallback();
            // This tween only serves as a timer: whatever its start value, it lasts
            // _waitInFadeTime seconds (1 second with the default) before the fade-out starts.
            DOTween.To(() => _waitInFadeTimeCum, t => _waitInFadeTimeCum = t, _waitInFadeTime, _waitInFadeTime).SetUpdate(true).OnComplete(() => {
                OnFadedOut();
            });
        }

        private void OnFadedOut() {
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.DOFade(0, _fadeOutTime).SetUpdate(true);
        }
    }
}
