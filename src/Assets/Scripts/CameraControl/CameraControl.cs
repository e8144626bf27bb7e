/*
 * Runs an orbiting camera rig that follows a chosen camera point, reads mouse and keyboard input,
 * and turns it into rotation, zoom and changes of vertical rails. Init must run first: it saves
 * the culling mask, subscribes to the GUI encounter state, gives every camera point a starting
 * rotation and zoom, then switches to the default point and rails. Update only collects input into
 * rotation and rails velocities. LateUpdate applies rotation and zoom, then lets those velocities
 * decay. SwitchCameraPoint saves the outgoing point's rotation, zoom and rails and restores the
 * incoming point's, so the limits it sets are the ones the per-frame methods clamp against.
 */
using System;
using System.Linq;
using DG.Tweening;
using Encounters;
using Game;
using Quests;
using ShipPartsHiding;
using UniRx;
using UnityEngine;

namespace CameraControl
{
    public class CameraControl : MonoBehaviourCached
    {
        /// <summary>
        /// Raised at the end of every successful SwitchCameraPoint with the new point's ID. It is
        /// static, so listeners can subscribe without holding a reference to the rig.
        /// </summary>
        public static event Action<CameraPointID> OnSwitchedCameraPoint;

        /// <summary>
        /// Exposed read-only through HideAngle, as _zoomToHide is through ZoomToHide. Nothing in
        /// this class reads them itself.
        /// </summary>
        [SerializeField] private float hideAngle = 45;
        [SerializeField] private float _zoomToHide = 20;

        /// <summary>
        /// Stays null until the first SwitchCameraPoint. Assigning Value notifies subscribers, and
        /// several methods dereference Value without a null check, so they depend on Init having
        /// run.
        /// </summary>
        public ReactiveProperty<CameraPoint> CurrentCameraPoint { get; private set; } = new ReactiveProperty<CameraPoint>();

        [HeaderAttribute("References")]

        [SerializeField] private Camera _camera;
        /// <summary>
        /// On each point switch this is flagged to refresh visibility and given the new point's
        /// hide mode.
        /// </summary>
        [SerializeField] private ShipPartsHider _shipPartsHider;
        /// <summary>
        /// The child that zoom moves along its local z axis, always to (0, 0, -distance). Rotation
        /// and following act on the rig's own cachedTransform instead.
        /// </summary>
        [SerializeField] private Transform _cameraTransform;
        
        /// <summary>
        /// LockCameraToggle reparents the rig under one of these two, depending on the point's
        /// parenting mode.
        /// </summary>
        [SerializeField] private Transform ShipParent;
        [SerializeField] private Transform WorldParent;

        [SerializeField] private Transform _root;
        /// <summary>
        /// Replaced by the point transform only when switching to Maneuver or FreeLook. LateUpdate
        /// measures _angle against its forward.
        /// </summary>
        [SerializeField] private Transform _lookAt;

        private Transform _followTransform;

        /// <summary>
        /// _sensitivity multiplies the tilt, truck and jib speeds below.
        /// </summary>
        [HeaderAttribute("Params")]
        [Range(.1f,3)]
        [SerializeField] private float _sensitivity;
        /// <summary>
        /// Copied from the camera point settings on every switch.
        /// </summary>
        private float _currentTruckSensitivity;

        [HeaderAttribute("Speed")]
        [SerializeField] private float _truckSpeed = 1;
        [SerializeField] private float _tiltSpeed = 1;
        [SerializeField] private float _jibSpeed = 1;
        /// <summary>
        /// Not serialized, because each point switch overwrites it with that point's
        /// ZoomSensitivity. It scales the mouse scroll delta.
        /// </summary>
        private float _zoomSensitivity = 1;
        /// <summary>
        /// Used as the lerp factor toward zero per frame. For example, at 1 and 60 fps each frame
        /// keeps about 98% of the velocity.
        /// </summary>
        [SerializeField] private float _breakSpeed = 1;

        /// <summary>
        /// Length in seconds of a zoom ease. Once _zoomTimer passes it, OnZoom stops moving the
        /// camera until a scroll or a smooth point switch resets the timer.
        /// </summary>
        [SerializeField] private float _zoomTime = 6.0f;

