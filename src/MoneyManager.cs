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
        }

        public void Clean()
        {
        }

        public int[] MoneyValue { get; }

        /// <summary>
        /// A money amount between min and max
        /// </summary>
        public int TryDropMoney(int min, int max)
        {
            return min;
        }
    }
}
