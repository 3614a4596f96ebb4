/*
 * Random is zero, so an unset weapon choice defaults to Random.
 */
namespace ScourgeBringer
{
    enum MiniBossWeapon
    {
        Random,
        Base,
        Alt,
    }
}
