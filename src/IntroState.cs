/*
 * Names the intro's stages; None, value zero, is the default.
 */
namespace ScourgeBringer
{
    internal enum IntroState
    {
        None,
        Appearing,
        Waiting,
        Writing,
        Prompting,
        Disappearing
    }
}
