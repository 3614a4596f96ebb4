/*
 * None is zero and comes before the five tabs, Game through Accessibility.
 */
namespace ScourgeBringer
{
    internal enum OptionTab
    {
        None,
        Game,
        Video,
        Audio,
        Controls,
        Accessibility
    }
}
