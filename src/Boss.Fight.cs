using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	/// <summary>
	/// Fixed time steps of the boss fight
	/// </summary>
	static class BossConsts
	{
		public const float BOSS_DT = 1f / 60f;
	}

	internal sealed partial class Boss
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SmashResult HitByPlayer(PlayerAttackType attack, float damage, Vector2 hitDirection, uint attackId)
		{
			return SmashResult.NoHit;
		}

		private float DeltaTime { [MethodImpl(MethodImplOptions.NoInlining)] get { return BossConsts.BOSS_DT; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildPartsById(List<BossPart> parts)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsSmashOnCooldown(uint fireID, bool isExplosion)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetExplosionResistance()
		{
			return 1f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetEasingSmash(Vector2 hitDirection)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartNextAnimation(bool first)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetReinforcementTimeFactor()
		{
			return 1f;
		}
	}

	internal sealed partial class BossPart
	{
		public bool IsHidden { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Animate(int index, float dt)
		{
		}
	}
}
