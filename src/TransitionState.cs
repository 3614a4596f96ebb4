/*
 * Five transition states are listed; None is zero, the default value.
 */
namespace ScourgeBringer
{
    enum TransitionState
    {
        None,
        Appearing,
        Disappearing,
        ForcedOccluding,
        Occluding
    }
}
