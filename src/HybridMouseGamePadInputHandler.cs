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
		public HybridMouseGamePadInputHandler(int playerIndex, InputHandlerTypes priority) { }

		/// <summary>
		/// Check player slot.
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
		/// Check if is touch.
		/// </summary>
		public bool IsTouch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Get handler priority.
		/// </summary>
		public InputHandlerTypes HandlerPriority { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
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
		}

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
