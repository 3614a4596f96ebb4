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
            _moneys = new Money[_maxMoneys];
        }

        public int Count { get { return _activeMoneys; } }

        public void Clean()
        {
            _activeMoneys = 0;
            _startMoney = 0;
        }

        public void Add(int type, Vector2 position, Vector2 direction)
        {
            Money money;
            // When the pool is full, the oldest coin is overwritten and the head advances
            if (_activeMoneys >= _maxMoneys)
            {
                money = _moneys[_startMoney];
                _startMoney = (_startMoney + 1) % _maxMoneys;
            }
            else
            {
                int index = (_startMoney + _activeMoneys) % _maxMoneys;
                money = _moneys[index] ??= new Money();
                _activeMoneys += 1;
            }
            money.Init(type, position, direction);
        }

        /// <summary>
        /// An amount in coins, the biggest first, from type typeStart up (boss coins from
        /// Money.BossTypeStart), each thrown within spread around angle
        /// </summary>
        public void Add(int amount, int typeStart, Vector2 position, float angle, float spread)
        {
            int[] values = MoneyManager.Instance.MoneyValue;
            for (int type = values.Length - 1; type >= 0; type--)
                for (; amount >= values[type]; amount -= values[type])
                {
                    float coinAngle = angle + (Randomizer.Instance.Main.NextFloat() - 0.5f) * spread;
                    Add(typeStart + type, position, new Vector2((float)System.Math.Cos(coinAngle), (float)System.Math.Sin(coinAngle)));
                }
        }

        /// <summary>
        /// A coin that reaches the player is added to the run's money; its slot swaps with the
        /// head, which then advances, and i steps back so the swapped coin is not skipped
        /// </summary>
        public void Update(float gameTime, Vector2 playerPosition)
        {
            for (var i = 0; i < _activeMoneys; i += 1)
            {
                int index = (_startMoney + i) % _maxMoneys;
                var money = _moneys[index];
                if (money.Update(gameTime, playerPosition))
                {
                    GameStates.Instance.AddMoney(money.Value);
                    SoundManager.PlayLevelSound(SoundEvent.PlayerCollectBlood);
                    _moneys[index] = _moneys[_startMoney];
                    _moneys[_startMoney] = money;
                    _startMoney = (_startMoney + 1) % _maxMoneys;
                    _activeMoneys -= 1;
                    i -= 1;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            for (var i = 0; i < _activeMoneys; i += 1)
                _moneys[(_startMoney + i) % _maxMoneys].Draw(spriteBatch, scenePosition);
        }
    }
}
