/*
 * Three rotation modes numbered 0 to 2, with Auto as the default zero value.
 */
namespace ScourgeBringer
{
    enum RotationType
    {
        Auto,
        Ignore,
        Random
    }
}
