/*
 * Keeps a cloud speed in step with the game clock. It follows GameTimeManager's speed and pause
 * events, passing on the latest game speed while the game runs and zero while it is paused.
 */
using UnityEngine;

public class CloudsMovementController : MonoBehaviour
{
    /// <summary>
    /// Holds the last game speed so that unpausing restores it instead of leaving the clouds at
    /// zero.
    /// </summary>
    private float _lastSetSpeed;

    private void OnEnable()
    {
        GameTimeManager.OnGameSpeedChanged += ChangeCloudSpeedFromGameSpeedChange;
        GameTimeManager.OnGamePauseToggle += ChangeSpeedOnPause;
    }

    /// <summary>
    /// Unsubscribing here stops the static events from calling into a disabled or destroyed
    /// component.
    /// </summary>
    private void OnDisable()
    {
        GameTimeManager.OnGameSpeedChanged -= ChangeCloudSpeedFromGameSpeedChange;
        GameTimeManager.OnGamePauseToggle -= ChangeSpeedOnPause;
    }

    private void ChangeSpeedOnPause(bool pause)
    {
        if (pause)
        {
            ChangeCloudsSpeed(0);
        }
        else
        {
            ChangeCloudsSpeed(_lastSetSpeed);
        }
    }

    private void ChangeCloudSpeedFromGameSpeedChange(float currentSpeed)
    {
        _lastSetSpeed = currentSpeed;
        ChangeCloudsSpeed(currentSpeed);
    }

    private void ChangeCloudsSpeed(float speed)
    {
    }
}
