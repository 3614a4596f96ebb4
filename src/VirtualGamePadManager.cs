using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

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
		#endregion

		#region Dash zone

		/// <summary>
		/// Fixed size of the dash trail buffer. _currentDashPositionCount should stay within 0 to
		/// 60.
		/// </summary>
		private const int _dashSamples = 60;
		private float[] _dashTimes;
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
		private bool _canUseContextual { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player can read.
		/// </summary>
		private bool _canRead { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player can take an item.
		/// </summary>
		private bool _canTake { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player can take an item.
		/// </summary>
		private bool _canBuy { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player can talk.
		/// </summary>
		private bool _canTalk { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player is in dialog.
		/// </summary>
		private bool _isInDialog { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Check if the player is in hub root.
		/// </summary>
		private bool _isInHubRoot { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		#endregion

		#region Properties

		/// <summary>
		/// Singleton instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private VirtualGamePadManager() { }

		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static VirtualGamePadManager Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
		#endregion

		#region Methods

		/// <summary>
		/// Set the action for a specific button.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="position">Current position.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAction(ActionButton button, Vector2 position) { }

		/// <summary>
		/// Save the position of a point for dash trail.
		/// </summary>
		/// <param name="position">Position.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddDashPosition(Vector2 position) { }

		/// <summary>
		/// Draw the overlay.
		/// </summary>
		/// <param name="spriteBatch">Batcher.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DrawOverlay(SpriteBatch spriteBatch) { }

		/// <summary>
		/// Update the overlay.
		/// </summary>
		/// <param name="gameTime">Time.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateOverlay(float gameTime) { }
		#endregion
	}
}
