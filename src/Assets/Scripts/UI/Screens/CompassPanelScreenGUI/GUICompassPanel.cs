/*
 * Drives the sailing HUD compass. Init resolves the camera, motor and sails components from the
 * ship refs and subscribes to sails-state changes and to the quest holder's first scenario, which
 * hides or shows the panel during tutorial steps. Until Init sets _isInitiated, Update does
 * nothing. Afterwards, each frame it rotates the compass and wind arrow and writes the speed, and
 * once per second it rebuilds the tooltip parameters.
 */
using Quests;
using Ship;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Weather;
using Wind = Weather.Wind;

public class GUICompassPanel : ScreenGUI
{
    [SerializeField] private RectTransform _compass;
    [SerializeField] private RectTransform _windAngleRect;
    [SerializeField] private TextMeshProUGUI _shipSpeed;
    [SerializeField] private Image _speedPB;
    [SerializeField] private Tooltip _tooltip;
    [SerializeField] private StatusEffect_NoSteering _noSteeringStatusEffect;

    [SerializeField] private Image _sailsState;
    [SerializeField] private Sprite _sailsStateNone;
    [SerializeField] private Sprite _sailsStateHalf;
    [SerializeField] private Sprite _sailsStateFull;
    [SerializeField] private Image _sailsStatePB;
    [SerializeField] private Tooltip _sailsStateTooltip;

    private WeatherManager _weather;
    private PlayerShipRefs _shipRefs;
    private CameraControl.CameraControl _cameraControl;
    private PlayerShipMotor _playerShipMotor;
    private PlayerShipSails _playerShipSails;

    /// <summary>
    /// Latches true once the hover-compass tutorial step reports completion, after which OnHover
    /// stops calling the quest accessor.
    /// </summary>
    private bool _goalCompleted_HoverCompass = false;
    private float _tooltipUpdateTimer = 0f;
    private float _tooltipUpdateFreq = 1.0f;

    private bool _isInitiated = false;

    public void Init(WeatherManager weatherManager, PlayerShipRefs playerShipRefs)
    {
        _weather = weatherManager;
        _shipRefs = playerShipRefs;
        
        _cameraControl = _shipRefs.Get<CameraControl.CameraControl>();
        _playerShipMotor = _shipRefs.Get<PlayerShipMotor>();
        _playerShipSails = _shipRefs.Get<PlayerShipSails>();

        _playerShipSails.CurrentSailsRaisedStateID.Subscribe(OnSailsStateIDChanged).AddTo(this);

        _noSteeringStatusEffect.Init(_shipRefs);

        // Requires a QuestsHolder to exist in the scene at Init time.
        FindObjectOfType<QuestsHolder>().CurrentFirstQuestScenario.Subscribe(OnCurrentFirstQuestScenarioChanged).AddTo(this);

        _isInitiated = true;
    }

