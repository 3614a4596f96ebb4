/*
 * Dynamic is zero, so it is the default music style.
 */
namespace ScourgeBringer
{
    internal enum MusicStyleType
    {
        Dynamic,
        Exploration,
        Battle
    }
}
