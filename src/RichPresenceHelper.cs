/*
 * A singleton whose SetPresence takes a presence value and does nothing with it, so callers can
 * report every change without effect.
 */
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    class RichPresenceHelper
    {
        private static RichPresenceHelper _instance;
        public static RichPresenceHelper Instance => _instance ?? (_instance = new RichPresenceHelper());

        [MethodImpl(MethodImplOptions.NoInlining)]
        RichPresenceHelper()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPresence(RichPresence presence)
        {
            // No presence service on this platform: nothing to tell
        }
    }
}
