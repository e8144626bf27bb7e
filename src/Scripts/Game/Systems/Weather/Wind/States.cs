/*
 * Declares the wind strengths CALM, WEAK, STRONG and STORMY, implicitly numbered 0 to 3.
 */
namespace Weather
{
    public enum WindType
    {
        CALM, WEAK, STRONG, STORMY
    }
}
