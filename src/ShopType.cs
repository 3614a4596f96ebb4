/*
 * Shop kinds numbered 0 to 2, with Normal as the default zero value.
 */
namespace ScourgeBringer
{
    enum ShopType
    {
        Normal,
        Weapon,
        Cursed,
    }
}