    private void OnCurrentFirstQuestScenarioChanged(QuestScenario questScenario)
    {
        // A null scenario is ignored. TTR_HoverOver hides the panel and TTR_SetSails shows it;
        // other IDs leave visibility as is.
        if (questScenario == null) return;

        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_HoverOver)
        {
            Hide();
        }

        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_SetSails)
        {
            Show();
        }
    }

    public void OnHover()
    {
        if (_goalCompleted_HoverCompass)
        {
            return;
        }
        _goalCompleted_HoverCompass = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_HoverOverCompass);
    }

    private void Update()
    {
        if (!_isInitiated)
        {
            return;
        }

        if (_shipRefs)
        {
            if (_shipRefs.EntityTransform)
            {
                // The ship's forward is flattened onto the horizontal plane and measured against
                // world forward around the down axis; a ship facing world +X gives +90, applied as
                // the compass Z rotation.
                var rot = Vector3.SignedAngle(Vector3.ProjectOnPlane(_shipRefs.EntityTransform.forward, Vector3.up), Vector3.forward, Vector3.down);
                _compass.localRotation = Quaternion.Euler(0, 0, rot);
            }
        }

        if (_cameraControl)
        {
            // The wind angle is truncated to an integer and negated for the arrow's Z rotation.
            var angle = (int)_weather.CurrentWind.Angle;
            _windAngleRect.transform.localRotation = Quaternion.Euler(0, 0, -angle);
        }
        
        if (_playerShipMotor)
        {
            _shipSpeed.text = $"{_playerShipMotor.FakeCurrentShipSpeed:F0}";
            _speedPB.fillAmount = _playerShipMotor.FakeCurrentShipSpeed / _playerShipMotor.FakeMaxShipSpeedWithoutSailsStateBeltetor;
        }

        _tooltipUpdateTimer += Time.deltaTime;
        if (_tooltipUpdateTimer >= _tooltipUpdateFreq)
        {
            // Resetting to 0 rather than subtracting drops the overshoot, so refreshes come at
            // least a second apart.
            _tooltipUpdateTimer = 0;
            UpdateTooltip();
        }
    }

    /// <summary>
    /// Parameters in fixed order: current wind direction, strength and minutes; next wind direction
    /// and strength; current speed; max speed with " - anchored" when sails are None; turn speed.
    /// Strength is scaled by 0.2 and floored, so 37 becomes 7.
    /// </summary>
    private void UpdateTooltip()
    {
        var currentDurationMinutes = _weather.CurrentWindDuration / 60 + 1;
        var nextWind = _weather.GetNextWindData().Wind;

        _tooltip.TooltipData.BodyTextParameters = new[]
        {
            GetWindDirectionString(_weather.CurrentWind),
            $"{Mathf.FloorToInt(_weather.CurrentWind.Strength * 0.2f)}",
            $"{currentDurationMinutes}",
            GetWindDirectionString(nextWind),
            $"{Mathf.FloorToInt(nextWind.Strength * 0.2f)}",
            $"{_playerShipMotor.FakeCurrentShipSpeed:F0}",
            $"(max {_playerShipMotor.FakeMaxShipSpeed}{(_playerShipSails.CurrentSailsRaisedStateID.Value == SailsRaisedStateID.None ? " - anchored" : "")})",
            $"Turn speed {_playerShipMotor.TurnSpeed}",
        };
    }
    
    private string GetWindDirectionString(Wind w)
    {
        // Normalises angles from -360 up into 0..359, then adds 22 so each 45-degree sector is
        // centred on its point. For example, 350 gives 12, which is N; 100 gives 122, which is E;
        // -30 gives 352, which is NW.
        int windAngle = ((int)w.Angle + 360) % 360;
        windAngle = (windAngle + 22) % 360;
        switch (windAngle / 45)
        {
            case 0:
                return "N";
            case 1:
                return "NE";
            case 2:
                return "E";
            case 3:
                return "SE";
            case 4:
                return "S";
            case 5:
                return "SW";
            case 6:
                return "W";
            default:
                return "NW";
        }
    }

    /// <summary>
    /// Runs on every sails-state change, setting the sprite, tooltip and a bar of 0, 0.5 or 1 for
    /// None, First and Second; other IDs change nothing.
    /// </summary>
    private void OnSailsStateIDChanged(SailsRaisedStateID stateID)
    {
        switch (stateID)
        {
            case SailsRaisedStateID.None:
                _sailsState.sprite = _sailsStateNone;
                _sailsStateTooltip.TooltipData.Body = $"Anchored\nThe ship won't move at that speed";
                _sailsStatePB.fillAmount = 0f;
                break;
            case SailsRaisedStateID.First:
                _sailsState.sprite = _sailsStateHalf;
                _sailsStateTooltip.TooltipData.Body = $"Upwind mode\nThis mode gives the most speed when you are moving upwind.";
                _sailsStatePB.fillAmount = 0.5f;
                break;
            case SailsRaisedStateID.Second:
                _sailsState.sprite = _sailsStateFull;
                _sailsStateTooltip.TooltipData.Body = "Downwind mode\nThis mode gives the most speed when you are moving downwind.";
                _sailsStatePB.fillAmount = 1f;
                break;
        }
    }
}
