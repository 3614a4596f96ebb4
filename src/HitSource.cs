namespace ScourgeBringer {
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Defines a source of damage
    /// </summary>
    internal struct HitSource {
        /// <summary>
        /// What is the source
        /// </summary>
        public HitSourceType Type;

        /// <summary>
        /// ID of the entity
        /// </summary>
        public int ID;

        /// <summary>
        /// Enemy that hit the hitready object
        /// </summary>
        public IEnemy Enemy;

        /// <summary>
        /// Hit source
        /// </summary>
        /// <param name="type">Source type</param>
        /// <param name="id">Source id</param>
        /// <param name="enemy">Source enemy</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HitSource(HitSourceType type, int id, IEnemy enemy) {
            // As a struct, a HitSource is copied by value. Enemy is a reference, so every copy
            // still points at the same enemy object.
            Type = type;
            ID = id;
            Enemy = enemy;
        }
    }
}
