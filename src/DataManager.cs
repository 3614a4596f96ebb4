namespace ScourgeBringer
{
    /// <summary>
    /// The game mode and the first-run state that progress loading and saving reads
    /// </summary>
    enum GameModeType
    {
        Normal,
        PostGame
    }

    sealed class DataManager
    {
        private static DataManager _instance;
        public static DataManager Instance => _instance ?? (_instance = new DataManager());

        private DataManager()
        {
        }

        /// <summary>
        /// Debug levels stay off
        /// </summary>
        public bool DEBUG_MODE => false;

        /// <summary>
        /// Saves also write a backup copy, once progress was read from a file
        /// </summary>
        public bool CanBackupGameState => !IsFirstRun;

        /// <summary>
        /// Set when no readable progress was found
        /// </summary>
        public bool IsFirstRun { get; set; }

        public GameModeType GameMode => GameStates.Instance.IsPostGame ? GameModeType.PostGame : GameModeType.Normal;

        /// <summary>
        /// Max HP at the start of a run, with the bonus HP given
        /// </summary>
        public static int ComputeMaxHP(int bonus) => StartingMaxHP + bonus;

        public const int StartingMaxHP = 6;
    }
}
