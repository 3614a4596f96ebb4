namespace ScourgeBringer
{
    /// <summary>
    /// The eight screens are numbered 0 to 7, and PreNone is 8, after all of them.
    /// </summary>
    enum ScreenType
    {
        FirstFrame,
        StartLoading,
        InitialLoading,
        Disclaimer,
        Title,
        Gameplay,
        Gameover,
        Outro,

        /// <summary>
        /// /!\ keep at the end
        /// </summary>
        PreNone,
    }
}