        /// <summary>
        /// _zoomCurve maps the elapsed fraction of _zoomTime (0 to 1) to the lerp factor between
        /// the start and target zoom positions.
        /// </summary>
        [HeaderAttribute("Curves")]
        [SerializeField] private AnimationCurve _zoomCurve;

        [HeaderAttribute("Limits")]
        [SerializeField] private Vector2 _maxVelocity = new Vector2(1, 1);

        [SerializeField] private Vector2 _defaultRotationLimit = new Vector2(-80, 80);

        [SerializeField] private Vector2 _defaultZoomLimit = new Vector2(5, 100);

        /// <summary>
        /// The active limits as (min, max) pairs. A point switch sets them from the point settings,
        /// and in FreeLook they may be replaced by the vertical rails' limits.
        /// </summary>
        private Vector2 _currentRotationLimit_X;
        private Vector2 _currentRotationLimit_Y;
        private Vector2 _currentZoomLimit;

        /// <summary>
        /// OnRotate eases the rig's world y toward _targetCamPointY. OnZoom sets that target from
        /// the zoom, between the follow point's y and _camPointYOffset below it.
        /// </summary>
        private float _currentCamPointY;

        private float _targetCamPointY;
        private float _camPointYOffset = 10;

        [HeaderAttribute("TechParams")]
        [SerializeField] private float _horizontalRailsSpeedFactor = 0;
        [SerializeField] private AnimationCurve _horizontalRailsSpeedFactorCurve = AnimationCurve.Linear(0, 1, 1, 1);
        [SerializeField] private AnimationCurve _horizontalRailsYPosition;

        [HeaderAttribute("Camera points")]
        [SerializeField] private CameraPointID _defaultPointID;
        [SerializeField] private CameraPoint[] _cameraPoints;

        [HeaderAttribute("Vertical rails")]
        [SerializeField] private CameraVerticalRails[] _cameraVerticalRails;
        /// <summary>
        /// Index into _cameraVerticalRails used by Init.
        /// </summary>
        [SerializeField] [Range(0, 4)] private int _defaultVerticalLevel;

        /// <summary>
        /// Culling mask used while the GUI encounters report a non-world state.
        /// </summary>
        [SerializeField] private LayerMask _questCameraLayerMask;

        /// <summary>
        /// When its focused object has a RectTransform, the pointer is treated as over UI and mouse
        /// rotation, rails and zoom input are ignored.
        /// </summary>
        private MLInputModule _mlInputModule;

        /// <summary>
        /// Rails endpoints taken from the selected vertical rails. UpdateHorizontalRailsParams
        /// derives the length and height difference from them.
        /// </summary>
        private Transform _currentHorizontalRailsBack;
        private Transform _currentHorizontalRailsFront;
        private float _currentHorizontalRailsYDiff;

        /// <summary>
        /// Camera distance behind the rig along negative local z, clamped to _currentZoomLimit when
        /// it changes.
        /// </summary>
        private float _targetZoomValue = 20;

        /// <summary>
        /// The same rails index kept as both an int and the matching enum value.
        /// </summary>
        private int _currentVerticalRailsID;
        private CameraVerticalRailsID _currentCameraVerticalRailsID;

        /// <summary>
        /// Rotation is fed by the right mouse button, rails by the left. Both are decayed in
        /// LateUpdate.
        /// </summary>
        private Vector2 _currentVelocityRotation;
        private Vector2 _currentVelocityRails;

        private float _xRotationAxis;
        private float _yRotationAxis;
        private float _xRailsAxis;
        private float _yRailsAxis;
        /// <summary>
        /// Recomputed in LateUpdate. For example, back at z = -5 and front at z = 5 give a length
        /// of 10, so a position of z = 0 gives (0 + 5) / 10 = 0.5.
        /// </summary>
        private float _horizontalRailsCurrentPositionNormalized;
        private float _currentHorizontalRailsLength;

        /// <summary>
        /// Overwritten at the end of every OnInput, so cursorDelta is the mouse movement over one
        /// frame.
        /// </summary>
        private Vector3 lastMousePos;
        private Vector2 cursorDelta;

        private float _angle;

        private float _horizontalRailsCurrentZPosition;
        private float _horizontalRailsCurrentYPosition;
        
        private bool _isLocked;

