/*
 * Names the logs screen's sections; None, value zero, is the default.
 */
namespace ScourgeBringer
{
    internal enum LogsUIState
    {
        None,
        ExpeditionLogs,
        Bestiary,
        Achievements,
        Stats
    }
}
