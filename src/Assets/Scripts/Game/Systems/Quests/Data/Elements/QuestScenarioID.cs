/*
 * Numbers quest scenarios as 16-bit values in two bands: story scenarios from 2 upward, and
 * tutorial steps offset from TUTORIAL at 30000. Each tutorial member is written as TUTORIAL plus
 * an offset. It therefore resolves to a fixed number that stays in place when neighbours are
 * renamed or marked OBSOLETE or VACANT.
 */
namespace Quests
{
    public enum QuestScenarioID : ushort
    {
        None = 0,
        _FinishQuestDONTTOUCH = 1,

        // *** SCENARIOS ***
        S_PI_FindInformation = 2,
        S_PI_FindRenegades = 3,
        S_PI_AlvaroAssistance = 4,
        S_PI_DestroyFort = 5,
        S_PI_DestroyFlagman = 6,

        TUTORIAL = 30000,   // NO SENSE TO MORPH IT. STUPID IDEA TO CREATE A QUEST TO LEARN JOB.
        TTR_HoverOver = TUTORIAL + 1,
        TTR_RotateCamera = TUTORIAL + 2,
        TTR_ZoomCamera = TUTORIAL + 3,
        TTR_OpenCrewView = TUTORIAL + 4,
        TTR_ClickOnSailor = TUTORIAL + 5,
        TTR_CloseSailorWindow = TUTORIAL + 6,
        VACANT1 = TUTORIAL + 7,
        TTR_AssignHelmsman = TUTORIAL + 8,
        TTR_AssignCottonSails = TUTORIAL + 9, // SELECT COTTON SAILS in window
        TTR_SetSails = TUTORIAL + 10,
        TTR_AssignRigger = TUTORIAL + 11,
        TTR_TogglePause = TUTORIAL + 12,
        TTR_CloseCrewView = TUTORIAL + 13,
        TTR_SteerTheShip = TUTORIAL + 14,
        TTR_HoverOverCompass = TUTORIAL + 15,
        OBSOLETETTR_RepairHull = TUTORIAL + 16,
        /// <summary>
        /// From here the offsets are written as N + 1, but each value is still one above the one
        /// before it. For example, VACANT4 is 30017, VACANT is 30018 and TTR_ReturnToTheShip is
        /// 30036.
        /// </summary>
        VACANT4 = TUTORIAL + 16 + 1,
        VACANT = TUTORIAL + 18,
        OBSOLETETTR_OpenRations = TUTORIAL + 18 + 1, // won't repair hull now!
        OBSOLETETTR_AssignAnyFood = TUTORIAL + 19 + 1,
        TTR_OpenCaptainUi = TUTORIAL + 20 + 1,
        TTR_SpendSkillPoint = TUTORIAL + 21 + 1,
        TTR_OpenMap = TUTORIAL + 22 + 1,
        TTR_ReachEnemyShipOnMap = TUTORIAL + 23 + 1,
        TTR_HaveAllGunnersAssigned = TUTORIAL + 24 + 1,
        TTR_Shoot = TUTORIAL + 25 + 1,
        TTR_ChangeCaptainOrder = TUTORIAL + 26 + 1,
        TTR_SelectChainShot = TUTORIAL + 27 + 1,
        TTR_WinCombat = TUTORIAL + 28 + 1,
        TTR_CloseCombatVictoryUi = TUTORIAL + 29 + 1,
        TTR_StartExpedition = TUTORIAL + 30 + 1,
        TTR_AssignSailorsToExpedition = TUTORIAL + 31 + 1,
        TTR_AssignExpeditionItem = TUTORIAL + 32 + 1,
        TTR_StartEncounter = TUTORIAL + 33 + 1,
        TTR_CompleteEncounter = TUTORIAL + 34 + 1,
        TTR_ReturnToTheShip = TUTORIAL + 35 + 1, 

        /// <summary>
        /// Count takes the value after TTR_ReturnToTheShip, which is 30037. It is not the number of
        /// members.
        /// </summary>
        Count
    }
}
