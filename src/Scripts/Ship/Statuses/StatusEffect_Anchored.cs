/*
 * Shows the anchored status icon while the player's ship anchor is not raised. Init finds the
 * motor in the scene and hides the visuals. Until Init runs, Update does nothing; after that it
 * toggles whenever the shown state differs from the anchor state.
 */
using UnityEngine;

public class StatusEffect_Anchored : MonoBehaviour
{
    [SerializeField] private GameObject _visuals;
    
    private bool _isActive;

    private Ship.PlayerShipMotor _playerShipMotor;
    private bool _initialized;

    public void Init()
    {
        _playerShipMotor = FindObjectOfType<Ship.PlayerShipRefs>().Get<Ship.PlayerShipMotor>();
        _visuals.SetActive(false);
        _initialized = true;
    }
    
    public void Update()
    {
        if (!_initialized) return;

        if (_isActive != ShouldBeActive())
        {
            ToggleState();
        }
    }

    private bool ShouldBeActive()
    {
        return !_playerShipMotor.Sails.IsAnchorRaised.Value;
    }

    /// <summary>
    /// If this is called from outside, the next Update flips it back to match the anchor.
    /// </summary>
    public void ToggleState()
    {
        _isActive = !_isActive;
        _visuals.SetActive(_isActive);
    }
}
