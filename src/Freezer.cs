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
            // Seconds by FreezerParam: None, VeryLong, Long, Short
            _stopValues[1] = .2f; _stopValues[2] = .1f; _stopValues[3] = .05f;
            _slowValues[1] = 1f; _slowValues[2] = .5f; _slowValues[3] = .25f;
        }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static Freezer Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instace ??= new Freezer(); } }

        /// <summary>
        /// Requires a time freeze
        /// </summary>
        /// <param name="stopTime">Stop time length</param>
        /// <param name="slowTime">Slow time length</param>
        /// <param name="forced">Should force the event?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Freeze(FreezerParam stopTime, FreezerParam slowTime, bool forced = false) {
            // A freeze under way stays unless this one is forced.
            if (!forced && (_stopTime > 0f || _slowTime > 0f)) return;
            _stopTime = _stopValues[(int)stopTime];
            _slowTime = _slowValues[(int)slowTime];
        }

        /// <summary>
        /// Gameplay time of a frame: none while stopped, then slowed by _slowFactor, given out in
        /// whole frames
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Update(float gameTime) {
            if (_stopTime > 0f) {
                _stopTime -= gameTime;
                return 0f;
            }
            if (_slowTime <= 0f) return gameTime;
            _slowTime -= gameTime;
            _totalTime += gameTime * _slowFactor;
            if (_totalTime < _frameTime) return 0f;
            _totalTime -= _frameTime;
            return _frameTime;
        }
    }
}
