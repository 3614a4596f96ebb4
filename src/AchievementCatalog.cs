namespace ScourgeBringer
{
    /// <summary>
    /// One achievement's step: whether it is acquired
    /// </summary>
    sealed class AchievementStep
    {
        public Achievement Id;
        public bool Acquired;
    }

    /// <summary>
    /// The achievements' steps, one for each Achievement
    /// </summary>
    sealed class Bestiary
    {
        readonly AchievementStep[] _steps = new AchievementStep[(int)Achievement.COUNT];

        public void AddStep(Achievement id) => _steps[(int)id] = new AchievementStep { Id = id, Acquired = GameStates.Instance.AcquiredAchievements[(int)id] };

        public AchievementStep this[Achievement id] => _steps[(int)id];

        public int AcquiredCount
        {
            get
            {
                int count = 0;
                foreach (var step in _steps)
                    if (step != null && step.Acquired)
                        count++;
                return count;
            }
        }
    }

    /// <summary>
    /// The achievements known to the game, as GameStates reads them
    /// </summary>
    static class AchievementCatalog
    {
        public static Bestiary Bestiary;

        public static AchievementStep GetAchievement(Achievement id) => Bestiary?[id];

        public static int AchievementAcquired => Bestiary?.AcquiredCount ?? 0;
    }
}
