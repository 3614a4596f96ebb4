/*
 * Four smash outcomes numbered 0 to 3, with NoHit as the default zero value.
 */
namespace ScourgeBringer
{
    enum SmashResult
    {
        NoHit,
        NormalHit,
        ResistHit,
        PerfectHit
    }
}
