namespace ShipResources
{
    /// <summary>
    /// Tags are range starts spaced 500 apart (0, 500, 1000, 1500, 2000). None is 10000, not 0, so
    /// default(ResourceTags) is Food.
    /// </summary>
    public enum ResourceTags
    {
        /// <summary>
        /// Proper range for food - should be accesible as a clear list.
        /// </summary>
        Food = 0,
        /// <summary>
        /// Edible sits inside the food range, right after Food.
        /// </summary>
        Edible = 1,

        /// <summary>
        /// This way we can open crafting window tabs per materials, food etc. more dynamic.
        /// </summary>
        Materials = 500,

        /// <summary>
        /// Ammunition is kind of items but it has a weight != 0. Some combat items can have weight or not. All tools of the cannon battery exists as ammo: cannonball, chainshot, splinter.
        /// </summary>
        Ammunition = 1000,

        /// <summary>
        /// Instant throw items or items that can be used up on spend 
        /// </summary>
        Combat = 1500,

        /// <summary>
        /// All items i meant an item that can be worn by the captain or a sailors party - bottle, shit, something else..
        /// </summary>
        Items = 2000,

        /// <summary>
        /// None is set far above the ranges so it cannot collide with a tag added to any range.
        /// </summary>
        None = 10000
    }
}
