using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
    /// <summary>
    /// Keyboard and mouse side of IInputHandler; it always reports player index 0.
    /// </summary>
    sealed class MouseKeyboardInputHandler : IInputHandler
    {
        /// <summary>
        /// Previous states used while rebinding, kept apart from the gameplay ones further down.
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
        /// Menu keys and tab, held beside the twelve rebindable actions.
        /// </summary>
        private KeyboardMapping _backKey;
        private KeyboardMapping _selectKey;
        private KeyboardMapping _pauseKey;
        private KeyboardMapping _optionKey;

        private KeyboardMapping _tabKey;

        /// <summary>
        /// Direction keys kept separately from the rebindable _upKey to _rightKey.
        /// </summary>
        private KeyboardMapping _upFixedKey;
        private KeyboardMapping _downFixedKey;
        private KeyboardMapping _leftFixedKey;
        private KeyboardMapping _rightFixedKey;

        public void ClearRebindPress()
        {
        }

        /// <summary>
        /// A single keyboard and mouse is always player 0.
        /// </summary>
        public int PlayerIndex => 0;

        public bool IsConnected { get; }

        public bool IsPriorityGamepadConnected { get; }

        public bool IsDualJoycon { get; }

        public InputHandlerTypes HandlerPriority { get; }

        public bool IsTouch { get; }

        private MouseState _previousMouseState;
        private KeyboardState _previousKeyboardState;
        private bool _previousBackState;

        public MouseKeyboardInputHandler() : base()
        {
        }

        public void CancelBackGameplay()
        {
        }

        public void CancelSelectGameplay()
        {
        }

        public void CancelOptionGameplay()
        {
        }

        public void Update(float gameTime)
        {
        }

        public void Vibrate(float force, float time)
        {
        }

        public void Stop()
        {
        }

        public void UpdateMapping()
        {
        }
    }
}
