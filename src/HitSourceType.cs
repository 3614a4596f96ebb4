/*
 * Names kinds of hit source; None, value zero, is the default.
 */
namespace ScourgeBringer { 
    internal enum HitSourceType {
        None,
        SmallEnemy,
        MediumEnemy,
        LargeEnemy,
        Boss,
        SpecialTile,
        JumpChallenge,
    }
}
