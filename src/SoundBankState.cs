/*
 * Load states of a sound bank, explicitly numbered 0 to 3.
 */
namespace ScourgeBringer
{
    enum SoundBankState
    {
        LoadingDescription = 0,
        LoadingSampleData = 1,
        Loaded = 2,
        Unloaded = 3,
    }
}
