using System;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	/// <summary>
	/// Boss clears IsActive and every visibility flag on init and on stun.
	/// </summary>
	internal sealed class BossCollider
	{
		/// <summary>
		/// A null name keeps the collider out of the boss's id table.
		/// </summary>
		public string Name;

		public float Radius;
		public BossColliderType Type;
		public bool IsSmashCollider;

		public bool IsActive;
		public bool IsVisibleToPlayer;
		public bool IsVisibleToPlayerN, IsVisibleToPlayerNE, IsVisibleToPlayerE, IsVisibleToPlayerSE, IsVisibleToPlayerS, IsVisibleToPlayerSW, IsVisibleToPlayerW, IsVisibleToPlayerNW;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossCollider(string name, Vector2 position, float radius, BossColliderType type, bool isSmashCollider)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateVisibility(Player player, Room room)
		{
			
		}
	}
}
