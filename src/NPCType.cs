/*
 * Count, five, tallies the NPC types, and None comes after it.
 */
namespace ScourgeBringer
{
    internal enum NPCType
    {
        Merchant,
        Hub,
        Help,
        Merchant2,
        Merchant3,

        Count,
        None
    }
}
