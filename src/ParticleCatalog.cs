/*
 * Loads the particle models once from a content binary and hands them out by ParticleType id. Load
 * must run before the indexer is used.
 */
using System.IO;

namespace ScourgeBringer
{
    sealed class ParticleCatalog
    {
        public const string FileName = "ParticleCatalog";

        // Singleton
        private static ParticleCatalog _instance;
        public static ParticleCatalog Instance => _instance ?? (_instance = new ParticleCatalog());

        private ParticleModel[] _catalog;

        private ParticleCatalog()
        {
        }

        public void Load()
        {
            using (var reader = new BinaryReader(Microsoft.Xna.Framework.TitleContainer.OpenStream("Content/" + FileName + ".bin")))
                Load(reader);
        }

        public void Load(BinaryReader reader)
        {
            // Layout: f32 model count (one per ParticleType id, in id order), then each model as
            // ParticleModel.Load reads it.
            _catalog = new ParticleModel[(int)reader.ReadSingle()];
            // The float count is truncated to an int. Models fill in file order, so index i holds
            // the model for id i.
            for (int i = 0; i < _catalog.Length; i++)
            {
                _catalog[i] = new ParticleModel();
                _catalog[i].Load(reader);
            }
        }

        /// <summary>
        /// An out-of-range id throws from the array.
        /// </summary>
        public ParticleModel this[int i] { get { return _catalog[i]; } }
    }
}
