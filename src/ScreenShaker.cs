namespace ScourgeBringer {
    using System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;
    /// <summary>
    /// Singleton class that can be used to generate screen shakes
    /// </summary>
    internal sealed class ScreenShaker {
        /// <summary>
        /// Light shake force
        /// </summary>
        private const float _smallForce = 3f;

        /// <summary>
        /// Medium shake force
        /// </summary>
        private const float _mediumForce = 12.5f;

        /// <summary>
        /// Max duration for a light shake
        /// </summary>
        private const float _shortDuration = .25f;

        /// <summary>
        /// Max duration for a medium shake
        /// </summary>
        private const float _mediumDuration = .5f;

        /// <summary>
        /// Singleton reference
        /// </summary>
        private static ScreenShaker _instance;

        /// <summary>
        /// Total time left for each type of shakes
        /// </summary>
        private float[] _shakeTime;

        /// <summary>
        /// Current time of shake
        /// </summary>
        private float[] _currentShakeTime;

        /// <summary>
        /// Initial power of the shake
        /// </summary>
        private float[] _shakeFore;

        /// <summary>
        /// Last fired colliding object
        /// </summary>
        private object _shakedObject;

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ScreenShaker() { }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static ScreenShaker Instance { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Clears all shakes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
            // Reset replaces the arrays rather than zeroing them, so any shake in progress is
            // dropped. Update indexes these arrays, so Reset must run before the first Update or
            // it throws a null reference.
            _shakeTime = new float[(int)ScreenShakeType.SIZE];
            // All three arrays are sized by ScreenShakeType.SIZE, one slot per shake type, and
            // must stay the same length because one index is shared across them.
            _currentShakeTime = new float[(int)ScreenShakeType.SIZE];
            _shakeFore = new float[(int)ScreenShakeType.SIZE];
        }

        /// <summary>
        /// Updates time of active shakes
        /// </summary>
        /// <param name="gameTime">Deltatime in seconds</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime) {
            for (var i = 0; i < (int)ScreenShakeType.SIZE; i++) {
                // Only types with time left advance, so an ended shake stops here and may stay
                // slightly negative, e.g. 0.01 left minus a 0.016 step leaves -0.006.
                if (_shakeTime[i] > 0) {
                    _shakeTime[i] -= gameTime;
                    // Elapsed time counts up while the time left counts down. Update never resets
                    // it, so it keeps growing until Reset.
                    _currentShakeTime[i] += gameTime;
                }
            }
        }

        /// <summary>
        /// Fires a screen shake
        /// </summary>
        /// <param name="shakeForce">How powerful could the shake be</param>
        /// <param name="shakeDuration">How could the effect last</param>
        /// <param name="type">Which shake will be added</param>
        /// <param name="direction">The direction that the shake will consider. Should be toward the shaked object</param>
        /// <param name="shakedObject">Which object is generating the shake. Only one shake is allowed per object</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShakeScreen(ScreenShakeForce shakeForce, ScreenShakeDuration shakeDuration, ScreenShakeType type, Vector2 direction, object shakedObject = null) {

        }

    }
}
