using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// One keyboard-side binding, built from either a key or a mouse button through its own
    /// constructor.
    /// </summary>
    struct KeyboardMapping
    {
        private KeyboardMappingType _type;

        private Keys _keyboardKey;
        private MouseButton _mouseButton;

        public string Name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyboardMapping(Keys key) : this()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyboardMapping(MouseButton mouseButton) : this()
        {
        }

        private void ToHumanReadable()
        {
        }

        /// <summary>
        /// Read and Write must handle the same fields in the same order, or saved bindings load
        /// wrongly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(BinaryReader reader)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(BinaryWriter writer)
        {
        }
    }
}
