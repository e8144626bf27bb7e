/*
 * A floating text element with a fixed lifetime. Init sets its target transform, text, color and
 * font scale and works out the total drift offset; the owner then calls Do once per frame to
 * advance its age, apply scale and expose normalized progress. The owner does the positioning,
 * using TargetPosOffset times LifeTimeNormalized, and destroys the element once IsDead is true.
 */
using TMPro;
using UnityEngine;

namespace UIEventsTasks
{
    public class GUIEvent : GUITempElement
    {
        [SerializeField] private CanvasGroup     _canvasGroup;
        [SerializeField] private AnimationCurve  _scaleCurve     = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        [SerializeField] private Vector3         _moveSpeed      = Vector3.up;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private float           _lifeTime;
        private                  float           _lifeTimeAccumulated;

        private Vector3 _zoomScaleValue = Vector3.one;

        public TextMeshProUGUI Text => _text;

        /// <summary>
        /// A _lifeTime of 0 makes the element dead after its first Do.
        /// </summary>
        public bool IsDead => _lifeTimeAccumulated >= _lifeTime;

        /// <summary>
        /// For example, a _lifeTime of 2 with 0.5 seconds accumulated gives 0.25.
        /// </summary>
        private float _lifeTimeNormalized => _lifeTimeAccumulated / _lifeTime;
        public float LifeTimeNormalized => _lifeTimeNormalized;

        public Vector3       TargetPosOffset { get; private set; }
        public Transform     WorldTransform  { get; private set; }
        public RectTransform CachedTransform { get; private set; }

        public Vector3 LastConfirmedWorldPosition { get; protected set; }


        private void Awake()
        {
            CachedTransform = GetComponent<RectTransform>();
            _canvasGroup.SetVisibility( false );
        }

        public void Init( Transform worldTransform, string text, Color color, float fontSizeModifier = 1f )
        {
            WorldTransform = worldTransform;
            _text.text     = text;
            _text.color    = color;
            // This multiplies rather than assigns, so a prefab size of 36 with modifier 6 becomes
            // 216, and each further Init compounds the change.
            _text.fontSize *= fontSizeModifier;

            // Total drift over the whole life: a lifetime of 2 with speed (0,1,0) gives (0,2,0).
            TargetPosOffset = _lifeTime * _moveSpeed;
        }

        public void SetScaleFactor( float v ) { _zoomScaleValue = Vector3.one * v; }

        public void Do( float deltaTime )
        {
            // Calls SetVisibility(true) whenever the group's interactable flag is false, undoing
            // the hidden state set in Awake.
            if ( !_canvasGroup.interactable )
                _canvasGroup.SetVisibility( true );
            _lifeTimeAccumulated               += deltaTime;
            // The owner's zoom scale is multiplied by the curve at the current age; the default
            // flat curve leaves the scale at the zoom factor.
            CachedTransform.localScale          =  _zoomScaleValue * _scaleCurve.Evaluate( _lifeTimeNormalized );
            // Records the RectTransform position after each step; the owner uses it for the
            // distance check once WorldTransform is gone.
            LastConfirmedWorldPosition          =  CachedTransform.position;
        }
    }
}
