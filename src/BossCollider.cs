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
			Name = name;
			RelativePosition = position;
			Radius = radius;
			Type = type;
			IsSmashCollider = isSmashCollider;
		}

		/// <summary>
		/// Its place on the boss, and in the room once the boss has placed it
		/// </summary>
		public Vector2 RelativePosition;
		public Vector2 Position;

		/// <summary>
		/// Active and in the player's line of sight, and on which side of the player it lies
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateVisibility(Player player, Room room)
		{
			Vector2 toCollider = Position - player.Position;
			float length = toCollider.Length() - Radius;
			IsVisibleToPlayer = IsActive && (length <= 0.0f || RectangleCollider.Raycast(room.Collisions, player.Position, toCollider, length).Distance >= length);
			// Eight sides of 45 degrees, E first, turning as the screen's y goes down: E, SE, S...
			int side = ((int)Math.Round(Math.Atan2(toCollider.Y, toCollider.X) / (MathHelper.Pi / 4.0f)) + 8) % 8;
			IsVisibleToPlayerE = IsVisibleToPlayer && side == 0;
			IsVisibleToPlayerSE = IsVisibleToPlayer && side == 1;
			IsVisibleToPlayerS = IsVisibleToPlayer && side == 2;
			IsVisibleToPlayerSW = IsVisibleToPlayer && side == 3;
			IsVisibleToPlayerW = IsVisibleToPlayer && side == 4;
			IsVisibleToPlayerNW = IsVisibleToPlayer && side == 5;
			IsVisibleToPlayerN = IsVisibleToPlayer && side == 6;
			IsVisibleToPlayerNE = IsVisibleToPlayer && side == 7;
		}
	}
}
