using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    #region EnemyCatalog Class
    /// <summary>
    /// Singleton instance to allow matching enemies when loading them from file
    /// </summary>
    internal sealed class EnemyCatalog
    {
        #region Public Const Fields

        // The file name of the per room enemies file, the same for every rooms
        public const string FileName = "EnemyCatalog";

        #endregion

        #region Private Fields

        // The instance of the catalog
        private static EnemyCatalog _instance;

        // The catalog itself
        private Enemy[][] _catalog;

        #endregion

        #region Singleton Constructor

        /// <summary>
        /// Private, so no code outside this class can create a catalog; callers go through
        /// Instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EnemyCatalog()
        {

        }

        /// <summary>
        /// Instance of the catalog
        /// </summary>
        public static EnemyCatalog Instance { [MethodImpl(MethodImplOptions.NoInlining)]get { return _instance ??= new EnemyCatalog(); } }

        /// <summary>
        /// Load in Debug & Release
        /// Layout: for each size (Small, Medium, Large) a count (Single), then each Enemy.Load record;
        /// an enemy's id is its index in its size
        /// </summary>
        /// <param name="reader"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(BinaryReader reader)
        {
            _catalog = new Enemy[(int)EnemySize.Count][];
            for (int size = 0; size < _catalog.Length; size++)
            {
                _catalog[size] = new Enemy[(int)reader.ReadSingle()];
                for (int id = 0; id < _catalog[size].Length; id++)
                {
                    _catalog[size][id] = new Enemy();
                    _catalog[size][id].Load(reader, id);
                    _catalog[size][id].LoadAssets();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a catalog from file, only called once just after the app boot
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            using (var reader = new BinaryReader(Microsoft.Xna.Framework.TitleContainer.OpenStream(Path.Combine("Content", FileName + ".bin"))))
                Load(reader);
        }

        #endregion

        #region Public Accessor

        /// <summary>
        /// The size cast to int picks the row, so EnemySize values double as row indices. A size or
        /// id outside the arrays throws IndexOutOfRangeException. A read before the catalog is
        /// filled throws NullReferenceException.
        /// </summary>
        public Enemy this[EnemySize size, int id]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _catalog[(int)size][id]; }
        }

        /// <summary>
        /// Number of enemies of that size. Valid ids for the indexer above run from 0 to this count
        /// minus 1.
        /// </summary>
        public int this[EnemySize size]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _catalog[(int)size].Length; }
        }

        #endregion
    }

    #endregion
}
