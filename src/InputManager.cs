using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
    sealed class InputManager
    {
        // Singleton
        private static InputManager _instance;
        /// <summary>
        /// Built on first access and kept for the rest of the run; the constructor is private, so
        /// this is the only way to get the manager.
        /// </summary>
        public static InputManager Instance => _instance ?? (_instance = new InputManager());

        public bool IsTouch { get; private set; }

        private InputManager()
        {
        }

        // Reset device when world load
        public void Reset()
        {
        }

        // Keypress to rebind
        private bool _hasUpdatedGamepadMapping = false;
        /// <summary>
        /// Set by SetChangedGamepadMapping and SetChangedKeyboardMapping below, one flag per
        /// device, so a change to one device can be told apart from a change to the other.
        /// </summary>
        private bool _hasUpdatedKeyboardMapping = false;

        // Player input device (keyboard or gamepad)
        private IInputHandler _playerDevice;
        public IInputHandler PlayerDevice => _playerDevice;

        // Current device
        private bool _hasGamepad = false;
        private bool _previousKeyPress;
        private bool _previousEngagement;

        public void CheckGamepad()
        {
        }

        /// <summary>
        /// Raises the flag only; it writes nothing to disk by itself.
        /// </summary>
        public void SetChangedGamepadMapping()
        {
            _hasUpdatedGamepadMapping = true;
        }
        public void SetChangedKeyboardMapping()
        {
            _hasUpdatedKeyboardMapping = true;
        }

        public void RestoreDefaultMapping()
        {
            // Resets both devices, gamepad first and then keyboard; the two sets of bindings share
            // no fields.
            RestoreDefaultGamepadMapping();
            RestoreDefaultKeyboardMapping();
        }

        // Gamepad mapping
        public GamepadMapping UpButton;
        public GamepadMapping DownButton;
        public GamepadMapping LeftButton;
        public GamepadMapping RightButton;
        public GamepadMapping JumpButton;
        public GamepadMapping SlashButton;
        public GamepadMapping SmashButton;
        public GamepadMapping DashButton;
        public GamepadMapping FireButton;
        public GamepadMapping BlockMoveButton;
        public GamepadMapping SpecialButton;
        public GamepadMapping MapButton;

        /// <summary>
        /// Gamepad and keyboard bindings live in separate files, each with its own format version
        /// byte.
        /// </summary>
        private const string _gamepadMappingFile = "gamepad.map";
        private const byte _gamepadFileFormatVersion = 0;

        private const GamePadButton _defaultUpButton = GamePadButton.Up;
        private const GamePadButton _defaultdownButton = GamePadButton.Down;
        private const GamePadButton _defaultLeftButton = GamePadButton.Left;
        private const GamePadButton _defaultRightButton = GamePadButton.Right;
        /// <summary>
        /// Jump on A, attacks on X and Y, dash and fire on the right shoulder and trigger, block
        /// move and special on the left ones.
        /// </summary>
        private const GamePadButton _defaultJumpButton = GamePadButton.A;
        private const GamePadButton _defaultSlashButton = GamePadButton.X;
        private const GamePadButton _defaultSmashButton = GamePadButton.Y;
        private const GamePadButton _defaultDashButton = GamePadButton.RB;
        private const GamePadButton _defaultFireButton = GamePadButton.RT;
        private const GamePadButton _defaultBlockMoveButton = GamePadButton.LB;
        private const GamePadButton _defaultSpecialButton = GamePadButton.LT;
        private const GamePadButton _defaultMapButton = GamePadButton.B;

        void RestoreDefaultGamepadMapping()
        {
        }

        // Keyboard mapping
        public KeyboardMapping UpKey;
        public KeyboardMapping DownKey;
        public KeyboardMapping LeftKey;
        public KeyboardMapping RightKey;
        public KeyboardMapping JumpKey;
        public KeyboardMapping SlashKey;
        public KeyboardMapping SmashKey;
        public KeyboardMapping DashKey;
        public KeyboardMapping FireKey;
        public KeyboardMapping BlockMoveKey;
        public KeyboardMapping SpecialKey;
        public KeyboardMapping MapKey;

        private const string _keyboardMappingFile = "keyboard.map";
        private const byte _keyboardFileFormatVersion = 0;

        private const Keys _defaultUpKey = Keys.W;
        private const Keys _defaultdownKey = Keys.S;
        private const Keys _defaultLeftKey = Keys.A;
        private const Keys _defaultRightKey = Keys.D;
        private const Keys _defaultJumpKey = Keys.Space;
        /// <summary>
        /// Slash and fire default to mouse buttons, not keys, so a keyboard binding has to be able
        /// to hold either kind.
        /// </summary>
        private const MouseButton _defaultSlashKey = MouseButton.LeftButton; // Mouse
        private const Keys _defaultSmashKey = Keys.E;
        private const Keys _defaultDashKey = Keys.LeftShift;
        private const MouseButton _defaultFireKey = MouseButton.RightButton; // Mouse
        private const Keys _defaultBlockMoveKey = Keys.V;
        private const Keys _defaultSpecialKey = Keys.Q;
        private const Keys _defaultMapKey = Keys.Tab;

        void RestoreDefaultKeyboardMapping()
        {
        }

        private void LoadGamepadMapping()
        {
        }
        private void SaveGamepadMapping()
        {
        }

        private void LoadKeyboardMapping()
        {
        }
        private void SaveKeyboardMapping()
        {
        }

        public void LoadMapping()
        {
        }

        public void SaveMapping()
        {
        }
    }
}
