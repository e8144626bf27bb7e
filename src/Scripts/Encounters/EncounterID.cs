/*
 * Names the encounters; SCENARIO comes first, so it is the default.
 */
namespace Encounters
{
    public enum EncounterID
    {
        SCENARIO,
        Encounter_9_HARBOR_THE_DYING,
        Encounter_TTR_WATCHTOWER,
        Encounter_TTR_REEF,
    }
}
