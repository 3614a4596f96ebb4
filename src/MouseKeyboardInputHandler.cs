/*
 * Keyboard and mouse implementation of IInputHandler. Update stores this frame's states in the
 * _previous fields and moves the earlier ones into the _previousRebind fields, so a press is a
 * mapping that is down in the first pair and up in the second. Gameplay queries go through the
 * rebindable mappings that UpdateMapping copies from InputManager; the constructor and
 * InputManager's load and save call it. Menus use fixed keys as well as the arrows. Gamepad-only
 * members return fixed values or do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
    sealed class MouseKeyboardInputHandler : IInputHandler
    {
        /// <summary>
        /// The frame before the current one; Pressed compares against these.
        /// </summary>
        private MouseState _previousRebindMouseState;
        private KeyboardState _previousRebindKeyboardState;

        // Mapped inputs
        private KeyboardMapping _upKey;
        private KeyboardMapping _downKey;
        private KeyboardMapping _leftKey;
        private KeyboardMapping _rightKey;
        private KeyboardMapping _jumpKey;
        private KeyboardMapping _slashKey;
        private KeyboardMapping _smashKey;
        private KeyboardMapping _dashKey;
        private KeyboardMapping _fireKey;
        private KeyboardMapping _blockMoveKey;
        private KeyboardMapping _specialKey;
        private KeyboardMapping _mapKey;

        /// <summary>
        /// Escape serves both back and pause. The fixed keys are rebuilt in UpdateMapping and never
        /// rebound.
        /// </summary>
        private KeyboardMapping _backKey;
        private KeyboardMapping _selectKey;
        private KeyboardMapping _pauseKey;
        private KeyboardMapping _optionKey;

        private KeyboardMapping _tabKey;

        /// <summary>
        /// The arrow keys always move, beside the rebindable direction bindings.
        /// </summary>
        private KeyboardMapping _upFixedKey;
        private KeyboardMapping _downFixedKey;
        private KeyboardMapping _leftFixedKey;
        private KeyboardMapping _rightFixedKey;

        /// <summary>
        /// Makes the earlier frame equal to the current one, so every Pressed and
        /// UpdateTransitionMouse returns false until the next Update, wheel turns included.
        /// </summary>
        public void ClearRebindPress()
        {
            // The press that opened the rebind prompt is not taken as the new binding
            _previousRebindKeyboardState = _previousKeyboardState;
            _previousRebindMouseState = _previousMouseState;
        }

        public int PlayerIndex => 0;

        /// <summary>
        /// Always true, and HandlerPriority is always MouseKeyboard.
        /// </summary>
        public bool IsConnected { get; }

        /// <summary>
        /// Never assigned here, so false, as are IsDualJoycon and IsTouch.
        /// </summary>
        public bool IsPriorityGamepadConnected { get; }

        public bool IsDualJoycon { get; }

        public InputHandlerTypes HandlerPriority { get; }

        public bool IsTouch { get; }

        private MouseState _previousMouseState;
        private KeyboardState _previousKeyboardState;
        private bool _previousBackState;

        /// <summary>
        /// Reads InputManager.Instance for the bindings, which its constructor has already filled
        /// with defaults.
        /// </summary>
        public MouseKeyboardInputHandler() : base()
        {
            IsConnected = true;
            HandlerPriority = InputHandlerTypes.MouseKeyboard;
            UpdateMapping();
        }

        public void CancelBackGameplay()
        {
            // Like the pad: the presses of this frame are consumed
            ClearRebindPress();
        }

        public void CancelSelectGameplay()
        {
            ClearRebindPress();
        }

        public void CancelOptionGameplay()
        {
            ClearRebindPress();
        }

        public void Update(float gameTime)
        {
            // Polls the live keyboard and mouse.
            Update(Keyboard.GetState(), Mouse.GetState());
        }

        /// <summary>
        /// After it, the previous states hold this frame and the rebind ones the frame before,
        /// as in the pad handler.
        /// </summary>
        internal void Update(KeyboardState keyboard, MouseState mouse)
        {
            // The order matters: the old current states must move to the rebind fields before the
            // new ones overwrite them.
            _previousRebindKeyboardState = _previousKeyboardState;
            _previousRebindMouseState = _previousMouseState;
            _previousKeyboardState = keyboard;
            _previousMouseState = mouse;
        }

        /// <summary>
        /// Pressed on this frame only.
        /// </summary>
        private bool Pressed(KeyboardMapping mapping)
        {
            // The arguments go current states first, then the earlier ones: the binding must be
            // down now and up in the frame before.
            return mapping.IsPressed(_previousKeyboardState, _previousMouseState, _previousRebindKeyboardState, _previousRebindMouseState);
        }

        /// <summary>
        /// Returns false when the game window is inactive, and true when one input was handled.
        /// </summary>
        public bool HandlePauseInputs(bool isGameActive)
        {
            // The pause menu, its settings and the full map, as the title's inputs go
            if (!isGameActive)
                return false;
            var pause = PauseManager.Instance;
            // Shift is read as held, not pressed, and only changes what Tab does.
            bool shift = _previousKeyboardState.IsKeyDown(Keys.LeftShift) || _previousKeyboardState.IsKeyDown(Keys.RightShift);
            // One input per call, in this order. Escape is both _pauseKey and _backKey, and
            // _pauseKey comes first, so Escape calls InputPause. The map only opens when not
            // paused. A left click selects with true and Enter with false. Shift+Tab is tested
            // before plain Tab.
            if (Pressed(_pauseKey)) pause.InputPause();
            else if (!pause.IsPaused && Pressed(_mapKey)) pause.InputMap();
            else if (Pressed(_upKey) || Pressed(_upFixedKey)) pause.InputUp();
            else if (Pressed(_downKey) || Pressed(_downFixedKey)) pause.InputDown();
            else if (Pressed(_leftKey) || Pressed(_leftFixedKey)) pause.InputLeft();
            else if (Pressed(_rightKey) || Pressed(_rightFixedKey)) pause.InputRight();
            else if (Pressed(_selectKey)) pause.InputSelect(false);
            else if (Pressed(new KeyboardMapping(MouseButton.LeftButton))) pause.InputSelect(true);
            else if (Pressed(_backKey)) pause.InputCancel();
            else if (Pressed(_optionKey)) pause.InputOption();
            else if (Pressed(_tabKey) && shift) pause.InputTabLeft();
            else if (Pressed(_tabKey)) pause.InputTabRight();
            else return false;
            return true;
        }

        public bool HandleGameoverInputs(bool isGameActive)
        {
            // True when the player continues
            return isGameActive && (Pressed(_selectKey) || Pressed(new KeyboardMapping(MouseButton.LeftButton)));
        }

        /// <summary>
        /// The same order as the pause menu without pause and map, so Escape here reaches
        /// InputCancel.
        /// </summary>
        public bool HandleTitleInputs(bool isGameActive)
        {
            if (!isGameActive)
                return false;
            bool shift = _previousKeyboardState.IsKeyDown(Keys.LeftShift) || _previousKeyboardState.IsKeyDown(Keys.RightShift);
            if (Pressed(_upKey) || Pressed(_upFixedKey)) TitleScreenManager.Instance.InputUp();
            else if (Pressed(_downKey) || Pressed(_downFixedKey)) TitleScreenManager.Instance.InputDown();
            else if (Pressed(_leftKey) || Pressed(_leftFixedKey)) TitleScreenManager.Instance.InputLeft();
            else if (Pressed(_rightKey) || Pressed(_rightFixedKey)) TitleScreenManager.Instance.InputRight();
            else if (Pressed(_selectKey)) TitleScreenManager.Instance.InputSelect(false);
            else if (Pressed(new KeyboardMapping(MouseButton.LeftButton))) TitleScreenManager.Instance.InputSelect(true);
            else if (Pressed(_backKey)) TitleScreenManager.Instance.InputCancel();
            else if (Pressed(_optionKey)) TitleScreenManager.Instance.InputOption();
            else if (Pressed(_tabKey) && shift) TitleScreenManager.Instance.InputTabLeft();
            else if (Pressed(_tabKey)) TitleScreenManager.Instance.InputTabRight();
            else return false;
            return true;
        }

        public bool HandleOutroInputs(bool isGameActive)
        {
            // True when the outro is to proceed
            return isGameActive && (Pressed(_selectKey) || Pressed(_backKey) || Pressed(new KeyboardMapping(MouseButton.LeftButton)));
        }

        /// <summary>
        /// True when the mouse moved on this frame, so the cursor shows during a transition.
        /// </summary>
        public bool UpdateTransitionMouse(bool isGameActive)
        {
            // Compares the cursor position of this frame with the one before.
            return isGameActive && _previousMouseState.Position != _previousRebindMouseState.Position;
        }

        /// <summary>
        /// First key, then first mouse button or wheel turn, pressed on this frame.
        /// </summary>
        public bool DetectKeyboardPress(out Keys key, out MouseButton mouseButton, out KeyboardMappingType type)
        {
            // Defaults for the out values; key is set inside the loop or after it.
            mouseButton = MouseButton.LeftButton;
            type = KeyboardMappingType.Keyboard;
            foreach (Keys pressed in _previousKeyboardState.GetPressedKeys())
            {
                key = pressed;
                // A key counts only if it was up the frame before, so keys held since earlier
                // frames are passed over.
                if (_previousRebindKeyboardState.IsKeyUp(pressed))
                    return true;
            }
            key = Keys.None;
            type = KeyboardMappingType.Mouse;
            // Tries mouse values in enum order from LeftButton to WheelDown, wheel turns included,
            // each as a temporary mapping.
            for (; mouseButton <= MouseButton.WheelDown; mouseButton++)
                if (Pressed(new KeyboardMapping(mouseButton)))
                    return true;
            // When nothing is pressed, the out values return to Keys.None, LeftButton and
            // Keyboard.
            mouseButton = MouseButton.LeftButton;
            type = KeyboardMappingType.Keyboard;
            return false;
        }

        /// <summary>
        /// The keyboard handler never reports a pad button.
        /// </summary>
        public bool DetectGamepadPress(out GamePadButton button)
        {
            button = GamePadButton.Unknown;
            return false;
        }

        /// <summary>
        /// Binding of one of the twelve rebindable actions.
        /// </summary>
        private KeyboardMapping Mapping(OptionEntry action)
        {
            // Any entry other than the first eleven, Map included, gives the map key.
            switch (action)
            {
                case OptionEntry.Up: return _upKey;
                case OptionEntry.Down: return _downKey;
                case OptionEntry.Left: return _leftKey;
                case OptionEntry.Right: return _rightKey;
                case OptionEntry.Jump: return _jumpKey;
                case OptionEntry.Slash: return _slashKey;
                case OptionEntry.Smash: return _smashKey;
                case OptionEntry.Dash: return _dashKey;
                case OptionEntry.Fire: return _fireKey;
                case OptionEntry.BlockMove: return _blockMoveKey;
                case OptionEntry.Special: return _specialKey;
                default: return _mapKey;
            }
        }

        public bool IsActionDown(OptionEntry action)
        {
            // The held state, read against the current frame; wheel bindings compare with the
            // frame before.
            return Mapping(action).IsDown(_previousKeyboardState, _previousMouseState, _previousRebindMouseState);
        }

        public bool IsActionPressed(OptionEntry action)
        {
            return Pressed(Mapping(action));
        }

        private bool IsDirectionDown(OptionEntry action, KeyboardMapping arrow)
        {
            return IsActionDown(action) || arrow.IsDown(_previousKeyboardState, _previousMouseState, _previousRebindMouseState);
        }

        /// <summary>
        /// From the four direction keys or the arrows, y down, length 1.
        /// </summary>
        public Vector2 MoveDirection
        {
            get
            {
                // Right and Up held give (1, -1), normalized to about (0.707, -0.707). Left and
                // Right together cancel to 0.
                Vector2 direction = new Vector2((IsDirectionDown(OptionEntry.Right, _rightFixedKey) ? 1 : 0) - (IsDirectionDown(OptionEntry.Left, _leftFixedKey) ? 1 : 0),
                    (IsDirectionDown(OptionEntry.Down, _downFixedKey) ? 1 : 0) - (IsDirectionDown(OptionEntry.Up, _upFixedKey) ? 1 : 0));
                // A zero vector is returned as it is, since normalizing it would give NaN.
                return direction == Vector2.Zero ? direction : Vector2.Normalize(direction);
            }
        }

        /// <summary>
        /// The mouse aims through MousePosition.
        /// </summary>
        public Vector2 AimDirection => Vector2.Zero;

        /// <summary>
        /// The cursor in scene coordinates, or null without a GameMain instance.
        /// </summary>
        public Point? MousePosition => InputManager.ToScene(_previousMouseState.Position.ToVector2());

        /// <summary>
        /// Keyboard and mouse have no vibration.
        /// </summary>
        public void Vibrate(float force, float time)
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// KeyboardMapping is a struct, so these fields are copies: later changes to InputManager's
        /// fields only show after the next call.
        /// </summary>
        public void UpdateMapping()
        {
            _upKey = InputManager.Instance.UpKey;
            _downKey = InputManager.Instance.DownKey;
            _leftKey = InputManager.Instance.LeftKey;
            _rightKey = InputManager.Instance.RightKey;
            _jumpKey = InputManager.Instance.JumpKey;
            _slashKey = InputManager.Instance.SlashKey;
            _smashKey = InputManager.Instance.SmashKey;
            _dashKey = InputManager.Instance.DashKey;
            _fireKey = InputManager.Instance.FireKey;
            _blockMoveKey = InputManager.Instance.BlockMoveKey;
            _specialKey = InputManager.Instance.SpecialKey;
            _mapKey = InputManager.Instance.MapKey;

            // Fixed menu keys: shift and tab goes to the left tab
            _backKey = new KeyboardMapping(Keys.Escape);
            _selectKey = new KeyboardMapping(Keys.Enter);
            _pauseKey = new KeyboardMapping(Keys.Escape);
            _optionKey = new KeyboardMapping(Keys.Back);
            _tabKey = new KeyboardMapping(Keys.Tab);
            _upFixedKey = new KeyboardMapping(Keys.Up);
            _downFixedKey = new KeyboardMapping(Keys.Down);
            _leftFixedKey = new KeyboardMapping(Keys.Left);
            _rightFixedKey = new KeyboardMapping(Keys.Right);
        }
    }
}
