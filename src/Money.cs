using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    sealed class Money
    {
        public const int TextureId = 0;

        /// <summary>
        /// Type values from 4 upward are boss money.
        /// </summary>
        public const int BossTypeStart = 4;

        private int _type;

        private int _currentFrame;
        private float _currentTime;
        private float _expandTime;
        private float _expandDistance;
        /// <summary>
        /// Expand distance is 32 normally and 48 with the skill.
        /// </summary>
        private const float _baseExpandDistance = 32;
        private const float _skillExpandDistance = 48;

        private float _trackingSpeed;
        /// <summary>
        /// Starting from zero, 800 units/s² reaches the 400 cap in 0.5 s.
        /// </summary>
        private const float _trackingAcceleration = 800;
        private const float _maxSpeed = 400;
        private const float _animFrameTime = 0.1f;
        private float _currentAnimTime;

        /// <summary>
        /// Compared with a squared distance, so no square root is needed; 100 means a radius of 10.
        /// </summary>
        private const float _lootRangeSquared = 100;

        private const int _maxTrailOffset = -5;

        public void Init(int type, Vector2 position, Vector2 direction)
        {
        }

        public int Value { get; }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }
    }
}
