namespace ScourgeBringer
{
    /// <summary>
    /// None is 0 and FreeSlot is 1, so Count ends up as 10.
    /// </summary>
    enum PlayerWeaponMod
    {
        None,
        FreeSlot,
        Bleeding,
        Phasing,
        Banishing,
        Stunning,
        Piercing,
        Bouncing,
        Tranquilizing,
        Unsettling,
        /// <summary>
        /// /!\ keep at end (used in TileSpriteEditor)
        /// </summary>
        Count
    }
}
