namespace ScourgeBringer {
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Singleton class that can be used as a pool for all random objects of the game
    /// </summary>
    internal sealed class Randomizer {
        /// <summary>
        /// Singleton reference
        /// </summary>
        private static Randomizer _instance;

        /// <summary>
        /// Main random object for the player
        /// </summary>
        private Random _main;

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Randomizer() {
            // No seed is passed, so the default -1 applies, which the Random constructor describes
            // as a random seed. The player's sequence differs per run unless reset or loaded.
            _main = new Random();
        }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static Randomizer Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ??= new Randomizer(); } }

        /// <summary>
        /// The player's random sequence; a new run sets its own
        /// </summary>
        public Random Main { [MethodImpl(MethodImplOptions.NoInlining)] get { return _main; } [MethodImpl(MethodImplOptions.NoInlining)] set { _main = value; } }
    }
}
