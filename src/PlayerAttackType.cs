/*
 * Attack kinds numbered from 0; BaseAttackCount is 4 and counts only Slash, Dash, Smash and Blast,
 * which come before it.
 */
namespace ScourgeBringer
{
    enum PlayerAttackType
    {
        Slash,
        Dash,
        Smash,
        Blast,
        BaseAttackCount,
        PoundSlash,
        SmashAnticipation,
        Special,
        SmashDelay,
        SelfDestruct,
        BlastDelay,
        SmashDash,
        SmashedBullet,
        ForceDestroy
    }
}
