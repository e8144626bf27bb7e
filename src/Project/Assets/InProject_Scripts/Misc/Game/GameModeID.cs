/*
 * Game modes as power-of-two flags, so several can be held and tested in one mask.
 */
using System;

namespace Game
{
    [Flags]
    public enum GameModeID
    {
        Sailing = 1,
        Battle = 2,
        BattleEnd = 4,
        Water = 8,
        Travel = 16,
        Ink = 32,
        GameMenu = 64,
        EndGameScreen = 128,
        Intro = 256,
    }
}
