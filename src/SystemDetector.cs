/*
 * Maps the current UI culture's two-letter language code to one of the game's languages, read
 * through a single instance made on first use. Any language code without a case here falls back to
 * EN.
 */
using System.Globalization;

namespace ScourgeBringer
{
    /// <summary>
    /// Facts about the system the game runs on
    /// </summary>
    sealed class SystemDetector
    {
        static SystemDetector _instance;

        public static SystemDetector Instance => _instance ?? (_instance = new SystemDetector());

        SystemDetector() { }

        /// <summary>
        /// Language of the system's culture, English when the game has no such language
        /// </summary>
        public Language SystemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "fr": return Language.FR;
                    case "it": return Language.IT;
                    case "de": return Language.DE;
                    case "es": return Language.SP;
                    case "ru": return Language.RU;
                    // Any Portuguese culture, such as "pt-PT", gives PB as well.
                    case "pt": return Language.PB;
                    // Chinese is split by the full culture name: "zh-Hant", "zh-TW" or "zh-HK"
                    // give CHT, while "zh-CN" or "zh-Hans" give CN.
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? Language.CHT : Language.CN;
                    case "ja": return Language.JP;
                    case "ko": return Language.KR;
                    case "pl": return Language.PL;
                    default: return Language.EN;
                }
            }
        }
    }
}
