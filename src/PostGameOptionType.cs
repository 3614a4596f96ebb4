/*
 * Three post-game option levels numbered 0 to 2, with Disabled as the default zero value.
 */
namespace ScourgeBringer
{
    enum PostGameOptionType
    {
        Disabled,
        Enabled,
        EvenMoreEnabled,
    }
}
