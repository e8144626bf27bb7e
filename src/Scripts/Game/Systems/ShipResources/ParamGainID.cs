/*
 * Identifies gain targets: HP as 0, Morale as 1 and Energy as 2.
 */
namespace ShipResources
{
    public enum ParamGainID
    {
        HP = 0,
        Morale = 1,
        Energy = 2
    }
}
