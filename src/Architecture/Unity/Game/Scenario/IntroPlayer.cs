/*
 * Plays a sequence of slides, each a pair of images with one or more text lines, on an intro
 * canvas. Play switches the game mode to Intro and starts at the first slide. ToNextSlide,
 * PlaySlide and NextTextOnSlide then step through slide and text indices, advancing one line per
 * NextTextOnSlide call, which Update also makes on the space key. When the slides run out, the
 * canvas is hidden and the completion callback runs. SkipAll jumps to that end, and the hover
 * methods only scale the two buttons.
 */
namespace Scenario
{
    using System;
    using DG.Tweening;
    using Game;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class IntroPlayer : MonoBehaviour
    {
        public bool UseIntro;
        [SerializeField]
        Canvas _canvas;
        [SerializeField]
        Image _colouredImage;
        [SerializeField]
        Image _lineImage;
        [SerializeField]
        TextMeshProUGUI _text;

        Slide[] _slides;
        Action _onComplete;
        Tweener _slideImageTweener;
        int _currentSlideIndex;
        int _currentSlideTextIndex;

        [SerializeField]
        RectTransform _continueRect, _skipAllRect;
        [SerializeField]
        Color _visibleColor;
        [SerializeField]
        Color _transparentColor;
        [SerializeField]
        Color _intermedColor;

        /// <summary>
        /// Durations in seconds for the DOTween colour fades.
        /// </summary>
        float _fadeInImageTime = 4, _fadeOutImageTime = 1;

        public void Play(Slide[] slides, Action onComplete)
        {
            // With the intro off or no slides, the callback runs immediately and the game mode is
            // left unchanged.
            if (!UseIntro || slides == null)
            {
                onComplete();
                return;
            }

            GameMode.Me.SwitchGameMode(GameModeID.Intro);
            _canvas.enabled = true;
            _currentSlideIndex = 0;
            _slides = slides;
            _onComplete = onComplete;
            ToNextSlide();
        }

        private void Update()
        {
            // Input is read only while the mode is Intro; nothing in this class switches the mode
            // back.
            if (GameMode.Me.GameModeID == GameModeID.Intro)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    NextTextOnSlide();
                }
            }
        }

        void ToNextSlide()
        {
            // This is the single exit point: both normal progress and SkipAll finish here.
            if (_currentSlideIndex >= _slides.Length)
            {
                _canvas.enabled = false;
                _onComplete();
                return;
            }

            PlaySlide(_slides[_currentSlideIndex]);
        }

        void PlaySlide(Slide slide)
        {
            _currentSlideTextIndex = 0;
            // A slide with no text is skipped before its images are touched.
            if (slide.Texts.Length == 0)
            {
                NextSlide();
                return;
            }

            _colouredImage.sprite = slide.Coloured;
            _lineImage.sprite = slide.LineArt;
            // Both images start transparent, and then the coloured image fades in over
            // _fadeInImageTime seconds.
            _colouredImage.color = _transparentColor;
            _lineImage.color = _transparentColor;
            _colouredImage.DOColor(_visibleColor, _fadeInImageTime);
            NextTextOnSlide();
        }

        public void NextTextOnSlide()
        {
            if (_currentSlideTextIndex >= _slides[_currentSlideIndex].Texts.Length)
            {
                NextSlide();
                return;
            }

            // Stage by line: the first line fades the coloured image in (repeating the fade from
            // PlaySlide), the second shows the line art at once, and the third fades the coloured
            // image out, leaving only the line art. Later lines leave the images as they are.
            switch (_currentSlideTextIndex)
            {
                case 0:
                    _colouredImage.DOColor(_visibleColor, _fadeInImageTime);
                    break;
                case 1:
                    _lineImage.color = _visibleColor;
                    break;
                case 2:
                    _colouredImage.DOColor(_transparentColor, _fadeInImageTime);
                    break;
            }

            // The post-increment makes the next call show the following line; a null entry shows
            // empty text.
            _text.text = _slides[_currentSlideIndex].Texts[_currentSlideTextIndex++] ?? "";
        }

        void NextSlide()
        {
            _currentSlideIndex++;
            ToNextSlide();
        }

        public void SkipAll()
        {
            // Setting the index past the end makes ToNextSlide finish the intro; Play must have
            // run first so _slides is set.
            _currentSlideIndex = _slides.Length;
            ToNextSlide();
        }

        public void HoverContinue()
        {
            _continueRect.localScale = Vector3.one * 1.1f;
        }

        public void UnhoverContinue()
        {
            _continueRect.localScale = Vector3.one;
        }

        public void HoverSkipAll()
        {
            _skipAllRect.localScale = Vector3.one * 1.1f;
        }

        public void UnhoverSkipAll()
        {
            _skipAllRect.localScale = Vector3.one;
        }
    }
}
