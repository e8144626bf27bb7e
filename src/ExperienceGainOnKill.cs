/*
 * Stores an experience amount, set through Set and read back through Experience.
 */
using UnityEngine;

public class ExperienceGainOnKill : MonoBehaviour
{
    public float Experience { get; private set; }

    public void Set(float experience)
    {
        Experience = experience;
    }
}
