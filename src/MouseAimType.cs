/*
 * Off is zero, so mouse aiming defaults to Off.
 */
namespace ScourgeBringer
{
    internal enum MouseAimType
    {
        Off,
        FireOnly,
        On
    }
}
