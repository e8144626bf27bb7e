/// <summary>
/// Game speed settings; stepping relies on Slow to X3 being adjacent values.
/// </summary>
public enum GameTimeSpeed
{
    Travel,
    Slow,
    Normal,
    X2,
    X3
}
