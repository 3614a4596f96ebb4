/*
 * Nine presence states numbered 0 to 8, in the same order as the RICHPRESENCE entries of
 * PlatformsString.
 */
namespace ScourgeBringer
{
    enum RichPresence
    {
        InMainMenu,
        InHub,
        InWorld1,
        InWorld2,
        InWorld3,
        InWorld4,
        InWorld5,
        InWorld6,
        InTutorial
    }
}
