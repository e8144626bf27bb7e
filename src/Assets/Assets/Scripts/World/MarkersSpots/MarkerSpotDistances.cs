/*
 * Turns a visibility ID into a distance: Close returns 500, Medium also returns 500, Far returns
 * 1500.
 */
namespace World
{
    public static class MarkerSpotDistances
    {
        private static float _closeDistance = 500;
        private static float _mediumDistance = 500;
        private static float _farDistance = 1500;
        
        public static float GetDistance(MarkerSpotVisibilityID visibilityID)
        {
            if (visibilityID == MarkerSpotVisibilityID.Close)
            {
                return _closeDistance;
            } 
            if (visibilityID == MarkerSpotVisibilityID.Medium)
            {
                return _mediumDistance;
            } 
            if (visibilityID == MarkerSpotVisibilityID.Far)
            {
                return _farDistance;
            }

            // Any other ID, including one that is unset or added later, gets float.MaxValue, which
            // means no distance limit.
            return float.MaxValue;
        }
    }
}
