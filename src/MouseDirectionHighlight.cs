/*
 * Eight values: None at zero, four directions, then Cancel, Select and Option.
 */
namespace ScourgeBringer
{
    internal enum MouseDirectionHighlight
    {
        None, Left, Right, Up, Down, Cancel, Select, Option
    }
}
