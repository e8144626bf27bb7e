/*
 * Hull damage grades in rising order, from None at zero up to High at three.
 */
namespace Combat.Naval
{
    public enum HullDamage
    {
        None,
        Low,
        Medium,
        High,
    }
}
