/*
 * None comes last, so the zero default is NewGame, not None.
 */
namespace ScourgeBringer { 
    internal enum MainMenuInput
    {
        NewGame, Settings, Credits, Exit,
        Discord,
        None
    }
}
