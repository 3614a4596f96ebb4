/*
 * None, value zero, is the default, and four movement patterns follow it.
 */
namespace ScourgeBringer
{
    internal enum MiniBossBehavior
    {
        None,
        CornerAndCenter,
        CornerAndCenterBis,
        FreeMovingAndCenter,
        FreeMoving
    }
}
