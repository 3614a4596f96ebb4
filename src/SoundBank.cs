/*
 * Sound bank slots with explicit values 0 and 1, followed by Count at 2.
 */
namespace ScourgeBringer
{
    enum SoundBank
    {
        Master = 0,
        MasterStrings = 1,
        Count
    }
}
