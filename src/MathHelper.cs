namespace ScourgeBringer {
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Proxy of the original classs with a different
    /// implementation of the integer power method
    /// </summary>
    internal static class MathHelper {
        /// <summary>
        /// True PI value
        /// </summary>
        public const float PI = 3.1415927f;

        /// <summary>
        /// Represents values to calculate powers of 2 with binary operations
        /// </summary>
        private static int[] _deBruijnBit;

        /// <summary>
        /// Represents values to calculate powers of 2 in a long type
        /// </summary>
        private static int[] _deBruijnBitLong;

        /// <summary>
        /// Static initialization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MathHelper() {
        }
    }
}
