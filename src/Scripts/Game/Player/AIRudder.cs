/*
 * Moves an NPC ship's rudder toward a target with inertia instead of jumping to it. SetValue picks
 * a direction, and Steer integrates a velocity that drag damps, a warmup curve ramps up over
 * accumulated turning time, and higher ship speed scales down. Init must supply the ship stats
 * before SetValue is called, and a dead ship ignores input.
 */
using Ship;
using UnityEngine;

public class AIRudder : Rudder
{
    [Header("Properties")] [SerializeField] [Min(0)]
    private float _drag;
    [Header("Warmup")] [SerializeField] [Min(0.1f)]
    private float _warmupTime;
    [SerializeField] private AnimationCurve _warmupCurve;

    private float _velocity;
    private float _turnTotalTime;
    private bool _resetting;
    private float _resetTotalTime;
    
    private Stats.NPCShipStats _npcShipStats;

    [SerializeField] private float _rotateSpeedMinimumSlowDownFactor = 0.5f;
    [SerializeField] private float _minimumRotateSpeedAtShipSpeed = 10f;
    private float _currentRotateSpeedSlowDownFactor;

    public void Init(Stats.NPCShipStats npcShipStats)
    {
        _npcShipStats = npcShipStats;
    }
    public void SetValue(float value)
    {
        if (!_npcShipStats.IsAlive.Value)
        {
            return; 
        }

        float dir = 0;
        // Equal values give direction 0, yet Steer still runs, so drag keeps slowing the existing
        // velocity.
        if (RudderValue < value)
        {
            dir = 1;
        }
        else if (RudderValue > value)
        {
            dir = -1;
        }
        Steer(dir);
        
        RudderValue = Mathf.Clamp(RudderValue, -1, 1);
    }

    private void Steer(float dir)
    {
        _velocity /= 1 + _drag * Time.deltaTime;
        float curveT = _turnTotalTime / _warmupTime;

        // For example, speed 5 with a threshold of 10 and a factor of 0.5 gives 1 − 0.5 × 0.5 =
        // 0.75; at or above speed 10 the factor bottoms out at 0.5.
        _currentRotateSpeedSlowDownFactor = 1 - Mathf.Clamp(_shipMotor.CurrentShipSpeed / _minimumRotateSpeedAtShipSpeed, 0, 1) * _rotateSpeedMinimumSlowDownFactor;
        _velocity += _rotateSpeed * _currentRotateSpeedSlowDownFactor * _warmupCurve.Evaluate(curveT) * dir * MonoSingleton<GameTimeManager>.Me.DeltaTime;

        float newValue = RudderValue + _velocity * Time.deltaTime;
        // Reaching either end stops the rudder there and zeroes the velocity, so it does not keep
        // pushing past the limit.
        if (newValue < -1 || newValue > 1)
        {
            newValue = Mathf.Clamp(newValue, -1, 1);
            _velocity = 0;
        }

        _turnTotalTime += MonoSingleton<GameTimeManager>.Me.DeltaTime;
        RudderValue = newValue;
    }
}
