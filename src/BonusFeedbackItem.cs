namespace ScourgeBringer {
    using System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents a bonus collected feedback info
    /// </summary>
    internal struct BonusFeedbackItem {
        /// <summary>
        /// Collected bonus type
        /// </summary>
        private BonusFeedbackType _type;

        /// <summary>
        /// Value associated with this type
        /// </summary>
        private int _value1;

        /// <summary>
        /// Second Value associated with this type
        /// </summary>
        private int _value2;

        /// <summary>
        /// Current time of the feedback
        /// </summary>
        private float _currentTime;

        /// <summary>
        /// Total duration (2.5s)
        /// </summary>
        private const float _totalDuration = 2.5f;

        /// <summary>
        /// Time of yellow color on the text (0.1s)
        /// </summary>
        private const float _yellowTime = 0.1f;

        /// <summary>
        /// Time of white color on the text (0.1s)
        /// </summary>
        private const float _whiteTime = 0.1f;

        /// <summary>
        /// Total blink time (0.75s)
        /// </summary>
        private const float _totalBlink = 0.75f;

        /// <summary>
        /// Each cycle of blink (0.1s)
        /// </summary>
        private const float _blinkTime = 0.1f;

        /// <summary>
        /// Blink generator
        /// </summary>
        private float _currentBlinkTime;

        /// <summary>
        /// Is this item blinking?
        /// </summary>
        private bool _blinking;

        /// <summary>
        /// Represents a bonus collected feedback info
        /// </summary>
        /// <param name="type">Collected bonus type</param>
        /// <param name="value1">Value associated with this type</param>
        /// <param name="value2">Second value, shown after the first when not 0</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BonusFeedbackItem(BonusFeedbackType type, int value1 = 0, int value2 = 0) {
            // A struct constructor must assign every field. default(BonusFeedbackItem) skips this
            // and leaves _currentTime at 0 instead of the full duration.
            _type = type;
            _value1 = value1;
            _value2 = value2;
            // Starts at the full 2.5 s, so a new item shows for its whole duration.
            _currentTime = _totalDuration;
            // Blinking starts off. The constants give 0.75 s of 0.1 s cycles once it starts, about
            // 7 cycles.
            _currentBlinkTime = 0.0f;
            _blinking = false;
        }

        /// <summary>
        /// Draws the text and the icon
        /// </summary>
        /// <param name="spriteBatch">Spritebatch</param>
        /// <param name="texture">Atlas texture</param>
        /// <param name="playerPosition">Where is the posizioned in screen</param>
        /// <param name="scenePosition">World position</param>
        /// <param name="index">Index of the element (how is going to stack)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 playerPosition, Vector2 scenePosition, int index) {
            if (_blinking && (int)(_currentBlinkTime / _blinkTime) % 2 == 1) {
                return;
            }
            float elapsed = _totalDuration - _currentTime;
            var color = elapsed < _yellowTime ? Color.Yellow : elapsed < _yellowTime + _whiteTime ? Color.White : new Color(190, 190, 210);
            var position = playerPosition - scenePosition + new Vector2(0, -24 - index * 10);
            // The icon of the type in the UI texture's row of bonus icons, then the value
            spriteBatch.Draw(texture, position - new Vector2(12, 0), new Rectangle((int)_type * 8, 40, 8, 8), Color.White);
            TextureManager.Instance.Font.DrawString(spriteBatch, "+" + _value1 + (_value2 != 0 ? "/" + _value2 : ""), position, color);
        }

        /// <summary>
        /// Counts the feedback down; it blinks at the end of its duration
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime) {
            _currentTime -= gameTime;
            _blinking = _currentTime < _totalBlink;
            if (_blinking) {
                _currentBlinkTime += gameTime;
            }
        }

        /// <summary>
        /// The feedback has shown for its whole duration
        /// </summary>
        public bool IsFinished => _currentTime <= 0;
    }
}
