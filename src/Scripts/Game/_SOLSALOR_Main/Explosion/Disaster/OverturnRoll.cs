/*
 * Each unpaused frame copies the linked OverturnSequence's value into this buoyancy value; while
 * paused, the last value is kept.
 */
using Ship;
using UnityEngine;

public class OverturnRoll : BuoyancyBehaviour
{
    [SerializeField] private OverturnSequence _overturnSequenceRef;

    private void Update()
    {
        if (MonoSingleton<GameTimeManager>.Me.GameIsPaused) return;
        SetValue(_overturnSequenceRef.GetValue());
    }
}
