namespace ScourgeBringer
{
    sealed class SaveDirectoryHelper
    {
        private static SaveDirectoryHelper _instance;
        /// <summary>
        /// Built on first access and reused for every later lookup.
        /// </summary>
        public static SaveDirectoryHelper Instance => _instance ?? (_instance = new SaveDirectoryHelper());

        /// <summary>
        /// Read-only, so callers cannot change where saves go.
        /// </summary>
        public string Path { get; }

        private string _saveDirectory;

        private SaveDirectoryHelper()
        {
        }
    }
}
