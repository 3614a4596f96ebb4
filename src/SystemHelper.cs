/*
 * Opens links through the system shell and gives the save folder as the location of the game's
 * files.
 */
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    static class SystemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenUrl(string url)
        {
            // The system's handler opens the link; without one, nothing happens
            try
            {
                // UseShellExecute hands the URL to the shell instead of running it as a program.
                // The process handle, which may be null, is disposed at once without stopping the
                // process.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true })?.Dispose();
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        /// <summary>
        /// The same folder InputManager saves the bindings in.
        /// </summary>
        public static string FilesLocation => SaveDirectoryHelper.Instance.Path;
    }
}
