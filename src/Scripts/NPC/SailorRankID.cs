/// <summary>
/// A sailor's rank: ordinary sailor or captain; Sailor is default.
/// </summary>
public enum SailorRankID
{
    Sailor,
    Captain,
}
