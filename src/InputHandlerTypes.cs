/*
 * Names the two input handler kinds that HandlerPriority reports.
 */
namespace ScourgeBringer
{
    internal enum InputHandlerTypes
    {
        GamePad,
        MouseKeyboard
    }
}
