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
        /// Direction of each type of shakes
        /// </summary>
        private Vector2[] _shakeDirection;

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ScreenShaker() { Reset(); }

        /// <summary>
        /// Gets the singleton reference
        /// </summary>
        public static ScreenShaker Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ??= new ScreenShaker(); } }

        /// <summary>
        /// Clears all shakes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
            // Reset replaces the arrays rather than zeroing them, so any shake in progress is
            // dropped. Update indexes these arrays, so Reset must run before the first Update or
            // it throws a null reference.
            _shakeTime = new float[(int)ScreenShakeType.Count];
            // All three arrays are sized by ScreenShakeType.Count, one slot per shake type, and
            // must stay the same length because one index is shared across them.
            _currentShakeTime = new float[(int)ScreenShakeType.Count];
            _shakeFore = new float[(int)ScreenShakeType.Count];
            _shakeDirection = new Vector2[(int)ScreenShakeType.Count];
        }

        /// <summary>
        /// Updates time of active shakes
        /// </summary>
        /// <param name="gameTime">Deltatime in seconds</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime) {
            for (var i = 0; i < (int)ScreenShakeType.Count; i++) {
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
            var i = (int)type;
            if (shakedObject != null && shakedObject == _shakedObject && _shakeTime[i] > 0)
                return;
            _shakedObject = shakedObject;
            _shakeFore[i] = shakeForce == ScreenShakeForce.MediumForce ? _mediumForce : shakeForce == ScreenShakeForce.SmallForce ? _smallForce : 0f;
            _shakeTime[i] = shakeDuration == ScreenShakeDuration.MediumDuration ? _mediumDuration : shakeDuration == ScreenShakeDuration.ShortDuration ? _shortDuration : 0f;
            _currentShakeTime[i] = 0f;
            _shakeDirection[i] = direction == Vector2.Zero ? direction : Vector2.Normalize(direction);
        }

        /// <summary>
        /// Offset to draw with for a type of shakes, following the screenshake preference
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 Offset(ScreenShakeType type) {
            var i = (int)type;
            var setting = UserPreferences.Instance.Screenshake;
            if (_shakeTime[i] <= 0 || setting == ScreenShakeSettingType.Disabled)
                return Vector2.Zero;
            // The force fades out as the time left runs down; Vlambeer doubles it
            var t = _currentShakeTime[i];
            var force = _shakeFore[i] * _shakeTime[i] / (_shakeTime[i] + t) * (setting == ScreenShakeSettingType.Vlambeer ? 2f : 1f);
            var direction = _shakeDirection[i] == Vector2.Zero ? new Vector2((float)System.Math.Cos(t * 50f), (float)System.Math.Sin(t * 70f)) : _shakeDirection[i];
            return direction * force * (float)System.Math.Cos(t * 60f);
        }

    }
}
