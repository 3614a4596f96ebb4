/*
 * Four static title strings are named here; Count, declared last, equals 4.
 */
namespace ScourgeBringer
{
    enum StaticString
    {
        Title_DISCORD,
        Title_NEWSLETTER,
        Title_QQ,
        Title_DEMO,
        Count
    }
}
