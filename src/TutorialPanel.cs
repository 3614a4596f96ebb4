namespace ScourgeBringer
{
    // Which event triggered the panel.
    enum TutorialPanel
    {
        Jump,
        JumpDown,
        Slash,
        WallRun,
        Dash,
        DashJump,
        Smash,
        Blast,
        BlastReload,

        /// <summary>
        /// None is last, at 9. A defaulted field reads as Jump, not None.
        /// </summary>
        None
    }
}
