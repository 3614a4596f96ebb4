namespace ScourgeBringer {
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Global singleton class that can be used to store and update
    /// all particles floating around the game world
    /// </summary>
    internal sealed class ParticleManager {
        /// <summary>
        /// Singleton reference
        /// </summary>
        private static ParticleManager _instance;

        /// <summary>
        /// Pool of hair particles
        /// </summary>
        public ParticlePool HairPool;

        /// <summary>
        /// Pool of common particles
        /// </summary>
        public ParticlePool CommonPool;

        /// <summary>
        /// Pool of environment particles
        /// </summary>
        public ParticlePool EnvironmentPool;

        /// <summary>
        /// Pool of weapon particles
        /// </summary>
        public ParticlePool WeaponPool;

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ParticleManager() {
            // Each kind of particle has its own fixed pool of 350, so one kind filling up cannot
            // take slots from the others. About 1400 particles are allocated here.
            HairPool = new ParticlePool();
            CommonPool = new ParticlePool();
            EnvironmentPool = new ParticlePool();
            WeaponPool = new ParticlePool();
        }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static ParticleManager Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ??= new ParticleManager(); } }

        /// <summary>
        /// Clears all particles pools
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean() {
            // Clean only drops each pool's active count. The particle objects stay allocated for
            // reuse.
            HairPool.Clean();
            CommonPool.Clean();
            EnvironmentPool.Clean();
            WeaponPool.Clean();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, Room room) {
            HairPool.Update(gameTime, room);
            CommonPool.Update(gameTime, room);
            EnvironmentPool.Update(gameTime, room);
            WeaponPool.Update(gameTime, room);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.Vector2 scenePosition) {
            EnvironmentPool.Draw(spriteBatch, scenePosition);
            CommonPool.Draw(spriteBatch, scenePosition);
            WeaponPool.Draw(spriteBatch, scenePosition);
            HairPool.Draw(spriteBatch, scenePosition);
        }
    }
}
