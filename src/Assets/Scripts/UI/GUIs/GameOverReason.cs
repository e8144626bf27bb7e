/// <summary>
/// Reasons a game can end: Hull or Sailors.
/// </summary>
public enum GameOverReason
{
    Hull,
    Sailors,
}
