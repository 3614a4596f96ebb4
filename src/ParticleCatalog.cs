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

        /// <summary>
        /// Two entry points: one without arguments and one that reads from a BinaryReader.
        /// </summary>
        public void Load()
        {
        }

        public void Load(BinaryReader reader)
        {
        }

        /// <summary>
        /// Indexes the array directly; an id outside its bounds throws IndexOutOfRangeException.
        /// </summary>
        public ParticleModel this[int i] { get { return _catalog[i]; } }
    }
}
