/*
 * Room difficulty values numbered 0 to 3, with All as the last member.
 */
namespace ScourgeBringer
{
    enum RoomDifficulty
    {
        Normal,
        Harder,
        Easier,
        All
    }
}
