/*
 * Fourteen static text kinds are listed, numbered 0 to 13 in declaration order.
 */
namespace ScourgeBringer
{
    enum StaticTextType
    {
        Newgame,
        Continue,
        Settings,
        Credits,
        Exit,
        Resume,
        Restart,
        ReturnToHub,
        Map,
        Skilltree,
        Altar,
        Computer,
        Roots,
        SaveAndExit
    }
}
