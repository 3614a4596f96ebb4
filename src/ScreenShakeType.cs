/*
 * Shake target areas numbered 0 to 6; Count, the last member, is seven.
 */
namespace ScourgeBringer
{
    enum ScreenShakeType
    {
        GameplayScene,
        EntireScreen,
        LifeBar,
        Money,
        SkillPoints,
        SkillDescription,
        BossLifeBar,
        Count
    }
}
