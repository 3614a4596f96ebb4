/*
 * Shares IntroState's six names, but Disappearing is 7 here rather than 5.
 */
namespace ScourgeBringer { 

    internal enum OutroState
    {
        None, Appearing, Waiting, Writing, Prompting, FadingToCredits, Credits, Disappearing
    }
}
