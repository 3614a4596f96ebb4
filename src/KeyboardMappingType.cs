/*
 * Says whether a keyboard binding is a key or a mouse button.
 */
namespace ScourgeBringer
{
    internal enum KeyboardMappingType
    {
        Keyboard,
        Mouse
    }
}