        /// <summary>
        /// The culling mask captured in Init, so SwitchCameraCullingMask can restore it.
        /// </summary>
        private int _initialLayerMask;

        /// <summary>
        /// The rails index in use when the last point was left. Switching back to FreeLook restores
        /// it.
        /// </summary>
        private int _lastCameraVerticalRailsID;

        /// <summary>
        /// The last of Maneuver or FreeLook that was activated, which JumpToLastShipView returns
        /// to.
        /// </summary>
        private CameraPointID _lastShipViewPoint = CameraPointID.Maneuver;

        public Camera Camera => _camera;
        public Transform CameraTransform => _cameraTransform;

        public float HideAngle => hideAngle;
        public float ZoomToHide => _zoomToHide;
        public CameraPointID DefaultPointID => _defaultPointID;
        public CameraPoint[] CameraPoints => _cameraPoints;
        public CameraVerticalRailsID CurrentCameraVerticalRailsID => _currentCameraVerticalRailsID;

        public float TargetZoomValue => _targetZoomValue;

        public bool IsInitialized {get; private set; }

        /// <summary>
        /// Expects a GUIEncounters object in the scene, because the result of the search is
        /// subscribed to directly. Update and LateUpdate do nothing until IsInitialized is set at
        /// the end.
        /// </summary>
        public void Init()
        {
            _initialLayerMask = Camera.cullingMask;
            _guiEncounters = FindObjectOfType<Encounters.GUIEncounters>();
            _guiEncounters.OnGUIEncountersStateChanged += SwitchCameraCullingMask;
           
            _mlInputModule = FindObjectOfType<MLInputModule>();
            if (!_mlInputModule)
                Debug.LogError("Can't find MLInputModule");

            _lastCameraVerticalRailsID = _defaultVerticalLevel;

            foreach (var point in _cameraPoints)
            {
                // CurrentVisibilityMode is true only for points whose default is Visible.
                // SwitchCameraPoint passes its inverse to the hider.
                point.Settings.CurrentVisibilityMode = point.Settings.DefaultVisibility == DefaultVisibilityMode.Visible;
                // The saved rotation starts as the point's authored local rotation, so the first
                // visit to a point orients the rig that way.
                point.LastRotation = Quaternion.Euler(point.TransformPoint.localEulerAngles.x,
                                                      point.TransformPoint.localEulerAngles.y,
                                                      point.TransformPoint.localEulerAngles.z);

                // Zoom starts at the upper zoom limit, the farthest allowed distance.
                point.LastZoom = point.Settings.Limits.ZoomLimit.y;
            }

            // This must come before the checked SwitchVerticalRails call, which reads
            // CurrentCameraPoint.Value. That call reapplies the default level only if it is in
            // range and the point allows jib.
            SwitchCameraPoint(_defaultPointID);
            SwitchVerticalRails(_defaultVerticalLevel, true);

            IsInitialized = true;
        }

        /// <summary>
        /// Unity's object check skips the unsubscribe when Init never found a GUIEncounters.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (_guiEncounters)
                _guiEncounters.OnGUIEncountersStateChanged -= SwitchCameraCullingMask;
        }

        public void JumpToLastShipView()
        {
            SwitchCameraPoint(_lastShipViewPoint);
        }

        /// <summary>
        /// With doCheck, out-of-range ids and points without jib are ignored. For example, pressing
        /// up at the top index of a five-entry array asks for 5 and is rejected. Unchecked calls
        /// must pass a valid index.
        /// </summary>
        public void SwitchVerticalRails(int id, bool doCheck = true)
        {
            if (doCheck)
                if (id < 0 || id >= _cameraVerticalRails.Length || !CurrentCameraPoint.Value.Settings.JibEnabled)
                    return;

            _currentVerticalRailsID = id;
            _currentCameraVerticalRailsID = (CameraVerticalRailsID) _currentVerticalRailsID;

            var desiredVerticalRails = _cameraVerticalRails[id];

            // Rails limits override the point's limits only for FreeLook. Other points keep the
            // limits set in SwitchCameraPoint.
            if (CurrentCameraPoint.Value.Settings.ID == CameraPointID.FreeLook && desiredVerticalRails.OverrideLimitsSettings)
            {
                _currentRotationLimit_X = desiredVerticalRails.Limits.RotationLimitX;
                _currentRotationLimit_Y = desiredVerticalRails.Limits.RotationLimitY;
                _currentZoomLimit = desiredVerticalRails.Limits.ZoomLimit;
            }

            _currentHorizontalRailsBack = desiredVerticalRails.Back;
            _currentHorizontalRailsFront = desiredVerticalRails.Front;

            UpdateHorizontalRailsParams();
        }

