/*
 * Byte-sized trait IDs start at 10 with four quest reward traits, then run one by one from Brawny
 * at 14 to Bitter at 26. Values 1 to 9 are not assigned.
 */
namespace Traits
{
    public enum TraitsID : byte
    {
        None = 0,

        QuestRewardCraftsmanship = 10,
        QuestRewardCombat = 11,
        QuestRewardFitness = 12,
        QuestRewardPerception = 13,

        Brawny = 14,

        Agile = 15,

        Musician = 16,

        Stoic = 17,

        Scholar = 18,

        Frail = 19,
        Drunkard = 20,
        Coward = 21,

        Injured = 22,
        Disappointed = 23,
        Murderer = 24,
        Grateful = 25,
        Bitter = 26
    }

}
