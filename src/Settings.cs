namespace ScourgeBringer
{
    /// <summary>
    /// Platforms the preferences tell apart; this build runs on the desktop
    /// </summary>
    enum Platform
    {
        Desktop,
        Ouya
    }

    static class Settings
    {
        public static Platform Platform => Platform.Desktop;
    }
}
