/*
 * Eleven post-game elements numbered 0 to 10, in the same order as the PostGame groups of
 * SkillsString; Count is 11.
 */
namespace ScourgeBringer
{
    enum RootElementType
    {
        World6,
        Difficulty,
        Money,
        Enemy,
        Rooms,
        MaxHP,
        HP,
        DamageChallenge,
        WaveChallenge,
        TrapChallenge,
        FloorChallenge,

        /// <summary>
        /// /!\ keep last
        /// </summary>
        Count
    }
}
