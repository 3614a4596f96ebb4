/*
 * Intro replay choices 0 to 2, in the same order as SettingsString REPLAY_ALWAYS, REPLAY_ONCE and
 * REPLAY_NEVER.
 */
namespace ScourgeBringer
{
    enum ReplayIntroType
    {
        Always,
        Once,
        Never
    }
}
