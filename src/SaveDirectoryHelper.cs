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
        public string Path => _saveDirectory;

        private string _saveDirectory;

        /// <summary>
        /// A file's path in the user folder
        /// </summary>
        public string GetInvariantUserDirectoryPath(string fileName) => System.IO.Path.Combine(_saveDirectory, fileName);

        private SaveDirectoryHelper()
        {
            // The user's application data folder, in a folder named after the game's namespace
            _saveDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData, System.Environment.SpecialFolderOption.Create), typeof(SaveDirectoryHelper).Namespace);
        }
    }
}
