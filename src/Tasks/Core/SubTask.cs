/*
 * Identifies subtask kinds by fixed values 1 to 32 after None. They cover positioning, crafting,
 * anchors, sails, eating, idling, sleeping, cannon work, singing and repairs.
 */
namespace Tasks.SubTasks
{
    public enum SubTaskID
    {
        None = 0,

        WorkplaceStandBy = 1,

        TakePosition = 2,

        Craft = 3,
        DropAnchor = 4,
        RaiseAnchor = 5,
        Eat = 6,
        IdleSitTable = 7,
        KillYourself = 8,
        TakeTablePosition = 9,
        LeaveTablePosition = 10,
        RepairHull = 11,
        SetSailOn = 12,
        SetSailOff = 13,
        SetSpritSailOn = 14,
        SetSpritSailOff = 15,
        SleepHammockBottom = 16,
        SteerWheel = 17,
        TakePlate = 18,
        MopTheDeck = 19,
        IdleFloorWall = 20,
        IdleBoard = 21,
        IdleWall = 22,
        IdleStand = 23,
        SleepHammockTop = 24,
        CannonReady = 25,
        CannonReloading = 26,
        CannonShoot = 27,
        Singing = 28,
        CannonRepair = 29,
        CannonTraining = 30,
        RepairSail = 31,
        PaddleWork = 32,

        /// <summary>
        /// Tests is 50000, and Take and Put follow it directly at 50001 and 50002, well apart from
        /// the working range.
        /// </summary>
        Tests = 50000,
            Take = 50001,
            Put = 50002

    }
}