        private void UpdateHorizontalRailsParams()
        {
            // Adds the absolute z values, so the result equals the endpoint distance only when
            // back and front sit on opposite sides of the origin. For example, -3 and 7 give 10.
            _currentHorizontalRailsLength = Mathf.Abs(_currentHorizontalRailsBack.localPosition.z) + Mathf.Abs(_currentHorizontalRailsFront.localPosition.z);
            _currentHorizontalRailsYDiff = Mathf.Abs(_currentHorizontalRailsBack.localPosition.y - _currentHorizontalRailsFront.localPosition.y);
        }

        /// <summary>
        /// Input is gathered here, and the movement is applied in LateUpdate after every Update has
        /// run, so the followed transform is already in its position for this frame.
        /// </summary>
        private void Update()
        {
            if (!IsInitialized)
                return;
            
            OnInput();
        }

        private void LateUpdate()
        {
            if (!IsInitialized)
                return;

            // Divides by the rails length, which is zero if both endpoints sit at z = 0.
            _horizontalRailsCurrentPositionNormalized = (_horizontalRailsCurrentZPosition + Mathf.Abs(_currentHorizontalRailsBack.localPosition.z)) / _currentHorizontalRailsLength;

            // Signed yaw around world up, in degrees from -180 to 180, between the look-at
            // direction and the camera direction.
            _angle = Vector3.SignedAngle(_lookAt.forward, _cameraTransform.forward, Vector3.up);

            // OnRotate runs before OnZoom, so it eases toward the y target that OnZoom set on the
            // previous frame.
            OnRotate();
            OnZoom();

            _currentVelocityRotation = Vector2.Lerp(_currentVelocityRotation, Vector2.zero, _breakSpeed * Time.deltaTime);
            _currentVelocityRails = Vector2.Lerp(_currentVelocityRails, Vector2.zero, _breakSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Returns false when the point is already current or its ID has no entry, and true
        /// otherwise. In the missing-ID case the current point's state has already been saved and
        /// every hidden renderer re-enabled before returning.
        /// </summary>
        public bool SwitchCameraPoint(CameraPointID cameraPointID)
        {
            if (CurrentCameraPoint.Value != null && CurrentCameraPoint.Value.Settings.ID == cameraPointID)
                return false;

            _currentVelocityRotation = Vector2.zero;
            _currentVelocityRails = Vector2.zero;

            _shipPartsHider.NeedToUpdateVisibility = true;

            // Re-enables what every point hides, then disables only what the new point hides, so
            // nothing stays hidden from an earlier point.
            foreach (var point in _cameraPoints)
            {
                foreach (var renderer in point.RenderersToHide)
                    renderer.enabled = true;

                foreach (var collider in point.CollidersToHide)
                    collider.enabled = true;
            }
            
            if(CurrentCameraPoint.Value != null)
            {
                // Stores where the outgoing point was left, so returning to it restores its
                // rotation, zoom and rails.
                CurrentCameraPoint.Value.LastRotation = cachedTransform.localRotation;
                CurrentCameraPoint.Value.LastZoom = _targetZoomValue;
                _lastCameraVerticalRailsID = _currentVerticalRailsID;
            }

            // Takes the first point with a matching ID. Later duplicates are never selected.
            CameraPoint desiredCameraPoint = _cameraPoints.FirstOrDefault(t => t.Settings.ID == cameraPointID);
            if(desiredCameraPoint == null)
            {
                Debug.LogError($"No {cameraPointID} entry");
                return false;
            }

            CurrentCameraPoint.Value = desiredCameraPoint;

            if (CurrentCameraPoint.Value != null)
            {
                foreach (var renderer in CurrentCameraPoint.Value.RenderersToHide)
                    renderer.enabled = false;

                foreach (var collider in CurrentCameraPoint.Value.CollidersToHide)
                    collider.enabled = false;
            }

            // Hide mode is the inverse of the point's current visibility flag.
            _shipPartsHider.ToggleHideMode(!desiredCameraPoint.Settings.CurrentVisibilityMode, false);
            // Ship-parented points lock the rig to the ship, and all others put it under the world
            // parent.
            LockCameraToggle(desiredCameraPoint.Settings.ParentingMode == CameraParentingMode.Ship);

            _currentRotationLimit_X = desiredCameraPoint.Settings.Limits.RotationLimitX;
            _currentRotationLimit_Y = desiredCameraPoint.Settings.Limits.RotationLimitY;
            _currentZoomLimit = desiredCameraPoint.Settings.Limits.ZoomLimit;

            _zoomSensitivity = desiredCameraPoint.Settings.ZoomSensitivity;
            _currentTruckSensitivity = desiredCameraPoint.Settings.TruckSensitivity;

            _followTransform = desiredCameraPoint.TransformPoint;

            if (cameraPointID == CameraPointID.Maneuver || cameraPointID == CameraPointID.FreeLook)
            {
                _lookAt = desiredCameraPoint.TransformPoint;
                _lastShipViewPoint = cameraPointID;
            }

            _targetZoomValue = CurrentCameraPoint.Value.LastZoom;

            // A smooth switch restarts the zoom ease from the current camera position toward the
            // saved zoom. Otherwise the zoom is clamped to the new limits and applied at once.
            if (desiredCameraPoint.Settings.SmoothZoomOnPointEnabling)
            {
                _zoomTimer = 0;
                _zoomFromPos = _cameraTransform.localPosition;
            }
            else
            {
                _targetZoomValue = Mathf.Clamp(_targetZoomValue, _currentZoomLimit.x, _currentZoomLimit.y);
                _cameraTransform.localPosition = new Vector3(0, 0, -_targetZoomValue);
            }

            cachedTransform.localRotation = CurrentCameraPoint.Value.LastRotation;

            // Snaps to the point. The next OnRotate keeps this x and z but replaces y with the
            // eased _currentCamPointY.
            cachedTransform.position = _followTransform.position;

            // FreeLook returns to the rails it last used, while other points use their configured
            // rails. The index is not range-checked here.
            SwitchVerticalRails(cameraPointID == CameraPointID.FreeLook ? _lastCameraVerticalRailsID : (int)desiredCameraPoint.Settings.VerticalRailsID, false);

            OnSwitchedCameraPoint?.Invoke(CurrentCameraPoint.Value.Settings.ID);


            return true;
        }

        /// <summary>
        /// Input counts only in Sailing and Battle. Mouse deltas are divided by the screen size.
        /// For example, a 192 px move on a 1920 px wide screen gives 0.1, and at a 0.016 s frame
        /// adds 0.0016 to the velocity.
        /// </summary>
        private void OnInput()
        {
            if (GameMode.Me.GameModeID != GameModeID.Sailing && GameMode.Me.GameModeID != GameModeID.Battle)
                return;

            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                lastMousePos = Input.mousePosition;

            if ((Input.GetMouseButton(1)))
            {
                // Right-drag rotation is ignored while the smooth rotation tween is active.
                if (_smoothRotationTweener == null || !_smoothRotationTweener.IsActive())
                    if (_mlInputModule.CurrentlyFocusedObject == null || _mlInputModule.CurrentlyFocusedObject.GetComponent<RectTransform>() == null)
                    {
                        cursorDelta = Input.mousePosition - lastMousePos;
                        cursorDelta.x = cursorDelta.x / Screen.width;
                        cursorDelta.y = cursorDelta.y / Screen.height;

                        // Adds up the total normalized cursor travel. When it reaches 1, OnRotate
                        // tries to advance the rotate-camera quest step.
                        _rotateCameraGoal += Mathf.Abs(cursorDelta.x) + Mathf.Abs(cursorDelta.y);

                        _currentVelocityRotation.x += Mathf.Clamp(cursorDelta.x * Time.deltaTime, -1f, 1f);
                        _currentVelocityRotation.y -= Mathf.Clamp(cursorDelta.y * Time.deltaTime, -1f, 1f);
                    }
            }
            if (Input.GetMouseButton(0))
            {
                if (_mlInputModule.CurrentlyFocusedObject == null || _mlInputModule.CurrentlyFocusedObject.GetComponent<RectTransform>() == null)
                {
                    cursorDelta = Input.mousePosition - lastMousePos;
                    cursorDelta.x = cursorDelta.x / Screen.width;
                    cursorDelta.y = cursorDelta.y / Screen.height;

                    _currentVelocityRails.x += Mathf.Clamp(cursorDelta.x * Time.deltaTime, -1f, 1f);
                    _currentVelocityRails.y -= Mathf.Clamp(cursorDelta.y * Time.deltaTime, -1f, 1f);
                }
            }

            // Arrow keys step the rails index by one and go through the checked path, so they stop
            // at either end and do nothing where jib is disabled.
            if (Input.GetKeyDown(KeyCode.UpArrow))
                SwitchVerticalRails(_currentVerticalRailsID + 1);

            if (Input.GetKeyDown(KeyCode.DownArrow))
                SwitchVerticalRails(_currentVerticalRailsID - 1);

            lastMousePos = Input.mousePosition;
        }

        /// <summary>
        /// The pitch is read before reparenting. The rig is then given that pitch, its new local
        /// yaw and zero roll.
        /// </summary>
        private void LockCameraToggle(bool v)
        {
            _isLocked = v;

            var x = cachedTransform.localEulerAngles.x;

            cachedTransform.SetParent(_isLocked ? ShipParent : WorldParent);
            cachedTransform.localRotation = Quaternion.Euler(x, cachedTransform.localEulerAngles.y, 0);
        }

        private float TiltSpeedByCurve => RotationTiltSpeed;

        private float TruckSpeedByCurve => RotationTruckSpeed;

        private float RotationTiltSpeed => _tiltSpeed * _sensitivity;
        private float RotationTruckSpeed => _truckSpeed * _sensitivity;

        private float JibSpeed => _jibSpeed * _sensitivity;
        /// <summary>
        /// Zero unless the current point uses rails.
        /// </summary>
        private float HorizontalRailsSpeed => _truckSpeed * _currentTruckSensitivity * (CurrentCameraPoint.Value.Settings.UseRails ? 1 : 0);

        private float _mouseZoomValue = 0;
        private float _zoomTimer = 0;
        private Vector3 _zoomFromPos;

        /// <summary>
        /// Skipped in Ink mode. Scrolling up is subtracted, which moves the camera closer. For
        /// example, a target of 20, scroll 1 and sensitivity 10 gives 10, then the zoom limits
        /// clamp it.
        /// </summary>
        private void OnZoom()
        {
            if (GameMode.Me.GameModeID == GameModeID.Ink)
                return;


            if (_mlInputModule.CurrentlyFocusedObject == null || _mlInputModule.CurrentlyFocusedObject.GetComponent<RectTransform>() == null)
            {
                _mouseZoomValue = Input.mouseScrollDelta.y * _zoomSensitivity;
                _zoomCameraGoal += _mouseZoomValue;
                
                // The signed scroll total must reach 2. If the quest step does not complete, the
                // counter restarts at 0 and another 2 is needed.
                if(_zoomCameraGoal >= 2 && !_zoomCameraGoalCompleted)
                {
                    _zoomCameraGoalCompleted = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_ZoomCamera);
                    if (!_zoomCameraGoalCompleted)
                        _zoomCameraGoal = 0;
                }
            }
            else
                _mouseZoomValue = 0;

            if(_mouseZoomValue != 0)
            {
                // Any scroll restarts the ease from the camera's present position, so easing stays
                // continuous when scrolling mid-ease.
                _targetZoomValue = Mathf.Clamp(_targetZoomValue - _mouseZoomValue, _currentZoomLimit.x, _currentZoomLimit.y);
                _zoomTimer = 0;
                _zoomFromPos = _cameraTransform.localPosition;
            }

            if (_zoomTimer <= _zoomTime)
            {
                _cameraTransform.localPosition = Vector3.Lerp(_zoomFromPos, new Vector3(0, 0, -_targetZoomValue), _zoomCurve.Evaluate(_zoomTimer / _zoomTime));
                _zoomTimer += Time.deltaTime;
            }

            if (Math.Abs(_cameraTransform.localPosition.z - _targetZoomValue) < 1E-04f)
                _mouseZoomValue = 0;

            // Far zoom keeps the follow point's y, and near zoom lowers the target by
            // _camPointYOffset. For example, with limits 5 to 100, zoom 5 gives y - 10 and zoom
            // 100 gives y.
            _targetCamPointY = Mathf.Lerp(_followTransform.position.y, _followTransform.position.y - _camPointYOffset, 1 - Mathf.InverseLerp(_currentZoomLimit.x, _currentZoomLimit.y, _targetZoomValue));
        }

        /// <summary>
        /// Horizontal velocity changes yaw and vertical velocity changes pitch, each clamped to the
        /// active limits. Roll is always set to zero.
        /// </summary>
        private void OnRotate()
        {
            _xRotationAxis = Mathf.Abs(_currentVelocityRotation.x) > 0 ? _currentVelocityRotation.x : 0;
            _yRotationAxis = Mathf.Abs(_currentVelocityRotation.y) > 0 ? _currentVelocityRotation.y : 0;

            _xRailsAxis = Mathf.Abs(_currentVelocityRails.x) > 0 ? _currentVelocityRails.x : 0;
            _yRailsAxis = Mathf.Abs(_currentVelocityRails.y) > 0 ? _currentVelocityRails.y : 0;

            // Example: a local yaw of 350 plus 0 becomes -10 after wrapping, which lies inside -80
            // to 80 and is kept.
            var targetYEuler = ClampAngleBetweenMinAndMax(
                                                  cachedTransform.localEulerAngles.y + (_xRotationAxis * RotationTruckSpeed),
                                                  _currentRotationLimit_Y.x,
                                                  _currentRotationLimit_Y.y);

            cachedTransform.localRotation = Quaternion.Euler(
                ClampAngleBetweenMinAndMax(cachedTransform.localEulerAngles.x + (_yRotationAxis * TiltSpeedByCurve),
                                                  _currentRotationLimit_X.x,
                                                  _currentRotationLimit_X.y),
                targetYEuler
                , 0);

            _yRotationAxis *= TiltSpeedByCurve;

            // Uses deltaTime as the lerp factor, so height follows zoom gradually instead of
            // snapping.
            _currentCamPointY = Mathf.Lerp(_currentCamPointY, _targetCamPointY, Time.deltaTime);

            // Follows the point's x and z exactly, with only y eased.
            cachedTransform.position = new Vector3(_followTransform.position.x, _currentCamPointY, _followTransform.position.z);

            if(_rotateCameraGoal >= 1 && !_rotateCameraGoalCompleted)
            {
                _rotateCameraGoalCompleted = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_RotateCamera);
                if (!_rotateCameraGoalCompleted)
                    _rotateCameraGoal = 0;
            }
        }

