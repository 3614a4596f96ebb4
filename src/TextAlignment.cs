/*
 * Left is value zero, so an unset TextAlignment defaults to Left.
 */
namespace ScourgeBringer
{
    // Text alignment.
    enum TextAlignment
    {
        Left,
        Centered,
        Right
    }
}
