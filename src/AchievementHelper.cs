/*
 * Queues unlocked achievements and shows them one at a time as a two-line toast at the top right
 * of the scene. UnlockAchievement marks an id once and queues it. Update runs each frame with the
 * elapsed seconds: it takes the lowest queued index and advances that toast's three-second timer.
 * Draw renders the current toast from that timer. InitAchivement marks an id unlocked without
 * queueing it, so that id never shows a toast.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
	/// <summary>
	/// Helper class for achievement unlocking.
	/// </summary>
	sealed class AchievementHelper
	{
		private static AchievementHelper _instance;
		/// <summary>
		/// Indexed by (int)Achievement and sized to Achievement.COUNT; an id set here is never
		/// queued again.
		/// </summary>
		private bool[] _achievementUnlocked;
		private bool[] _hiddenAchievements;
		private bool[] _queuedAchievements;

		/// <summary>
		/// Index of the toast on screen, or -1 when none is showing.
		/// </summary>
		private int _currentAchievement;
		private float _currentAchievementTime;
		private const float _achievementAppearTime = 0.5f;
		private const float _achievementDisappearTime = 0.5f;
		private const float _achievementTime = 2f;

		private Color _toastTitleColor;
		private Color _toastDescColor;

		private Achievement[] _displayOrder;

		public static AchievementHelper Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _instance ??= new AchievementHelper(); } }


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private AchievementHelper()
		{
			_achievementUnlocked = new bool[(int)Achievement.COUNT];
			_hiddenAchievements = new bool[(int)Achievement.COUNT];
			_queuedAchievements = new bool[(int)Achievement.COUNT];
			_currentAchievement = -1;
			_toastTitleColor = new Color(255, 90, 160);
			_toastDescColor = Color.White;
		}

		/// <summary>
		/// Returns the array itself, so writes by a caller change this helper's state.
		/// </summary>
		public bool[] HiddenAchievements { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _hiddenAchievements; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InitAchivement(Achievement id) { _achievementUnlocked[(int)id] = true; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Update(float gameTime)
		{
			if (_currentAchievement < 0)
			{
				// IndexOf returns the lowest queued index, so toasts follow achievement order
				// rather than unlock order. Returning here keeps the time at zero for the first
				// frame drawn.
				_currentAchievement = System.Array.IndexOf(_queuedAchievements, true);
				_currentAchievementTime = 0f;
				if (_currentAchievement >= 0)
					_queuedAchievements[_currentAchievement] = false;
				return;
			}
			_currentAchievementTime += gameTime;
			// A full cycle lasts 0.5 + 2 + 0.5 = 3 seconds; going back to -1 lets the next Update
			// take the next queued toast.
			if (_currentAchievementTime >= _achievementAppearTime + _achievementTime + _achievementDisappearTime)
				_currentAchievement = -1;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Draw(SpriteBatch spriteBatch)
		{
			if (_currentAchievement < 0)
				return;
			// Slides down from above the scene, stays, then slides back up
			float shown = System.Math.Clamp(System.Math.Min(_currentAchievementTime / _achievementAppearTime,
				(_achievementAppearTime + _achievementTime + _achievementDisappearTime - _currentAchievementTime) / _achievementDisappearTime), 0f, 1f);
			var font = TextureManager.Instance.Font;
			// shown runs from 0 to 1: t = 0.25 gives min(0.5, 5.5) = 0.5, t = 1 gives 1, and t =
			// 2.75 gives min(5.5, 0.5) = 0.5. At 0 the text sits three line heights above its
			// resting y of 4.
			var position = new Vector2(GameMain.SceneWidth - 8, 4 - (1f - shown) * 3 * font.LineHeight);
			// Each achievement index moves two string ids from the first name id; the description
			// below steps the same way from the first description id.
			font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.ACHIEVEMENTS_NAME_1 + 2 * _currentAchievement), position, _toastTitleColor, TextAlignment.Right);
			position.Y += font.LineHeight;
			font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.ACHIEVEMENTS_DESC_1 + 2 * _currentAchievement), position, _toastDescColor, TextAlignment.Right);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UnlockAchievement(Achievement id)
		{
			if (_achievementUnlocked[(int)id])
				return;
			// The unlocked flag is set before queueing, so a repeated unlock returns early and
			// queues no second toast.
			_achievementUnlocked[(int)id] = true;
			_queuedAchievements[(int)id] = true;
		}
	}
}
