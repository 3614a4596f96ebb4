/*
 * One coin. MoneyPool reuses instances, calling Init, then Update each frame until it returns
 * true, and Draw. A coin first flies out along its spawn direction, then speeds up toward the
 * player and counts as collected within 10 px. Its type picks both its value and its sprite row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    sealed class Money
    {
        public const int TextureId = 0;

        /// <summary>
        /// Types from 4 on are boss coins. Value wraps them onto the four base values, so type 6 is
        /// worth what type 2 is.
        /// </summary>
        public const int BossTypeStart = 4;

        private int _type;

        private int _currentFrame;
        private float _currentTime;
        private float _expandTime;
        private float _expandDistance;
        /// <summary>
        /// The spread distance, widened to the skill distance when GameStates reports HasTurboLoot.
        /// </summary>
        private const float _baseExpandDistance = 32;
        private const float _skillExpandDistance = 48;

        private float _trackingSpeed;
        private const float _trackingAcceleration = 800;
        private const float _maxSpeed = 400;
        private const float _animFrameTime = 0.1f;
        private float _currentAnimTime;

        /// <summary>
        /// Squared, so collection happens within 10 px.
        /// </summary>
        private const float _lootRangeSquared = 100;

        /// <summary>
        /// The trail sprite sits up to 5 px behind the coin, scaled by the tracking speed.
        /// </summary>
        private const int _maxTrailOffset = -5;

        // Sheet cells: 8 px frames of 4, one row per type, in Common 0
        private const int _frameSize = 8;
        private const int _frameCount = 4;

        private Vector2 _position;
        private Vector2 _direction;

        /// <summary>
        /// Resets every per-flight value, since pooled instances are reused.
        /// </summary>
        public void Init(int type, Vector2 position, Vector2 direction)
        {
            _type = type;
            _position = position;
            _direction = direction;
            _currentFrame = 0;
            _currentTime = 0;
            _currentAnimTime = 0;
            _trackingSpeed = 0;
            _expandDistance = GameStates.Instance.HasTurboLoot ? _skillExpandDistance : _baseExpandDistance;
            // The spread time is four times the time to cover the distance at top speed: 32 / 400
            // * 4 = 0.32 s, or 0.48 s for 48. The spread speed is thus always 100 px/s.
            _expandTime = _expandDistance / _maxSpeed * 4;
        }

        public int Value { get { return MoneyManager.Instance.MoneyValue[_type % BossTypeStart]; } }

        /// <summary>
        /// Spreads out along its direction for its expand time, then flies to the player faster and
        /// faster; true once it reaches the player
        /// </summary>
        public bool Update(float gameTime, Vector2 playerPosition)
        {
            _currentAnimTime += gameTime;
            // At most one frame advance per update, whatever the frame length.
            if (_currentAnimTime >= _animFrameTime)
            {
                _currentAnimTime -= _animFrameTime;
                _currentFrame = (_currentFrame + 1) % _frameCount;
            }
            _currentTime += gameTime;
            // During the spread, the distance covered scales with the spawn direction's length.
            if (_currentTime < _expandTime)
            {
                _position += _direction * (_expandDistance / _expandTime) * gameTime;
                return false;
            }
            // From rest, the tracking speed reaches the 400 cap after 0.5 s.
            _trackingSpeed = MathHelper.Min(_maxSpeed, _trackingSpeed + _trackingAcceleration * gameTime);
            Vector2 toPlayer = playerPosition - _position;
            if (toPlayer.LengthSquared() < _lootRangeSquared)
                return true;
            // toPlayer is at least 10 px long here, so normalizing never divides by zero.
            _direction = Vector2.Normalize(toPlayer);
            // The step is clamped to the remaining distance, so the coin never passes the player.
            _position += _direction * MathHelper.Min(_trackingSpeed * gameTime, toPlayer.Length());
            return false;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            var texture = TextureManager.Instance[TextureId, TextureType.Common];
            // The column follows the animation frame and the row the type, boss types included.
            var source = new Rectangle(_currentFrame * _frameSize, _type * _frameSize, _frameSize, _frameSize);
            var origin = new Vector2(_frameSize / 2);
            // The trail, at half alpha, only shows once the coin is homing.
            if (_trackingSpeed > 0)
                spriteBatch.Draw(texture, _position + _direction * _maxTrailOffset * (_trackingSpeed / _maxSpeed) - scenePosition, source, Color.Gold * 0.5f, 0, origin, 1, SpriteEffects.None, 0);
            spriteBatch.Draw(texture, _position - scenePosition, source, Color.Gold, 0, origin, 1, SpriteEffects.None, 0);
        }
    }
}
