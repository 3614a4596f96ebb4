/*
 * Holds every room template, one array per tileset, loaded from Content/RoomCatalog.bin. Load()
 * opens that stream and hands it to Load(reader), which reads the counts and builds each room
 * through Room.Load with its index as id. The indexers read those arrays as loaded, so Load must
 * run first.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ScourgeBringer
{
    /// <summary>
    /// This class lists all rooms available in the game
    /// </summary>
    sealed class RoomCatalog
    {
        public const string FileName = "RoomCatalog";
        static RoomCatalog _instance;

        Room[][] _catalog;

        #region Singleton
        [MethodImpl(MethodImplOptions.NoInlining)]
        RoomCatalog() { }
        /// <summary>
        /// Made on first access.
        /// </summary>
        public static RoomCatalog Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ??= new RoomCatalog(); } }
        #endregion

        /// <summary>
        /// Number of rooms in a tileset.
        /// </summary>
        public int this[int tileset]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _catalog[tileset].Length; }
        }

        /// <summary>
        /// The shared template itself, not a copy.
        /// </summary>
        public Room this[int tileset, int id]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _catalog[tileset][id]; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(System.IO.BinaryReader reader)
        {
            // Layout: u8 tileset count; per tileset, u8 room count, then each room as Room.Load
            // reads it.
            _catalog = new Room[reader.ReadByte()][];
            for (int tileset = 0; tileset < _catalog.Length; tileset++)
            {
                _catalog[tileset] = new Room[reader.ReadByte()];
                for (int id = 0; id < _catalog[tileset].Length; id++)
                {
                    // Each room starts from the constructor's defaults before Load fills it.
                    _catalog[tileset][id] = new Room();
                    _catalog[tileset][id].Load(reader, id);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            // The reader owns the stream and the using block disposes both.
            using (var reader = new BinaryReader(TitleContainer.OpenStream("Content/" + FileName + ".bin")))
                Load(reader);
        }
    }
}
