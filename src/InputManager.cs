/*
 * Keeps the player's bindings, creates the single player input device, and loads and saves the
 * bindings. The twelve gamepad and twelve keyboard bindings are public fields, which Controllers
 * reads and Assign writes by field name through reflection for the controls menu. Loading and
 * saving go through two small binary files in the save folder, falling back to defaults on bad
 * data. Both end with UpdateMapping, so the device copies the new bindings. CheckGamepad must run
 * before PlayerDevice is set, and code that reads it, such as a shop drop, checks it for null.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace ScourgeBringer
{
    sealed class InputManager
    {
        // Singleton
        private static InputManager _instance;
        /// <summary>
        /// Created on first use. The constructor sets the default bindings, so every binding field
        /// holds a value before any load.
        /// </summary>
        public static InputManager Instance => _instance ?? (_instance = new InputManager());

        /// <summary>
        /// Read from the touch panel once, when the device is created.
        /// </summary>
        public bool IsTouch { get; private set; }

        private InputManager()
        {
            RestoreDefaultMapping();
        }

        // Reset device when world load
        public void Reset()
        {
            // Does nothing before CheckGamepad has created a device.
            _playerDevice?.Stop();
        }

        // Keypress to rebind
        private bool _hasUpdatedGamepadMapping = false;
        /// <summary>
        /// Set by SetChangedGamepadMapping and SetChangedKeyboardMapping, and cleared by
        /// SaveMapping. Assign does not set them, so after a rebind the settings code must call the
        /// matching SetChanged method for SaveMapping to write anything.
        /// </summary>
        private bool _hasUpdatedKeyboardMapping = false;

        // Player input device (keyboard or gamepad)
        private IInputHandler _playerDevice;
        public IInputHandler PlayerDevice => _playerDevice;

        // Current device
        private bool _hasGamepad = false;
        private bool _previousKeyPress;
        private bool _previousEngagement;

        /// <summary>
        /// The device is made on the first call only. Every later call just reads which handler has
        /// priority.
        /// </summary>
        public void CheckGamepad()
        {
            // One device for the player: keyboard and mouse and every pad at once
            if (_playerDevice == null)
            {
                // Player index 0, starting with mouse and keyboard in priority.
                _playerDevice = new HybridMouseGamePadInputHandler(0, InputHandlerTypes.MouseKeyboard);
                IsTouch = TouchPanel.GetCapabilities().IsConnected;
            }
            // The device in use is the one pressed last (HandlerPriority)
            _hasGamepad = _playerDevice.HandlerPriority == InputHandlerTypes.GamePad;
        }

        /// <summary>
        /// Window position to scene position, the scene being placed in the window as GameMain
        /// draws it.
        /// </summary>
        internal static Point? ToScene(Vector2 position)
        {
            // Null when no GameMain instance exists.
            return GameMain.Instance?.ToScenePosition(position.ToPoint());
        }

        /// <summary>
        /// One binding as the [Controls] section of settings.ini keeps it: a pad button, a key or a
        /// mouse button
        /// </summary>
        public struct Control
        {
            /// <summary>
            /// Unknown for a keyboard or mouse binding; set only for pad bindings. For pad
            /// bindings, the key and mouse fields keep their default values.
            /// </summary>
            public GamePadButton AssignedButton;
            public bool AssignedKey;
            public Keys Key;
            public bool AssignedMouse;
            public MouseButton MouseButton;
        }

        /// <summary>
        /// The bindings of both devices, by the name of their field (UpKey, UpButton...)
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Control> Controllers
        {
            // Builds a new dictionary on each read, so the entries are snapshots and changing one
            // changes no binding. Reflection lists the public fields and keeps only those holding
            // a KeyboardMapping or a GamepadMapping, keyed by field name, such as JumpKey or
            // JumpButton.
            get
            {
                var controls = new System.Collections.Generic.Dictionary<string, Control>();
                foreach (var member in typeof(InputManager).GetFields())
                    if (member.GetValue(this) is KeyboardMapping key)
                        controls[member.Name] = new Control { AssignedButton = GamePadButton.Unknown, AssignedKey = key.Type == KeyboardMappingType.Keyboard, Key = key.Key, AssignedMouse = key.Type == KeyboardMappingType.Mouse, MouseButton = key.MouseButton };
                    else if (member.GetValue(this) is GamepadMapping button)
                        controls[member.Name] = new Control { AssignedButton = button.Button };
                return controls;
            }
        }

        /// <summary>
        /// control is a field name such as JumpKey; a key binding goes only into a KeyboardMapping
        /// field.
        /// </summary>
        public void AssignKey(string control, Keys key) => Assign(control, new KeyboardMapping(key));

        public void AssignMouse(string control, MouseButton mouseButton) => Assign(control, new KeyboardMapping(mouseButton));

        /// <summary>
        /// Pad bindings go only into GamepadMapping fields, such as JumpButton.
        /// </summary>
        public void AssignButton(string control, GamePadButton button) => Assign(control, new GamepadMapping(button));

        /// <summary>
        /// Sets a binding of the device the mapping is for; a mapping of the other device is ignored
        /// </summary>
        void Assign(string control, object mapping)
        {
            // An unknown name gives null and nothing happens. SetValue writes the boxed mapping
            // into the field, but the device only sees it after UpdateMapping, which LoadMapping
            // and SaveMapping call.
            var field = typeof(InputManager).GetField(control);
            if (field != null && field.FieldType == mapping.GetType())
                field.SetValue(this, mapping);
        }

        public void SetChangedGamepadMapping()
        {
            _hasUpdatedGamepadMapping = true;
        }
        public void SetChangedKeyboardMapping()
        {
            _hasUpdatedKeyboardMapping = true;
        }

        /// <summary>
        /// Resets the fields only: the device keeps its copy, and the changed flags stay as they
        /// were.
        /// </summary>
        public void RestoreDefaultMapping()
        {
            RestoreDefaultGamepadMapping();
            RestoreDefaultKeyboardMapping();
        }

        // Gamepad mapping
        public GamepadMapping UpButton;
        /// <summary>
        /// Load and Save read and write the pad bindings in this order, Up to Map, so the file's
        /// layout follows it.
        /// </summary>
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
        /// Looked up in the folder given to LoadMapping or SaveMapping.
        /// </summary>
        private const string _gamepadMappingFile = "gamepad.map";
        /// <summary>
        /// The first byte of the file; a file with another value loads as defaults.
        /// </summary>
        private const byte _gamepadFileFormatVersion = 0;

        private const GamePadButton _defaultUpButton = GamePadButton.Up;
        private const GamePadButton _defaultdownButton = GamePadButton.Down;
        private const GamePadButton _defaultLeftButton = GamePadButton.Left;
        private const GamePadButton _defaultRightButton = GamePadButton.Right;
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
            UpButton = new GamepadMapping(_defaultUpButton);
            DownButton = new GamepadMapping(_defaultdownButton);
            LeftButton = new GamepadMapping(_defaultLeftButton);
            RightButton = new GamepadMapping(_defaultRightButton);
            JumpButton = new GamepadMapping(_defaultJumpButton);
            SlashButton = new GamepadMapping(_defaultSlashButton);
            SmashButton = new GamepadMapping(_defaultSmashButton);
            DashButton = new GamepadMapping(_defaultDashButton);
            FireButton = new GamepadMapping(_defaultFireButton);
            BlockMoveButton = new GamepadMapping(_defaultBlockMoveButton);
            SpecialButton = new GamepadMapping(_defaultSpecialButton);
            MapButton = new GamepadMapping(_defaultMapButton);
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
        /// Slash and Fire default to mouse buttons, built through KeyboardMapping's MouseButton
        /// constructor.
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
            UpKey = new KeyboardMapping(_defaultUpKey);
            DownKey = new KeyboardMapping(_defaultdownKey);
            LeftKey = new KeyboardMapping(_defaultLeftKey);
            RightKey = new KeyboardMapping(_defaultRightKey);
            JumpKey = new KeyboardMapping(_defaultJumpKey);
            SlashKey = new KeyboardMapping(_defaultSlashKey);
            SmashKey = new KeyboardMapping(_defaultSmashKey);
            DashKey = new KeyboardMapping(_defaultDashKey);
            FireKey = new KeyboardMapping(_defaultFireKey);
            BlockMoveKey = new KeyboardMapping(_defaultBlockMoveKey);
            SpecialKey = new KeyboardMapping(_defaultSpecialKey);
            MapKey = new KeyboardMapping(_defaultMapKey);
        }

        /// <summary>
        /// Each file is its version byte, then the twelve bindings in field order (Up to Map). A
        /// missing, short or bad file, or one of another version, gives the defaults.
        /// </summary>
        private void LoadGamepadMapping(string directory)
        {
            try
            {
                // A missing file or folder throws an IOException subclass, and so does a file that
                // ends early, through EndOfStreamException. Both reach the catch below.
                using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(directory, _gamepadMappingFile))))
                {
                    if (reader.ReadByte() != _gamepadFileFormatVersion)
                        throw new InvalidDataException();
                    // Read is called on the field itself, so each struct is changed in place
                    // rather than in a copy.
                    UpButton.Read(reader);
                    DownButton.Read(reader);
                    LeftButton.Read(reader);
                    RightButton.Read(reader);
                    JumpButton.Read(reader);
                    SlashButton.Read(reader);
                    SmashButton.Read(reader);
                    DashButton.Read(reader);
                    FireButton.Read(reader);
                    BlockMoveButton.Read(reader);
                    SpecialButton.Read(reader);
                    MapButton.Read(reader);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException)
            {
                // A failure part way through resets every pad binding, including those already
                // read.
                RestoreDefaultGamepadMapping();
            }
        }
        private void SaveGamepadMapping(string directory)
        {
            // Creates the save folder if needed, so even the first save can create the file;
            // File.Create replaces an existing one.
            Directory.CreateDirectory(directory);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(directory, _gamepadMappingFile))))
            {
                // The version byte goes first, then each binding as its Write lays it out.
                writer.Write(_gamepadFileFormatVersion);
                UpButton.Write(writer);
                DownButton.Write(writer);
                LeftButton.Write(writer);
                RightButton.Write(writer);
                JumpButton.Write(writer);
                SlashButton.Write(writer);
                SmashButton.Write(writer);
                DashButton.Write(writer);
                FireButton.Write(writer);
                BlockMoveButton.Write(writer);
                SpecialButton.Write(writer);
                MapButton.Write(writer);
            }
        }

        private void LoadKeyboardMapping(string directory)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(directory, _keyboardMappingFile))))
                {
                    if (reader.ReadByte() != _keyboardFileFormatVersion)
                        throw new InvalidDataException();
                    UpKey.Read(reader);
                    DownKey.Read(reader);
                    LeftKey.Read(reader);
                    RightKey.Read(reader);
                    JumpKey.Read(reader);
                    SlashKey.Read(reader);
                    SmashKey.Read(reader);
                    DashKey.Read(reader);
                    FireKey.Read(reader);
                    BlockMoveKey.Read(reader);
                    SpecialKey.Read(reader);
                    MapKey.Read(reader);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException)
            {
                RestoreDefaultKeyboardMapping();
            }
        }
        private void SaveKeyboardMapping(string directory)
        {
            Directory.CreateDirectory(directory);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(directory, _keyboardMappingFile))))
            {
                writer.Write(_keyboardFileFormatVersion);
                UpKey.Write(writer);
                DownKey.Write(writer);
                LeftKey.Write(writer);
                RightKey.Write(writer);
                JumpKey.Write(writer);
                SlashKey.Write(writer);
                SmashKey.Write(writer);
                DashKey.Write(writer);
                FireKey.Write(writer);
                BlockMoveKey.Write(writer);
                SpecialKey.Write(writer);
                MapKey.Write(writer);
            }
        }

        /// <summary>
        /// Reads both files from the user's save folder.
        /// </summary>
        public void LoadMapping()
        {
            LoadMapping(SaveDirectoryHelper.Instance.Path);
        }

        internal void LoadMapping(string directory)
        {
            // Each file falls back to defaults on its own, so a bad keyboard file leaves a good
            // pad file's bindings in place.
            LoadGamepadMapping(directory);
            LoadKeyboardMapping(directory);
            // The device copies the bindings; before CheckGamepad there is no device to update.
            _playerDevice?.UpdateMapping();
        }

        public void SaveMapping()
        {
            SaveMapping(SaveDirectoryHelper.Instance.Path);
        }

        /// <summary>
        /// Writes only the files whose bindings changed, then hands the bindings to the device.
        /// </summary>
        internal void SaveMapping(string directory)
        {
            // The flags are cleared only after both writes, so an exception while writing leaves
            // them set and skips UpdateMapping.
            if (_hasUpdatedGamepadMapping)
                SaveGamepadMapping(directory);
            if (_hasUpdatedKeyboardMapping)
                SaveKeyboardMapping(directory);
            _hasUpdatedGamepadMapping = false;
            _hasUpdatedKeyboardMapping = false;
            _playerDevice?.UpdateMapping();
        }
    }
}
