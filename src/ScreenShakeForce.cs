/*
 * Shake force levels 0 to 2, with None as the default zero value.
 */
namespace ScourgeBringer
{
    enum ScreenShakeForce
    {
        None,
        SmallForce,
        MediumForce,
    }
}
