/*
 * Shows the steering status of the player's ship and explains it in a tooltip. Init reads the
 * rudder state and finds the helm workplace through the entity refs. Update then follows the
 * rudder one frame late and rewrites the tooltip every frame. While steering is off, the tooltip
 * says whether a helmsman is missing or what the assigned one is doing.
 */
using UnityEngine;
using UnityEngine.UI;
using Workplaces;

public class StatusEffect_NoSteering : MonoBehaviour
{
    [SerializeField] private Image _imageRef;
    [SerializeField] private Image _rotationIsAvailable;
    [SerializeField] private Tooltip _tooltip;

    private bool _initialized;

    private bool _isActive;
    /// <summary>
    /// Rudder state seen on the previous frame, used to ignore changes that last a single frame.
    /// </summary>
    private bool _wasActiveLastFrame;

    private Ship.PlayerShipMotor _playerShipMotor;
    private Workplace _helm;

    public void Init(Ship.EntityRefs entityRefs)
    {
        _playerShipMotor = entityRefs.Get<Ship.PlayerShipMotor>();
        var workplacesRegistry = entityRefs.Get<WorkplacesRegistry>();
        _helm = workplacesRegistry.GetWorkplaceByID(WorkplaceID.SteeringWheelControlling);
        
        _isActive = ShouldBeActive();
        SetVisuals();
        
        _initialized = true;
    }
    
    public void Update()
    {
        if (!_initialized) return;

        var shouldBeActive = ShouldBeActive();
        // With booleans this toggles only when the rudder state differed from _isActive on both
        // this frame and the last, so a one-frame change is ignored and a lasting one is applied a
        // frame late.
        if (_isActive != shouldBeActive && _isActive != _wasActiveLastFrame)
        {
            ToggleState();
        }

        _wasActiveLastFrame = shouldBeActive;

        UpdateTooltip();
    }

    private bool ShouldBeActive()
    {
        return _playerShipMotor.Rudder.CanRotateRudder;
    }

    public void ToggleState()
    {
        _isActive = !_isActive;
        SetVisuals();
    }

    private void SetVisuals()
    {
        // The availability icon is shown only while _isActive is false.
        _rotationIsAvailable.enabled = !_isActive;
        UpdateTooltip();
    }

    private void UpdateTooltip()
    {
        if (_isActive)
        {
            _tooltip.TooltipData.Header = "Steering: on";
            _tooltip.TooltipData.Body = "You can steer the ship with A/D hotkeys";
        }
        else
        {
            _tooltip.TooltipData.Header = "Steering: off";
            // An empty worker list or an empty first slot both count as no helmsman.
            if (_helm.WorkersAssigned.Count < 1 || _helm.WorkersAssigned[0].Value == null)
            {
                _tooltip.TooltipData.Body = "You need to assign helmsman in order to steer the ship";
            }
            else
            {
                var taskWorker = _helm.WorkersAssigned[0].Value;
                var currentActionString = taskWorker.CurrentAction();
                var task = taskWorker.CurrentTask.TaskParams;
                // "Moving" is reworded by task: an Idle or Eat task reads as resting and any other
                // task as moving to helm, while other actions appear as returned.
                if (currentActionString == "Moving")
                {
                    if (task.TaskType == Tasks.TaskType.Idle || task.TaskType == Tasks.TaskType.Eat)
                    {
                        currentActionString = "resting";
                    }
                    else
                    {
                        currentActionString = "moving to helm";
                    }
                }
                _tooltip.TooltipData.Body = $"Helmsman is not at the helm.\nHe is {currentActionString}.";
            }
        }
    }
}
