using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    static class SystemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenUrl(string url)
        {
        }

        /// <summary>
        /// Static and read-only; callers cannot set it.
        /// </summary>
        public static string FilesLocation { get; }
    }
}
