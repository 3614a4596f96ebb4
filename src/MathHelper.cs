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

        public const float Pi = PI;
        public const float TwoPi = PI * 2f;
        public const float PiOver2 = PI / 2f;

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
            _deBruijnBit = new int[32];
            for (int i = 0; i < 32; i++)
                _deBruijnBit[(int)((0x077CB531u << i) >> 27)] = i;
            _deBruijnBitLong = new int[64];
            for (int i = 0; i < 64; i++)
                _deBruijnBitLong[(int)((0x03F79D71B4CB0A89ul << i) >> 58)] = i;
        }

        /// <summary>
        /// Integer log of a power of 2 (index of its lowest set bit)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Log2(int value) {
            return _deBruijnBit[(int)(((uint)(value & -value) * 0x077CB531u) >> 27)];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Log2(long value) {
            return _deBruijnBitLong[(int)(((ulong)(value & -value) * 0x03F79D71B4CB0A89ul) >> 58)];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Min(float value1, float value2) {
            return value1 < value2 ? value1 : value2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Lerp(float value1, float value2, float amount) {
            return value1 + (value2 - value1) * amount;
        }
    }
}
