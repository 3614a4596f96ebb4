namespace ScourgeBringer
{
    // State of the panel.
    enum TutorialPanelState
    {
        /// <summary>
        /// Hidden is 0, so a panel field that is never assigned reads as Hidden.
        /// </summary>
        Hidden,
        Appearing,
        Showing,
        Disappearing
    }
}
