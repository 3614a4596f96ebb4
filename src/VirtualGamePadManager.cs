using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ScourgeBringer
{
	/// <summary>
	/// Allow interaction with game-pad.
	/// </summary>
	sealed class VirtualGamePadManager
    {
		internal enum ActionButton
		{
			Smash		= 0,
			Blast		= 1,
			Jump		= 2,
			Contextual  = 3,
			Menu		= 4,
			Special		= 5,
			Dash		= 6,
			Map			= 7,

			/// <summary>
			/// Unknown sits after every real button.
			/// </summary>
			Unknown		= 8,

			/// <summary>
			/// Count equals Dash (6), not the number of members. A loop below Count visits Smash
			/// through Special only and leaves out Dash, Map and Unknown.
			/// </summary>
			Count		= Dash,
		}

		#region Attributes

		/// <summary>
		/// Only instance. The constructor is private.
		/// </summary>
		private static VirtualGamePadManager _instance;

		/// <summary>
		/// Keyed by button, so each button holds at most one touch id at a time.
		/// </summary>
		private readonly Dictionary<ActionButton, int> _activeTouches;
		private int _touchID;

		private bool _isInMenu;

		/// <summary>
		/// Kept apart from the button touches, so the stick finger is tracked separately from
		/// button fingers.
		/// </summary>
		private int _thumbStickTouchID;

		private int _thumbStickBackgroundSize;
		private int _thumbStickSize;
		private int _thumbStickMargeOutSize;

		private float _actionButtonSize;
		/// <summary>
		/// Collider sizes are separate from drawn sizes, so the touch area can be larger or smaller
		/// than the sprite.
		/// </summary>
		private float _actionButtonColliderSize;
		private float _actionButtonColliderSizeFallback;
		private float _pauseButtonSize;
		private float _pauseButtonColliderSize;

		/// <summary>
		/// Stick push from -1 to 1 on each axis, y down; buttons touched on this update.
		/// </summary>
		private Vector2 _thumbStick;
		private readonly Vector2 _thumbStickCenter = new Vector2(48, 222);
		private readonly HashSet<ActionButton> _pressedButtons = new HashSet<ActionButton>();

		/// <summary>
		/// Centre of each button in the scene, Smash to Map.
		/// </summary>
		private static readonly Vector2[] _buttonPositions = { new Vector2(404, 196), new Vector2(440, 196), new Vector2(440, 236), new Vector2(404, 236),
			new Vector2(462, 18), new Vector2(368, 236), new Vector2(368, 196), new Vector2(18, 18) };
		#endregion

		#region Dash zone

		/// <summary>
		/// Fixed size of the dash trail buffer. _currentDashPositionCount should stay within 0 to
		/// 60.
		/// </summary>
		private const int _dashSamples = 60;
		private float[] _dashTimes;
		private Vector2[] _dashPositions;
		private float _currentDashTime;
		private int _currentDashPositionCount;
		#endregion

		#region Special loader zone

		private float _previousSpecialProgress;
		private int _currentSpecialRechargeFrame; // Anim frame
		private float _currentSpecialFrameTime;
		/// <summary>
		/// 0.05 s per frame gives 20 animation frames per second.
		/// </summary>
		private const float _specialFrameTime = 0.05f; // 1.0f/20f
		private int _currentSpecialBloopFrame;
		#endregion

		#region Conditions
		/// <summary>
		/// Check if the A Button can be used for context actions.
		/// </summary>
		private bool _canUseContextual { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _canRead || _canTake || _canBuy || _canTalk || _isInDialog || _isInHubRoot; } }

		/// <summary>
		/// Check if the player can read.
		/// </summary>
		private bool _canRead { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return Player.Instance?.CanRead == true; } }

		/// <summary>
		/// Check if the player can take an item.
		/// </summary>
		private bool _canTake { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return Player.Instance?.CanTake == true; } }

		/// <summary>
		/// Check if the player can take an item.
		/// </summary>
		private bool _canBuy { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return Player.Instance?.CanBuy == true; } }

		/// <summary>
		/// Check if the player can talk.
		/// </summary>
		private bool _canTalk { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return Player.Instance?.CanTalk == true; } }

		/// <summary>
		/// Check if the player is in dialog.
		/// </summary>
		private bool _isInDialog { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return DialogManager.Instance.IsOpen; } }

		/// <summary>
		/// Check if the player is in hub root.
		/// </summary>
		private bool _isInHubRoot { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return HubManager.Instance.Screen == StaticTextType.Roots; } }

		#endregion

		#region Properties

		/// <summary>
		/// Singleton instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private VirtualGamePadManager()
		{
			_activeTouches = new Dictionary<ActionButton, int>();
			_dashTimes = new float[_dashSamples];
			_dashPositions = new Vector2[_dashSamples];
			_thumbStickTouchID = -1;
			_thumbStickBackgroundSize = 64;
			_thumbStickSize = 32;
			_thumbStickMargeOutSize = 16;
			_actionButtonSize = 24;
			_actionButtonColliderSize = 32;
			_actionButtonColliderSizeFallback = 40;
			_pauseButtonSize = 16;
			_pauseButtonColliderSize = 24;
		}

		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static VirtualGamePadManager Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _instance ?? (_instance = new VirtualGamePadManager()); } }

		/// <summary>
		/// Stick push, y down, length up to 1.
		/// </summary>
		public Vector2 ThumbStick { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _thumbStick; } }
		#endregion

		#region Methods

		/// <summary>
		/// Set the action for a specific button.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="position">Current position.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAction(ActionButton button, Vector2 position)
		{
			_activeTouches[button] = _touchID;
			_pressedButtons.Add(button);
			if(button == ActionButton.Dash)
				AddDashPosition(position);
		}

		/// <summary>
		/// Button of a gameplay action, Unknown for the actions the pad has none for.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static ActionButton Button(OptionEntry action)
		{
			switch(action)
			{
				case OptionEntry.Smash: return ActionButton.Smash;
				case OptionEntry.Fire: return ActionButton.Blast;
				case OptionEntry.Jump: return ActionButton.Jump;
				case OptionEntry.Special: return ActionButton.Special;
				case OptionEntry.Dash: return ActionButton.Dash;
				case OptionEntry.Map: return ActionButton.Map;
				case OptionEntry.Up: return Instance._canUseContextual ? ActionButton.Contextual : ActionButton.Unknown;
				default: return ActionButton.Unknown;
			}
		}

		/// <summary>
		/// The action's button is held by a finger.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionDown(OptionEntry action) { return _activeTouches.ContainsKey(Button(action)); }

		/// <summary>
		/// The action's button was touched on this update.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsActionPressed(OptionEntry action) { return _pressedButtons.Contains(Button(action)); }

		/// <summary>
		/// Button under a new touch, first within the collider size, then within the fallback one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private ActionButton ButtonAt(Vector2 position)
		{
			foreach(float actionSize in new[] { _actionButtonColliderSize, _actionButtonColliderSizeFallback })
				for(ActionButton button = ActionButton.Smash; button < ActionButton.Unknown; button++)
					if(Vector2.Distance(position, _buttonPositions[(int)button]) <= (button == ActionButton.Menu ? _pauseButtonColliderSize : actionSize) / 2)
						return button;
			return ActionButton.Unknown;
		}

		/// <summary>
		/// Save the position of a point for dash trail.
		/// </summary>
		/// <param name="position">Position.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddDashPosition(Vector2 position)
		{
			// The oldest point leaves a full trail
			if(_currentDashPositionCount == _dashSamples)
			{
				System.Array.Copy(_dashPositions, 1, _dashPositions, 0, _dashSamples - 1);
				System.Array.Copy(_dashTimes, 1, _dashTimes, 0, _dashSamples - 1);
				_currentDashPositionCount--;
			}
			_dashPositions[_currentDashPositionCount] = position;
			_dashTimes[_currentDashPositionCount] = _currentDashTime;
			_currentDashPositionCount++;
		}

		/// <summary>
		/// Draw the overlay.
		/// </summary>
		/// <param name="spriteBatch">Batcher.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DrawOverlay(SpriteBatch spriteBatch)
		{
			// Flat shapes cut from the UI texture
			Texture2D texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
			Rectangle source = new Rectangle(0, 0, 1, 1);
			spriteBatch.Draw(texture, Square(_thumbStickCenter, _thumbStickBackgroundSize), source, Color.White * 0.25f);
			spriteBatch.Draw(texture, Square(_thumbStickCenter + _thumbStick * _thumbStickBackgroundSize / 2, _thumbStickSize), source, Color.White * 0.5f);
			for(ActionButton button = ActionButton.Smash; button < ActionButton.Unknown; button++)
				if(button != ActionButton.Contextual || _canUseContextual)
					spriteBatch.Draw(texture, Square(_buttonPositions[(int)button], button == ActionButton.Menu ? _pauseButtonSize : _actionButtonSize), source,
						Color.White * (_activeTouches.ContainsKey(button) ? 0.6f : 0.3f));
			// Dash trail of the last 0.2 s
			for(int i = 0; i < _currentDashPositionCount; i++)
				if(_currentDashTime - _dashTimes[i] < 0.2f)
					spriteBatch.Draw(texture, Square(_dashPositions[i], 2), source, Color.White * 0.5f);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static Rectangle Square(Vector2 center, float size)
		{
			return new Rectangle((int)(center.X - size / 2), (int)(center.Y - size / 2), (int)size, (int)size);
		}

		/// <summary>
		/// Update the overlay.
		/// </summary>
		/// <param name="gameTime">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateOverlay(float gameTime)
		{
			_pressedButtons.Clear();
			_currentDashTime += gameTime;
			foreach(TouchLocation touch in TouchPanel.GetState())
			{
				Point? scene = InputManager.ToScene(touch.Position);
				if(scene == null)
					continue;
				Vector2 position = scene.Value.ToVector2();
				_touchID = touch.Id;
				if(touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
				{
					// The finger leaves its button or the stick
					if(_thumbStickTouchID == touch.Id)
					{
						_thumbStickTouchID = -1;
						_thumbStick = Vector2.Zero;
					}
					for(ActionButton button = ActionButton.Smash; button < ActionButton.Unknown; button++)
						if(_activeTouches.TryGetValue(button, out int id) && id == touch.Id)
							_activeTouches.Remove(button);
					continue;
				}
				if(touch.State == TouchLocationState.Pressed)
				{
					if(Vector2.Distance(position, _thumbStickCenter) <= _thumbStickBackgroundSize / 2 + _thumbStickMargeOutSize)
						_thumbStickTouchID = touch.Id;
					else if(ButtonAt(position) != ActionButton.Unknown)
						SetAction(ButtonAt(position), position);
				}
				if(_thumbStickTouchID == touch.Id)
				{
					_thumbStick = (position - _thumbStickCenter) / (_thumbStickBackgroundSize / 2);
					if(_thumbStick.Length() > 1)
						_thumbStick.Normalize();
				}
				else if(_activeTouches.TryGetValue(ActionButton.Dash, out int dashID) && dashID == touch.Id)
					AddDashPosition(position);
			}
		}
		#endregion
	}
}
