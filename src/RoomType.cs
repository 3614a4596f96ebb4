/*
 * Room kinds stored in one byte and numbered from 0, with Count at 11 covering Normal through
 * Sink.
 */
namespace ScourgeBringer
{
    enum RoomType : byte
    {
        Normal,
        Spawn,
        MiniBoss,
        Boss,
        PreBoss,
        Shop,
        Upgrade,
        Hub,
        Challenge,
        Secret,
        Sink,
        
        /// <summary>
        /// /!\ keep at end
        /// </summary>
        Count,
        /// <summary>
        /// These seven take 12 to 18, after Count, so Count does not include them; Empty is 255,
        /// the largest byte value.
        /// </summary>
        ShopWeapon,
        ShopCursed,
        McGuffin,
        ItemRandomGift,
        ItemLargeRandomGift,
        ItemSmallRandomGift,
        DroneGift,
        /// <summary>
        /// /!\ keep at end
        /// </summary>
        Empty = 0xFF
    }
}
