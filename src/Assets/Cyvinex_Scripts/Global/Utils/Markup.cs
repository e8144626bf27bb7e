/*
 * Declares MarkerCode, with RandomColor implicitly 0 and MarkForDestruction 1.
 */
namespace Cyvinex.Utils
{
    public enum MarkerCode
    {
        // BACKEND:
        RandomColor,
        MarkForDestruction,

    }
}
