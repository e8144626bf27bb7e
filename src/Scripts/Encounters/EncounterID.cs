namespace Encounters
{
    public enum EncounterID
    {
        SCENARIO,
        Encounter_9_HARBOR_THE_DYING,
    }
}
