/*
 * Declares byte-sized infirmary states: None 0, Dying 1, Healing 2.
 */
namespace Stats
{
    public enum InfirmaryState : byte
    {
        None = 0,
        Dying = 1,
        Healing = 2
    }
}