        private DG.Tweening.Tweener _smoothRotationTweener;

        private float _rotateCameraGoal = 0;
        private bool _rotateCameraGoalCompleted = false;

        private float _zoomCameraGoal = 0;
        private bool _zoomCameraGoalCompleted = false;

        private bool _sailsCameraPointGoalCompleted = false;

        /// <summary>
        /// Moves the world parent onto the ship and turns it to the ship's heading projected onto
        /// the horizontal plane, so ship pitch and roll are dropped.
        /// </summary>
        public void AlignWorldParentToShip()
        {
            WorldParent.position = ShipParent.position;
            WorldParent.rotation =  Quaternion.LookRotation(Vector3.ProjectOnPlane(ShipParent.forward, Vector3.up));
        }

        /// <summary>
        /// Wraps Unity's 0 to 360 euler values into a signed range before clamping. Values above
        /// 180 lose 360, and values below -360 gain 360.
        /// </summary>
        private float ClampAngleBetweenMinAndMax(float angle, float min, float max)
        {
            if (angle < -360f)
                angle += 360f;

            if (angle > 180f)
                angle -= 360f;

            return Mathf.Clamp(angle, min, max);
        }

        private Encounters.GUIEncounters _guiEncounters;

        #region Culling mask
        /// <summary>
        /// True restores the mask saved in Init, and false switches to the quest mask.
        /// </summary>
        public void SwitchCameraCullingMask(bool world)
        {
            Camera.cullingMask = world ? _initialLayerMask : _questCameraLayerMask;
        }

