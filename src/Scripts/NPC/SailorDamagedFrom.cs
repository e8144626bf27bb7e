/// <summary>
/// Causes of damage to a sailor, from failed tasks to kills.
/// </summary>
public enum SailorDamagedFrom
{
    TaskFail,
    Falling,
    Hunger,
    NotCured,
    Encounter,
    ManualKill,
}
