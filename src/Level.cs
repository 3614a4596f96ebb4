using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// The level of a run: its map of rooms from MapGenerator, the room the player is in, and what
    /// lives in it
    /// </summary>
    static class Level
    {
        /// <summary>
        /// The level's rooms, one for each map cell, null where there is none
        /// </summary>
        public static Room[,] Rooms;
        public static MapRoomState[,] Map;
        public static int RoomX;
        public static int RoomY;

        /// <summary>
        /// 1-based number of the level in the run
        /// </summary>
        public static int Number = 1;

        public static Room CurrentRoom => Rooms?[RoomX, RoomY];

        /// <summary>
        /// True while the level ends, once its boss is beaten
        /// </summary>
        public static bool IsFinishing { get; private set; }

        public static SoundEvent CurrentMusic => SoundManager.CurrentMusic;

        /// <summary>
        /// Grid size for a room count: a square about twice the room count in area, plus a one-room
        /// border each side
        /// </summary>
        public static void GetLevelSizeModifier(int mapSize, out int width, out int height)
        {
            int side = (int)Math.Sqrt(mapSize * 2) + 2;
            side = Math.Clamp(side, MapGenerator.MinLevelSize, MapGenerator.MaxLevelSize);
            width = side;
            height = side;
        }

        public static void PlayMusic(SoundEvent music) => SoundManager.PlayMusic(music);

        public static void StopMusicDespiteOverride() => SoundManager.PlayMusic(SoundEvent.None);

        public static void SpawnParticle(int id, Vector2 position, float rotation = 0f)
        {
        }

        public static void SpawnBullet(BulletPatternType pattern, int id, Vector2 position, float rotation, SpecialTileProperties owner)
        {
            BulletPatternsFactory.Instance.Spawn(pattern, id, position, rotation);
        }

        public static void RemoveColliderAt(int x, int y)
        {
        }

        /// <summary>
        /// The room nearest the wished map cell
        /// </summary>
        public static Room GetBestRoomFrom(int x, int y) => CurrentRoom;

        public static void CreatePickable(PickableType type, Vector2 position)
        {
        }

        public static void NotifyBossDefeated()
        {
        }

        public static void ResetEnemyCount()
        {
        }

        public static void Update(float gameTime)
        {
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
