using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    sealed class MoneyManager
    {
        // Singleton
        private static MoneyManager _instance;
        /// <summary>
        /// Built on first access, like the other singletons here.
        /// </summary>
        public static MoneyManager Instance => _instance ?? (_instance = new MoneyManager());

        public MoneyPool Pool;

        /// <summary>
        /// Holds the same number, 4, as Money.BossTypeStart.
        /// </summary>
        public const int MaxMoneyValue = 4;
        int[] _moneyValue;

        private MoneyManager()
        {
            Pool = new MoneyPool();
            // Values of the coin types 0 to 3; boss coins (from BossTypeStart) are worth the same
            _moneyValue = new[] { 1, 5, 10, 50 };
        }

        public void Clean()
        {
            Pool.Clean();
        }

        public int[] MoneyValue { get { return _moneyValue; } }

        /// <summary>
        /// A money amount between min and max
        /// </summary>
        public int TryDropMoney(int min, int max)
        {
            return min + Randomizer.Instance.Main.Next(max - min + 1);
        }
    }
}
