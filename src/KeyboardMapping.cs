/*
 * Holds a binding to either a keyboard key or a mouse button or wheel direction, with a display
 * Name. It tests for held and newly pressed against keyboard and mouse states, and has a binary
 * form of one type byte and one int32. InputManager keeps these in fields, and the mouse-keyboard
 * handler copies them.
 */
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    struct KeyboardMapping
    {
        /// <summary>
        /// Chooses which of the next two fields is meaningful; the other keeps its default or
        /// earlier value.
        /// </summary>
        private KeyboardMappingType _type;

        private Keys _keyboardKey;
        private MouseButton _mouseButton;

        /// <summary>
        /// The enum name of the key or mouse button, refreshed by both constructors and by Read.
        /// </summary>
        public string Name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyboardMapping(Keys key) : this()
        {
            _type = KeyboardMappingType.Keyboard;
            _keyboardKey = key;
            ToHumanReadable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyboardMapping(MouseButton mouseButton) : this()
        {
            _type = KeyboardMappingType.Mouse;
            _mouseButton = mouseButton;
            ToHumanReadable();
        }

        public KeyboardMappingType Type => _type;
        public Keys Key => _keyboardKey;
        public MouseButton MouseButton => _mouseButton;

        private void ToHumanReadable()
        {
            Name = _type == KeyboardMappingType.Keyboard ? _keyboardKey.ToString() : _mouseButton.ToString();
        }

        /// <summary>
        /// Held in the given states; a wheel binding is held on the frame the wheel turns its way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDown(KeyboardState keyboard, MouseState mouse, MouseState previousMouse)
        {
            if (_type == KeyboardMappingType.Keyboard)
                return keyboard.IsKeyDown(_keyboardKey);
            // Every mouse value not listed, WheelDown included, falls to the default case.
            switch (_mouseButton)
            {
                case MouseButton.LeftButton: return mouse.LeftButton == ButtonState.Pressed;
                case MouseButton.RightButton: return mouse.RightButton == ButtonState.Pressed;
                case MouseButton.XButton1: return mouse.XButton1 == ButtonState.Pressed;
                case MouseButton.XButton2: return mouse.XButton2 == ButtonState.Pressed;
                case MouseButton.MiddleButton: return mouse.MiddleButton == ButtonState.Pressed;
                // Wheel bindings compare scroll totals: a total of 120 after 0 is a WheelUp.
                case MouseButton.WheelUp: return mouse.ScrollWheelValue > previousMouse.ScrollWheelValue;
                default: return mouse.ScrollWheelValue < previousMouse.ScrollWheelValue;
            }
        }

        /// <summary>
        /// Down in the current states and up in the previous ones: a held key counts once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPressed(KeyboardState keyboard, MouseState mouse, KeyboardState previousKeyboard, MouseState previousMouse)
        {
            // For wheel bindings, the second test compares the previous mouse with itself, which
            // is never a turn, so a wheel turn always counts as a press.
            return IsDown(keyboard, mouse, previousMouse) && !IsDown(previousKeyboard, previousMouse, previousMouse);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(BinaryReader reader)
        {
            // One byte for the type, then the key or the mouse button as an int
            _type = (KeyboardMappingType)reader.ReadByte();
            // Read and Write must agree: one type byte, then a little-endian int32 of the key or
            // mouse button, 5 bytes per binding. An unknown type byte throws InvalidDataException,
            // which InputManager's loader turns into defaults.
            if (_type == KeyboardMappingType.Keyboard)
                _keyboardKey = (Keys)reader.ReadInt32();
            else if (_type == KeyboardMappingType.Mouse)
                _mouseButton = (MouseButton)reader.ReadInt32();
            else
                throw new InvalidDataException();
            ToHumanReadable();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)_type);
            writer.Write(_type == KeyboardMappingType.Keyboard ? (int)_keyboardKey : (int)_mouseButton);
        }
    }
}
