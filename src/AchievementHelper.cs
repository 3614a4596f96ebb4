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
		/// <summary>
		/// Only instance. The constructor is private.
		/// </summary>
		private static AchievementHelper _instance;
		/// <summary>
		/// Separate flag arrays for unlocked, hidden and queued achievements. Keep them the same
		/// length if they are indexed by the same id.
		/// </summary>
		private bool[] _achievementUnlocked;
		private bool[] _hiddenAchievements;
		private bool[] _queuedAchievements;

		private int _currentAchievement;
		private float _currentAchievementTime;
		private const float _achievementAppearTime = 0.5f;
		private const float _achievementDisappearTime = 0.5f;
		/// <summary>
		/// If the three phases run one after another, a toast lasts 0.5 + 2 + 0.5 = 3 s.
		/// </summary>
		private const float _achievementTime = 2f;

		private Color _toastTitleColor;
		private Color _toastDescColor;

		private Achievement[] _displayOrder;

		public static AchievementHelper Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
		

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private AchievementHelper() { }

		public bool[] HiddenAchievements { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InitAchivement(Achievement id) { }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Update(float gameTime) { }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Draw(SpriteBatch spriteBatch) { }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UnlockAchievement(Achievement id) { }
	}
}
