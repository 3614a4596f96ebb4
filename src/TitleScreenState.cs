namespace ScourgeBringer
{
    // Title screen state
    enum TitleScreenState
    {
        /// <summary>
        /// Engagement is 0, not None, so an unassigned field starts at Engagement.
        /// </summary>
        Engagement,
        MainMenu,
        Introduction,
        None
    }
}
