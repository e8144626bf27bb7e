namespace EldaTro
{
    /// <summary>
    /// Each ID is a binary value.
    /// </summary>
    public enum NodeStateID
    {
        /// <summary>
        /// Enabled is bit 0 (1) and Disabled is bit 2 (4). Bit 1 (2) is unused, and there is no
        /// [Flags] attribute.
        /// </summary>
        None = 0,
        Enabled = 1 << 0,
        Disabled = 1 << 2
    }
}
