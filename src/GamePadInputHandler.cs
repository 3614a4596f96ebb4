using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
	/// <summary>
	/// GamePad implementation of IInputHandler interface
	/// </summary>
	sealed class GamePadInputHandler : IInputHandler
	{
		/// <summary>
		/// Threshold value to avoid stick dirtyness.
		/// </summary>
		public const float MenuStickThreshold = 0.8f;
		/// <summary>
		/// Menus need the stick pushed to 0.8 of its travel, while gameplay and triggers react from
		/// 0.2. A small push therefore moves the player without scrolling menus.
		/// </summary>
		public const float TriggerThreshold = 0.2f;
		public const float GameplayAimStickThreshold = 0.2f;
		public const float GameplayMoveStickThreshold = 0.2f;

		/// <summary>
		/// Lags one update behind _previousGamePadState, since Update copies the old previous state
		/// here before storing the new one.
		/// </summary>
		private GamePadState _previousRebindGamePadState;

		/// <summary>
		/// Clear rebind state data.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ClearRebindPress() { }

		/// <summary>
		/// GamepadMapping is a mutable struct. Keep these as plain non-readonly fields and call
		/// methods on them directly, since a call on a local copy or a readonly field changes only
		/// the copy.
		/// </summary>
		private GamepadMapping _upButton;
		private GamepadMapping _downButton;
		private GamepadMapping _leftButton;
		private GamepadMapping _rightButton;
		private GamepadMapping _jumpButton;
		private GamepadMapping _slashButton;
		private GamepadMapping _smashButton;
		private GamepadMapping _dashButton;
		private GamepadMapping _fireButton;
		private GamepadMapping _blockMoveButton;
		private GamepadMapping _specialButton;
		private GamepadMapping _mapButton;
		private GamepadMapping _backButton;
		private GamepadMapping _selectButton;
		private GamepadMapping _optionButton;
		private GamepadMapping _pauseButton;
		private GamepadMapping _tabLeftButton;
		private GamepadMapping _tabRightButton;

		/// <summary>
		/// Slot passed to GamePad.GetState and GamePad.SetVibration.
		/// </summary>
		private int _playerIndex;
		private bool _isConnected;
		private GamePadState _previousGamePadState;
		/// <summary>
		/// Remaining vibration time, counted down in Update by each gameTime.
		/// </summary>
		private float _currentVibrationTime;
		private float _currentVibrationForce;

		private float _leftThumbDeadZone;
		private float _rightThumbDeadZone;

		#region Properties

		/// <summary>
		/// Contructor.
		/// </summary>
		/// <param name="playerIndex">Slot.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GamePadInputHandler(int playerIndex) { }

		/// <summary>
		/// Player slot.
		/// </summary>
		public int PlayerIndex { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if connected.
		/// </summary>
		public bool IsConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if gamepad is priority.
		/// </summary>
		public bool IsPriorityGamepadConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if we're gameplaying with two joycon.
		/// </summary>
		public bool IsDualJoycon { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if is mobile (always false).
		/// </summary>
		/// <remarks>Virtual gamepad is on another type.</remarks>
		public bool IsTouch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Get the priority.
		/// </summary>
		public InputHandlerTypes HandlerPriority { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
		#endregion

		#region Methods
		/// <summary>
		/// Cancel the back gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelBackGameplay()
		{
			// Makes the rebind baseline match the latest recorded state, removing the one-update
			// gap between the two.
			_previousRebindGamePadState = _previousGamePadState;
		}

		/// <summary>
		/// Cancel the select gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelSelectGameplay()
		{
			// Same resync as CancelBackGameplay.
			_previousRebindGamePadState = _previousGamePadState;
		}

		/// <summary>
		/// Cancel the option gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelOptionGameplay()
		{
			// Same resync as CancelBackGameplay.
			_previousRebindGamePadState = _previousGamePadState;
		}
		
		/// <summary>
		/// Update state.
		/// </summary>
		/// <param name="gameTime">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Update(float gameTime)
		{
			// Check if pad is here
			GamePadState currentState = GamePad.GetState(_playerIndex);
			// Refreshed every update, before the vibration check below reads connection state.
			_isConnected = currentState.IsConnected;

			// Update buttons status
			_upButton.UpdateTriggers(currentState);
			_downButton.UpdateTriggers(currentState);
			_leftButton.UpdateTriggers(currentState);
			_rightButton.UpdateTriggers(currentState);
			_jumpButton.UpdateTriggers(currentState);
			_slashButton.UpdateTriggers(currentState);
			_smashButton.UpdateTriggers(currentState);
			_dashButton.UpdateTriggers(currentState);
			_blockMoveButton.UpdateTriggers(currentState);
			_fireButton.UpdateTriggers(currentState);
			_specialButton.UpdateTriggers(currentState);
			_mapButton.UpdateTriggers(currentState);
			_backButton.UpdateTriggers(currentState);
			_selectButton.UpdateTriggers(currentState);
			_optionButton.UpdateTriggers(currentState);
			_pauseButton.UpdateTriggers(currentState);
			_tabLeftButton.UpdateTriggers(currentState);
			_tabRightButton.UpdateTriggers(currentState);

			// Record old state
			_previousRebindGamePadState = _previousGamePadState;
			_previousGamePadState = currentState;

			// Vibration code
			if(_currentVibrationTime > 0.0f)
			{
				// Starting from 0.1 with steps of 0.016, the seventh update leaves -0.012 and
				// stops the motors.
				_currentVibrationTime -= gameTime;
				// A lost pad also ends vibration at once, whatever time remains.
				if(_currentVibrationTime < 0.0f || !IsConnected)
				{
					// Stop
					Stop();
				}
				else
				{
					// Re-sent every update while time remains, with the same force on both motors.
					GamePad.SetVibration(_playerIndex, _currentVibrationForce, _currentVibrationForce);
				}
			}
		}

		/// <summary>
		/// Start vibrations.
		/// </summary>
		/// <param name="time">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Vibrate(float force, float time) { }

		/// <summary>
		/// Stop vibration.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Stop() { }
		#endregion

		/// <summary>
		/// Update mapping.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateMapping()
		{
			// All 18 mapping fields are written here. A new mapping needs a line here and one in
			// Update.
			_dashButton.Write(Options.DashButton);
			_fireButton.Write(Options.FireButton);
			// _blockMoveButton pairs with Options.FireModButton, although the names differ.
			_blockMoveButton.Write(Options.FireModButton);
			_jumpButton.Write(Options.JumpButton);
			_leftButton.Write(Options.LeftButton);
			_mapButton.Write(Options.MapButton);
			_optionButton.Write(Options.OptionButton);
			_backButton.Write(Options.BackButton);
			_selectButton.Write(Options.SelectButton);
			_pauseButton.Write(Options.PauseButton);
			_rightButton.Write(Options.RightButton);
			_slashButton.Write(Options.SlashButton);
			_smashButton.Write(Options.SmashButton);
			_specialButton.Write(Options.SpecialButton);
			_downButton.Write(Options.DownButton);
			_upButton.Write(Options.UpButton);
			_tabLeftButton.Write(Options.TabLeftButton);
			_tabRightButton.Write(Options.TabRightButton);
		}
	}

	#region GamepadMapping
	/// <summary>
	/// Record a gamepad button state.
	/// </summary>
	struct GamepadMapping
	{
		private GamePadButton _button;
		private float _previousStickValue;
		private bool _hasTriggerReleased;

		/// <summary>
		/// Create a gamepad button state
		/// </summary>
		/// <param name="button">Button to check.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GamepadMapping(GamePadButton button) { }

		/// <summary>
		/// GetSet the button.
		/// </summary>
		public GamePadButton Button { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Update button info from state.
		/// </summary>
		/// <param name="state">State.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateTriggers(GamePadState state) { }

		#region Save/Load data
		/// <summary>
		/// Read binary reader (Virtual GamePad not supported right now).
		/// </summary>
		/// <param name="reader">Reader.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Read(BinaryReader reader) { }

		/// <summary>
		/// Write binary reader (Virtual GamePad not supported right now).
		/// </summary>
		/// <param name="writer">Writer.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Write(BinaryWriter writer) { }
		#endregion
	}
	#endregion
}
