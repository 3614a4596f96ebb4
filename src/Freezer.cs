namespace ScourgeBringer {
    using System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This clas can be used to simulate a freeze time event
    /// </summary>
    internal sealed class Freezer {
        /// <summary>
        /// Singleton reference
        /// </summary>
        private static Freezer _instace;

        /// <summary>
        /// Slow power limit
        /// </summary>
        private const float _slowFactor = 0.2f;

        /// <summary>
        /// Total time for each frame
        /// </summary>
        private const float _frameTime = .016666f;

        /// <summary>
        /// Current frame generator
        /// </summary>
        private float _totalTime;

        /// <summary>
        /// Stop timer
        /// </summary>
        private float _stopTime;

        /// <summary>
        /// Slow timer
        /// </summary>
        private float _slowTime;

        /// <summary>
        /// Storing array for the stop events
        /// </summary>
        private float[] _stopValues;

        /// <summary>
        /// Storing array for the slow events
        /// </summary>
        private float[] _slowValues;

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Freezer() {
            // Stop and slow events each get four fixed slots, allocated once for the singleton's
            // lifetime.
            _stopValues = new float[4];
            _slowValues = new float[4];
        }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static Freezer Instance { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Requires a time freeze
        /// </summary>
        /// <param name="stopTime">Stop time length</param>
        /// <param name="slowTime">Slow time length</param>
        /// <param name="forced">Should force the event?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Freeze(FreezerParam stopTime, FreezerParam slowTime, bool forced = false) {

        }
    }
}
