/*
 * Nine string groups are listed; Count, declared last, equals 9.
 */
namespace ScourgeBringer
{
    enum StringType
    {
        ITEMS,
        SETTINGS,
        WEAPONS,
        GAMEPLAY,
        UPGRADES,
        SKILLS,
        DIALOGS,
        PLATFORMS,
        STATIC,
        Count
    }
}
