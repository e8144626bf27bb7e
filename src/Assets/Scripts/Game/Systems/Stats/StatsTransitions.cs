/*
 * Identifies state transition effects; only None and one OBSOLETE entry are declared.
 */
namespace Stats
{
    public enum StateTransitionEffectID
    {
        None = 0,
        OBSOLETEChangeCrewMorale = 1
    }
}
