/*
 * Names three health assist modes; None, value zero, is the default.
 */
namespace ScourgeBringer
{
    internal enum HPAssistType
    {
        None,
        MoreDrops,
        Invulnerability,
    }
}
