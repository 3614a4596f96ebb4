using System.IO;
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    /// <summary>
    /// A room's drops as a stored run keeps them
    /// </summary>
    sealed class DropRunState
    {
        /// <summary>
        /// The stored run's drops, a state for each map cell of its level, until the level is built
        /// again; null when none waits
        /// </summary>
        public static DropRunState[,] Stored;

        /// <summary>
        /// The drops still there: those lying in the room and the shop's offers not bought
        /// </summary>
        public Drop[] Drops { get; }

        public DropRunState(Drop[] drops)
        {
            Drops = drops;
        }

        /// <summary>
        /// Layout: i32 count, each drop as i32 type, bool weapon, i32 DropState, i32 DropPriceType,
        /// bool challenge, f32 x, f32 y, i32 price modifier, i32 current rotation, i32 rotation
        /// count, that many i32 types, then for each of the three mods i32 mod and the rotation's
        /// i32 mods
        /// </summary>
        public static DropRunState Load(BinaryReader reader)
        {
            var drops = new Drop[reader.ReadInt32()];
            for (int i = 0; i < drops.Length; i++)
            {
                int type = reader.ReadInt32();
                bool weapon = reader.ReadBoolean();
                var state = (DropState)reader.ReadInt32();
                var priceType = (DropPriceType)reader.ReadInt32();
                bool challenge = reader.ReadBoolean();
                var position = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                drops[i] = weapon ? new Drop((DropWeaponType)type, position, state, priceType, challenge) : new Drop((DropItemType)type, position, state, priceType, challenge);
                int modifier = reader.ReadInt32(), rotation = reader.ReadInt32();
                var types = new int[reader.ReadInt32()];
                for (int j = 0; j < types.Length; j++)
                    types[j] = reader.ReadInt32();
                var mods = new PlayerWeaponMod[3];
                var rotations = new PlayerWeaponMod[3][];
                for (int m = 0; m < 3; m++)
                {
                    mods[m] = (PlayerWeaponMod)reader.ReadInt32();
                    rotations[m] = new PlayerWeaponMod[types.Length];
                    for (int j = 0; j < types.Length; j++)
                        rotations[m][j] = (PlayerWeaponMod)reader.ReadInt32();
                }
                drops[i].RestoreShopState(rotation, types, modifier, mods[0], mods[1], mods[2], rotations[0], rotations[1], rotations[2]);
            }
            return new DropRunState(drops);
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(Drops.Length);
            foreach (var drop in Drops)
            {
                writer.Write(drop.Type);
                writer.Write(drop.IsWeapon);
                writer.Write((int)drop.State);
                writer.Write((int)drop.PriceType);
                writer.Write(drop.IsChallengeDrop);
                writer.Write(drop.Position.X);
                writer.Write(drop.Position.Y);
                writer.Write(drop.PriceModifier);
                writer.Write(drop.CurrentShopRotation);
                writer.Write(drop.ShopRotation.Length);
                foreach (int type in drop.ShopRotation)
                    writer.Write(type);
                var mods = new[] { drop.WeaponMod1, drop.WeaponMod2, drop.WeaponMod3 };
                var rotations = new[] { drop.WeaponMod1ShopRotation, drop.WeaponMod2ShopRotation, drop.WeaponMod3ShopRotation };
                for (int m = 0; m < 3; m++)
                {
                    writer.Write((int)mods[m]);
                    foreach (var mod in rotations[m])
                        writer.Write((int)mod);
                }
            }
        }

        /// <summary>
        /// The level's rooms' drops into a stored run: i32 width, i32 height, then for each map cell
        /// a state (one without a room has none)
        /// </summary>
        public static void SaveLevel(BinaryWriter writer, Room[,] rooms)
        {
            writer.Write(rooms?.GetLength(0) ?? 0);
            writer.Write(rooms?.GetLength(1) ?? 0);
            foreach (var room in rooms ?? new Room[0, 0])
                new DropRunState(System.Array.FindAll(room?.Drops ?? new Drop[0], drop => drop.IsAlive)).Save(writer);
        }

        /// <summary>
        /// A stored run's level's drops, kept in Stored for the level built again
        /// </summary>
        public static void LoadLevel(BinaryReader reader)
        {
            Stored = new DropRunState[reader.ReadInt32(), reader.ReadInt32()];
            for (int x = 0; x < Stored.GetLength(0); x++)
                for (int y = 0; y < Stored.GetLength(1); y++)
                    Stored[x, y] = Load(reader);
        }
    }
}
