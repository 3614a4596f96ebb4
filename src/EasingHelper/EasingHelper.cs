/*
 * Groups easing curves into static classes by family; only Cubic has a method, InOut, mapping
 * progress t to an eased value, while each other class holds just an empty static constructor
 * marked NoInlining.
 */
#region Using Statements
using System.Runtime.CompilerServices;
#endregion

namespace ScourgeBringer.EasingHelper {
    internal static class Expo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Expo() { }
    }

    internal static class Cubic {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Cubic() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float InOut(float t) {
            return t < 0.5f ? 4f * t * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) * (-2f * t + 2f) / 2f;
        }
    }

    internal static class Linear {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Linear() { }
    }

    internal static class Quad {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Quad() { }
    }

    internal static class Quart {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Quart() { }
    }

    internal static class Quint {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Quint() { }
    }

    internal static class Sine {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Sine() { }
    }
}
