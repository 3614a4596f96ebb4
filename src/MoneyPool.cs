using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// Fixed store of Money objects that are reused instead of allocated per pickup.
    /// </summary>
    sealed class MoneyPool
    {
        /// <summary>
        /// At most 400 coins can be held in the pool at once.
        /// </summary>
        private const int _maxMoneys = 400;

        // Pointers
        private Money[] _moneys;

        // Index
        private int _activeMoneys;

        // Init
        private int _startMoney;

        public MoneyPool()
        {
        }

        public int Count { get; }

        public void Clean()
        {
        }

        public void Add(int type, Vector2 position, Vector2 direction)
        {
        }

        public void Update(float gameTime, Vector2 playerPosition)
        {
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }
    }
}
