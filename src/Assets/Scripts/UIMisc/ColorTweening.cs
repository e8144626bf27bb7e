/*
 * Makes an Image pulse between two colors. Awake sets the start color and hides the image.
 * StartTween shows it and loops a linear yoyo to _to forever. StopTween kills the image's tweens
 * and hides it, leaving the color where it stopped, and the next StartTween yoyos back to that
 * color.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UIMisc
{
    [RequireComponent(typeof(Image))]
    public class ColorTweening : MonoBehaviour
    {
        [SerializeField] private Color _from = Color.white;
        [SerializeField] private Color _to = Color.green;
        [SerializeField] private float _duration = 1f;

        private Image _image;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _image.color = _from;
            _image.enabled = false;
        }

        public void StartTween()
        {
            _image.enabled = true;
            this._image.DOColor(this._to, this._duration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        public void StopTween()
        {
            this._image.DOKill();
            _image.enabled = false;
        }
    }
}
