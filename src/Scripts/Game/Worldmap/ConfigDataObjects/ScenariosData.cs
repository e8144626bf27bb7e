/*
 * Travel note IDs come in two blocks: effects from 1 and issues from 1000. Count ends up 1005.
 */
namespace WorldMap
{
    public enum TravelNoteID
    {
        None,

        EFFECTS,

        DaysOfTravel,
        FoodConsumption,
        ExperienceGained,

        ISSUES = 1000,

        NotEnoughFood,
        SailorWillIncapacitate,
        SailorWillDie,
        SailorWillLooseMoral,

        Count
    }
}