        #endregion
    }

    /// <summary>
    /// Pairs a scene transform with shared settings, plus runtime LastRotation and LastZoom that
    /// SwitchCameraPoint saves and restores.
    /// </summary>
    [Serializable]
    public class CameraPoint
    {
        public string DisplayName;
        public CameraPointSettings Settings;

        public Quaternion LastRotation { get; set; }
        public float LastZoom { get; set; }

        [SerializeField] private Transform _transformPoint;
        [SerializeField] private Renderer[] _renderersToHide;
        [SerializeField] private Collider[] _collidersToHide;

        public Transform TransformPoint => _transformPoint;

        public Renderer[] RenderersToHide => _renderersToHide;
        public Collider[] CollidersToHide => _collidersToHide;
    }

    /// <summary>
    /// One height level of the rig: back and front endpoints, with optional limits for FreeLook.
    /// </summary>
    [Serializable]
    public class CameraVerticalRails
    {
        [SerializeField] private Transform _back;
        [SerializeField] private Transform _front;


        public bool OverrideLimitsSettings = true;
        public CameraLimitsSettings Limits;//if OverrideLimitsSettings = false, then camera point settings will be used instead of this

        [NonSerialized]
        public bool LastValuesAreSet;


        public Transform Back => _back;
        public Transform Front => _front;
    }

    /// <summary>
    /// Each Vector2 is a (min, max) pair. Init also uses the y of ZoomLimit as a point's starting
    /// zoom.
    /// </summary>
    [CreateAssetMenu(menuName = "Camera/Limits settings")]
    public class CameraLimitsSettings : ScriptableObject
    {
        [SerializeField] private Vector2 _zoomLimit;
        [SerializeField] private Vector2 _rotationLimit_X;
        [SerializeField] private Vector2 _rotationLimit_Y;

        public Vector2 ZoomLimit => _zoomLimit;
        public Vector2 RotationLimitX => _rotationLimit_X;
        public Vector2 RotationLimitY => _rotationLimit_Y;
    }

    /// <summary>
    /// An asset shared by reference, so runtime state such as CurrentVisibilityMode lives on the
    /// asset, not on the point.
    /// </summary>
    [CreateAssetMenu(menuName = "Camera/Point settings")]
    public class CameraPointSettings : ScriptableObject
    {
        [SerializeField] private CameraPointID _id;
        [SerializeField] private CameraVerticalRailsID _verticalRailsID;
        [SerializeField] private CameraParentingMode _parentingMode;
        [SerializeField] private float _defaultYEuler;

        [SerializeField] private DefaultVisibilityMode _defaultVisibility;
        /// <summary>
        /// Not serialized. Init sets it from _defaultVisibility.
        /// </summary>
        public bool CurrentVisibilityMode { get; set; }

        public CameraLimitsSettings Limits;

        [SerializeField] private bool _jibEnabled = false;

        [SerializeField] private KeyCode _hotkeyToSwitch = KeyCode.None;

        [SerializeField] private float _zoomSensitivity = 10;
        [SerializeField] private float _truckSensitivity = 0.5f;

        [SerializeField] private bool _useRails = false;

        public bool RotationDisabled = false;

        [SerializeField] private bool _smoothZoomOnPointEnabling = false;
        [SerializeField] private bool _smoothRotateOnPointEnabling = false;

        public CameraPointID ID => _id;
        public CameraVerticalRailsID VerticalRailsID => _verticalRailsID;
        public CameraParentingMode ParentingMode => _parentingMode;
        public float DefaultYEuler => _defaultYEuler;
        public DefaultVisibilityMode DefaultVisibility => _defaultVisibility;
        
        public bool JibEnabled => _jibEnabled;
        public KeyCode HotkeyToSwitch => _hotkeyToSwitch;
        public float ZoomSensitivity => _zoomSensitivity;
        public float TruckSensitivity => _truckSensitivity;
        public bool UseRails => _useRails;
        public bool SmoothZoomOnPointEnabling => _smoothZoomOnPointEnabling;
        public bool SmoothRotateOnPointEnabling => _smoothRotateOnPointEnabling;
    }
}
