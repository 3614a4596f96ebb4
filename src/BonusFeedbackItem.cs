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
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BonusFeedbackItem(BonusFeedbackType type) {
            // A struct constructor must assign every field. default(BonusFeedbackItem) skips this
            // and leaves _currentTime at 0 instead of the full duration.
            _type = type;
            _value1 = 0;
            _value2 = 0;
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
        }
    }
}
