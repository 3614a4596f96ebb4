namespace ScourgeBringer
{
    // Known room.
    // Hardcodes for punctual events.
    enum TutorialRoom
    {
        /// <summary>
        /// Entrance is 0, and values run to Portal at 8 in declared order.
        /// </summary>
        Entrance,
        Jumping,
        WallJumping,
        Slashing,
        Dashing,
        Smashing,
        Blasting,
        Altar,
        Portal
    }
}
