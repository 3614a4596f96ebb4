using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
	/// <summary>
	/// A wrapper that implements IInputHandler interface and that contains both a keyboard/mouse and a gamepad handler.
	/// </summary>
	sealed class HybridMouseGamePadInputHandler : IInputHandler
	{
		/// <summary>
		/// One keyboard and mouse handler next to an array of gamepad handlers.
		/// </summary>
		private MouseKeyboardInputHandler _keyboardHandler;
		private GamePadInputHandler[] _gamepadHandlers;

		private InputHandlerTypes _handlerPriority;
		private int _gamepadPriority;

		#region Properties

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="playerIndex">Gampead listener slot.</param>
		/// <param name="priority">Priority.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public HybridMouseGamePadInputHandler(int playerIndex, InputHandlerTypes priority)
		{
			PlayerIndex = playerIndex;
			_handlerPriority = priority;
			_gamepadPriority = 0;
			_keyboardHandler = new MouseKeyboardInputHandler();
			// The four pad slots of XNA
			_gamepadHandlers = new GamePadInputHandler[4];
			for(int i = 0; i < _gamepadHandlers.Length; i++)
				_gamepadHandlers[i] = new GamePadInputHandler(i);
		}

		/// <summary>
		/// Check player slot.
		/// </summary>
		public int PlayerIndex { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if connected.
		/// </summary>
		public bool IsConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _keyboardHandler.IsConnected; } }

		/// <summary>
		/// Check if gamepad is priority.
		/// </summary>
		public bool IsPriorityGamepadConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _gamepadHandlers[_gamepadPriority].IsConnected; } }

		/// <summary>
		/// Check if we're gameplaying with two joycon.
		/// </summary>
		public bool IsDualJoycon { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if is touch.
		/// </summary>
		public bool IsTouch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Get handler priority.
		/// </summary>
		public InputHandlerTypes HandlerPriority { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _handlerPriority; } }
		#endregion

		#region Methods

		/// <summary>
		/// Clear rebind data.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ClearRebindPress()
		{
			_keyboardHandler.ClearRebindPress();

			// Every gamepad is cleared, connected or not.
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.ClearRebindPress();
		}

		/// <summary>
		/// Update state.
		/// </summary>
		/// <param name="gameTime">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Update(float gameTime)
		{
			// Update all devices
			_keyboardHandler.Update(gameTime);
			
			// Keyboard first, then gamepads in array order.
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.Update(gameTime);

			UpdatePriority();
		}

		/// <summary>
		/// The device in use is the last one pressed: keyboard and mouse (a move of the mouse too),
		/// or a pad, which also becomes the priority pad. A lost priority pad gives it back to the
		/// keyboard.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdatePriority()
		{
			if(_keyboardHandler.DetectKeyboardPress(out _, out _, out _) || _keyboardHandler.UpdateTransitionMouse(true))
				_handlerPriority = InputHandlerTypes.MouseKeyboard;
			for(int i = 0; i < _gamepadHandlers.Length; i++)
			{
				if(_gamepadHandlers[i].DetectGamepadPress(out _))
				{
					_handlerPriority = InputHandlerTypes.GamePad;
					_gamepadPriority = i;
				}
			}
			if(!IsPriorityGamepadConnected)
				_handlerPriority = InputHandlerTypes.MouseKeyboard;
		}

		/// <summary>
		/// Handler of the pad in use.
		/// </summary>
		private GamePadInputHandler PriorityGamepad { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _gamepadHandlers[_gamepadPriority]; } }

		/// <summary>
		/// Menus take both devices at once: the keyboard first, then every pad.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool HandleAll(System.Func<IInputHandler, bool> handle)
		{
			bool handled = handle(_keyboardHandler);
			foreach(GamePadInputHandler gph in _gamepadHandlers) handled |= handle(gph);
			return handled;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandlePauseInputs(bool isGameActive) { return HandleAll(handler => handler.HandlePauseInputs(isGameActive)); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleGameoverInputs(bool isGameActive) { return HandleAll(handler => handler.HandleGameoverInputs(isGameActive)); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleTitleInputs(bool isGameActive) { return HandleAll(handler => handler.HandleTitleInputs(isGameActive)); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool HandleOutroInputs(bool isGameActive) { return HandleAll(handler => handler.HandleOutroInputs(isGameActive)); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool UpdateTransitionMouse(bool isGameActive)
		{
			return _keyboardHandler.UpdateTransitionMouse(isGameActive);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool DetectKeyboardPress(out Keys key, out MouseButton mouseButton, out KeyboardMappingType type)
		{
			return _keyboardHandler.DetectKeyboardPress(out key, out mouseButton, out type);
		}

		/// <summary>
		/// The priority pad first, then the others.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool DetectGamepadPress(out GamePadButton button)
		{
			if(PriorityGamepad.DetectGamepadPress(out button))
				return true;
			foreach(GamePadInputHandler gph in _gamepadHandlers)
				if(gph.DetectGamepadPress(out button))
					return true;
			return false;
		}

		/// <summary>
		/// Gameplay reads the keyboard, the priority pad and, on a touch device, the virtual pad.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionDown(OptionEntry action)
		{
			return _keyboardHandler.IsActionDown(action) || PriorityGamepad.IsActionDown(action)
				|| (InputManager.Instance.IsTouch && VirtualGamePadManager.Instance.IsActionDown(action));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionPressed(OptionEntry action)
		{
			return _keyboardHandler.IsActionPressed(action) || PriorityGamepad.IsActionPressed(action)
				|| (InputManager.Instance.IsTouch && VirtualGamePadManager.Instance.IsActionPressed(action));
		}

		public Vector2 MoveDirection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				if(InputManager.Instance.IsTouch && VirtualGamePadManager.Instance.ThumbStick != Vector2.Zero)
					return VirtualGamePadManager.Instance.ThumbStick;
				return _handlerPriority == InputHandlerTypes.GamePad ? PriorityGamepad.MoveDirection : _keyboardHandler.MoveDirection;
			}
		}

		public Vector2 AimDirection { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return PriorityGamepad.AimDirection; } }

		public Point? MousePosition { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _keyboardHandler.MousePosition; } }

		/// <summary>
		/// Cancel the back gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelBackGameplay()
		{
			
			_keyboardHandler.CancelBackGameplay();
			// Cancels reach the keyboard and every gamepad, connected or not.
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.CancelBackGameplay();
		}

		/// <summary>
		/// Cancel the select gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelSelectGameplay()
		{
			
			_keyboardHandler.CancelSelectGameplay();
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.CancelSelectGameplay();
		}

		/// <summary>
		/// Cancel the option gameplay.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CancelOptionGameplay()
		{
			
			_keyboardHandler.CancelOptionGameplay();
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.CancelOptionGameplay();
		}

		/// <summary>
		/// Start vibrations.
		/// </summary>
		/// <param name="time">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Vibrate(float force, float time)
		{
			// Vibrate if there is a connected gamepad
			foreach(GamePadInputHandler gph in _gamepadHandlers)
			{
				// Only the first connected pad in array order vibrates. With none connected the
				// call does nothing.
				if(gph.IsConnected)
				{
					gph.Vibrate(force, time);
					return;
				}
			}
		}

		/// <summary>
		/// Stop vibration.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Stop()
		{
			foreach(GamePadInputHandler gph in _gamepadHandlers)
			{
				// Stops only the first connected pad. A pad that disconnected mid-vibration is
				// skipped here, and its own Update calls Stop once IsConnected is false while time
				// remains.
				if(gph.IsConnected)
				{
					gph.Stop();
					return;
				}
			}
		}

		/// <summary>
		/// Update mapping.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateMapping()
		{
			_keyboardHandler.UpdateMapping();
			
			// Remaps the keyboard first, then every gamepad.
			foreach(GamePadInputHandler gph in _gamepadHandlers) gph.UpdateMapping();
		}
		#endregion
	}
}
