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
		public void ClearRebindPress()
		{
			// The press that opened the rebind prompt is not taken as the new binding
			_previousRebindGamePadState = _previousGamePadState;
		}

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
		public GamePadInputHandler(int playerIndex)
		{
			_playerIndex = playerIndex;
			_leftThumbDeadZone = GameplayMoveStickThreshold;
			_rightThumbDeadZone = GameplayAimStickThreshold;
			UpdateMapping();
		}

		/// <summary>
		/// Player slot.
		/// </summary>
		public int PlayerIndex { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _playerIndex; } }

		/// <summary>
		/// Check if connected.
		/// </summary>
		public bool IsConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isConnected; } }

		/// <summary>
		/// Check if gamepad is priority.
		/// </summary>
		public bool IsPriorityGamepadConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isConnected; } }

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
			Update(gameTime, GamePad.GetState(_playerIndex));
		}

		/// <summary>
		/// Update state from the given pad state.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void Update(float gameTime, GamePadState currentState)
		{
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
		public void Vibrate(float force, float time)
		{
			if(!_isConnected || !UserPreferences.Instance.Vibration)
				return;
			_currentVibrationForce = force;
			_currentVibrationTime = time;
			GamePad.SetVibration(_playerIndex, force, force);
		}

		/// <summary>
		/// Stop vibration.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Stop()
		{
			_currentVibrationTime = 0.0f;
			GamePad.SetVibration(_playerIndex, 0.0f, 0.0f);
		}

		/// <summary>
		/// Pressed on this update only.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool Pressed(GamepadMapping mapping)
		{
			return _isConnected && mapping.IsPressed(_previousGamePadState, _previousRebindGamePadState);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandlePauseInputs(bool isGameActive)
		{
			// The pause menu, its settings and the full map, as the title's inputs go
			if(!isGameActive)
				return false;
			var pause = PauseManager.Instance;
			if(Pressed(_pauseButton)) pause.InputPause();
			else if(!pause.IsPaused && Pressed(_mapButton)) pause.InputMap();
			else if(Pressed(_upButton)) pause.InputUp();
			else if(Pressed(_downButton)) pause.InputDown();
			else if(Pressed(_leftButton)) pause.InputLeft();
			else if(Pressed(_rightButton)) pause.InputRight();
			else if(Pressed(_selectButton)) pause.InputSelect(false);
			else if(Pressed(_backButton)) pause.InputCancel();
			else if(Pressed(_optionButton)) pause.InputOption();
			else if(Pressed(_tabLeftButton)) pause.InputTabLeft();
			else if(Pressed(_tabRightButton)) pause.InputTabRight();
			else return false;
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleGameoverInputs(bool isGameActive)
		{
			// True when the player continues
			return isGameActive && (Pressed(_selectButton) || Pressed(_pauseButton));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleTitleInputs(bool isGameActive)
		{
			if(!isGameActive)
				return false;
			if(Pressed(_upButton)) TitleScreenManager.Instance.InputUp();
			else if(Pressed(_downButton)) TitleScreenManager.Instance.InputDown();
			else if(Pressed(_leftButton)) TitleScreenManager.Instance.InputLeft();
			else if(Pressed(_rightButton)) TitleScreenManager.Instance.InputRight();
			else if(Pressed(_selectButton)) TitleScreenManager.Instance.InputSelect(false);
			else if(Pressed(_backButton)) TitleScreenManager.Instance.InputCancel();
			else if(Pressed(_optionButton)) TitleScreenManager.Instance.InputOption();
			else if(Pressed(_tabLeftButton)) TitleScreenManager.Instance.InputTabLeft();
			else if(Pressed(_tabRightButton)) TitleScreenManager.Instance.InputTabRight();
			else return false;
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleOutroInputs(bool isGameActive)
		{
			// True when the outro is to proceed
			return isGameActive && (Pressed(_selectButton) || Pressed(_backButton) || Pressed(_pauseButton));
		}

		/// <summary>
		/// A pad moves no cursor.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool UpdateTransitionMouse(bool isGameActive)
		{
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool DetectKeyboardPress(out Keys key, out MouseButton mouseButton, out KeyboardMappingType type)
		{
			key = Keys.None;
			mouseButton = MouseButton.LeftButton;
			type = KeyboardMappingType.Keyboard;
			return false;
		}

		/// <summary>
		/// First button, trigger or stick direction pushed on this update.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool DetectGamepadPress(out GamePadButton button)
		{
			for(button = GamePadButton.A; _isConnected && button < GamePadButton.Unknown; button++)
			{
				GamepadMapping mapping = new GamepadMapping(button);
				if(mapping.IsDown(_previousGamePadState) && !mapping.IsDown(_previousRebindGamePadState))
					return true;
			}
			button = GamePadButton.Unknown;
			return false;
		}

		/// <summary>
		/// Binding of one of the twelve rebindable actions.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private GamepadMapping Mapping(OptionEntry action)
		{
			switch(action)
			{
				case OptionEntry.Up: return _upButton;
				case OptionEntry.Down: return _downButton;
				case OptionEntry.Left: return _leftButton;
				case OptionEntry.Right: return _rightButton;
				case OptionEntry.Jump: return _jumpButton;
				case OptionEntry.Slash: return _slashButton;
				case OptionEntry.Smash: return _smashButton;
				case OptionEntry.Dash: return _dashButton;
				case OptionEntry.Fire: return _fireButton;
				case OptionEntry.BlockMove: return _blockMoveButton;
				case OptionEntry.Special: return _specialButton;
				default: return _mapButton;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionDown(OptionEntry action)
		{
			return _isConnected && Mapping(action).IsDown(_previousGamePadState);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionPressed(OptionEntry action)
		{
			return Pressed(Mapping(action));
		}

		/// <summary>
		/// Left stick past its dead zone, else the directional pad, y down.
		/// </summary>
		public Vector2 MoveDirection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				Vector2 stick = _previousGamePadState.ThumbSticks.Left;
				if(stick.Length() >= _leftThumbDeadZone)
					return new Vector2(stick.X, -stick.Y);
				GamePadDPad pad = _previousGamePadState.DPad;
				return new Vector2((pad.Right == ButtonState.Pressed ? 1 : 0) - (pad.Left == ButtonState.Pressed ? 1 : 0),
					(pad.Down == ButtonState.Pressed ? 1 : 0) - (pad.Up == ButtonState.Pressed ? 1 : 0));
			}
		}

		/// <summary>
		/// Right stick past its dead zone, y down.
		/// </summary>
		public Vector2 AimDirection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				Vector2 stick = _previousGamePadState.ThumbSticks.Right;
				return stick.Length() >= _rightThumbDeadZone ? new Vector2(stick.X, -stick.Y) : Vector2.Zero;
			}
		}

		public Point? MousePosition { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return null; } }
		#endregion

		/// <summary>
		/// Update mapping.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateMapping()
		{
			// All 18 mapping fields are set here. A new mapping needs a line here and one in
			// Update. The twelve actions come from InputManager, the menu buttons are fixed.
			_dashButton = InputManager.Instance.DashButton;
			_fireButton = InputManager.Instance.FireButton;
			_blockMoveButton = InputManager.Instance.BlockMoveButton;
			_jumpButton = InputManager.Instance.JumpButton;
			_leftButton = InputManager.Instance.LeftButton;
			_mapButton = InputManager.Instance.MapButton;
			_optionButton = new GamepadMapping(GamePadButton.Y);
			_backButton = new GamepadMapping(GamePadButton.B);
			_selectButton = new GamepadMapping(GamePadButton.A);
			_pauseButton = new GamepadMapping(GamePadButton.Start);
			_rightButton = InputManager.Instance.RightButton;
			_slashButton = InputManager.Instance.SlashButton;
			_smashButton = InputManager.Instance.SmashButton;
			_specialButton = InputManager.Instance.SpecialButton;
			_downButton = InputManager.Instance.DownButton;
			_upButton = InputManager.Instance.UpButton;
			_tabLeftButton = new GamepadMapping(GamePadButton.LB);
			_tabRightButton = new GamepadMapping(GamePadButton.RB);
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
		public GamepadMapping(GamePadButton button)
		{
			_button = button;
			_previousStickValue = 0.0f;
			_hasTriggerReleased = true;
		}

		/// <summary>
		/// XNA button of each GamePadButton from A to Back.
		/// </summary>
		private static readonly Buttons[] _buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.RightShoulder, Buttons.LeftShoulder,
			Buttons.RightTrigger, Buttons.LeftTrigger, Buttons.RightStick, Buttons.LeftStick, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft,
			Buttons.DPadRight, Buttons.Start, Buttons.Back };

		/// <summary>
		/// Triggers react from TriggerThreshold, stick directions from MenuStickThreshold.
		/// </summary>
		private float Threshold { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _button == GamePadButton.RT || _button == GamePadButton.LT ? GamePadInputHandler.TriggerThreshold : GamePadInputHandler.MenuStickThreshold; } }

		/// <summary>
		/// Trigger value for RT and LT, left stick push for the directions, 0 for the other buttons.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private float AnalogValue(GamePadState state)
		{
			switch(_button)
			{
				case GamePadButton.RT: return state.Triggers.Right;
				case GamePadButton.LT: return state.Triggers.Left;
				case GamePadButton.Up: return state.ThumbSticks.Left.Y;
				case GamePadButton.Down: return -state.ThumbSticks.Left.Y;
				case GamePadButton.Left: return -state.ThumbSticks.Left.X;
				case GamePadButton.Right: return state.ThumbSticks.Left.X;
				default: return 0.0f;
			}
		}

		/// <summary>
		/// Digital button down, the triggers excepted: they are read from their analog value only.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsDigitalDown(GamePadState state)
		{
			return _button < GamePadButton.Unknown && _button != GamePadButton.RT && _button != GamePadButton.LT && state.IsButtonDown(_buttons[(int)_button]);
		}

		/// <summary>
		/// Held in the given state.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsDown(GamePadState state)
		{
			return IsDigitalDown(state) || AnalogValue(state) >= Threshold;
		}

		/// <summary>
		/// Pushed on this update: a button down now and up in the previous state, or a trigger or
		/// stick that crossed its threshold since the previous UpdateTriggers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsPressed(GamePadState current, GamePadState previous)
		{
			return (IsDigitalDown(current) && !IsDigitalDown(previous)) || (_hasTriggerReleased && _previousStickValue >= Threshold);
		}

		/// <summary>
		/// GetSet the button.
		/// </summary>
		public GamePadButton Button { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _button; } }

		/// <summary>
		/// Update button info from state.
		/// </summary>
		/// <param name="state">State.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateTriggers(GamePadState state)
		{
			// Released on the previous update, then the value of this one
			_hasTriggerReleased = _previousStickValue < Threshold;
			_previousStickValue = AnalogValue(state);
		}

		#region Save/Load data
		/// <summary>
		/// Read binary reader (Virtual GamePad not supported right now).
		/// </summary>
		/// <param name="reader">Reader.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Read(BinaryReader reader)
		{
			// The button as an int
			this = new GamepadMapping((GamePadButton)reader.ReadInt32());
			if(_button < GamePadButton.A || _button >= GamePadButton.Unknown)
				throw new InvalidDataException();
		}

		/// <summary>
		/// Write binary reader (Virtual GamePad not supported right now).
		/// </summary>
		/// <param name="writer">Writer.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Write(BinaryWriter writer)
		{
			writer.Write((int)_button);
		}
		#endregion
	}
	#endregion
}
