using System;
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
		/// <summary>
		/// A slash, dash, smash or special: it deals its damage while a weak spot is open, a smash
		/// while smashable stuns it in its alt phase and marks it before; with no weak spot open
		/// the hit only shakes it. A dash, smash or pound slash hits once for its attack id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SmashResult HitByPlayer(PlayerAttackType attack, float damage, Vector2 hitDirection, uint attackId)
		{
			if (CantBeTouched)
				return SmashResult.NoHit;
			if (!IsVulnerable)
			{
				ShakeHit();
				return SmashResult.ResistHit;
			}
			switch (attack)
			{
				case PlayerAttackType.Dash:
					if (_lastDashHitId == attackId)
						return SmashResult.NoHit;
					_lastDashHitId = attackId;
					break;
				case PlayerAttackType.Smash:
				case PlayerAttackType.SmashDash:
					if (IsSmashOnCooldown(attackId, false))
						return SmashResult.NoHit;
					_lastSmashHitId = attackId;
					break;
				case PlayerAttackType.PoundSlash:
					if (_lastPoundSlashHitId == attackId)
						return SmashResult.NoHit;
					_lastPoundSlashHitId = attackId;
					break;
			}

			SmashResult result = SmashResult.NormalHit;
			if ((attack == PlayerAttackType.Smash || attack == PlayerAttackType.SmashDash) && _smashable)
			{
				if (_isAltPhase)
					Concussion();
				else
					Mark();
				result = SmashResult.PerfectHit;
			}
			if (_currentTimeBeforeNextBlink <= 0.0f)
				Blink();
			SoundManager.PlayLevelSound(_getHitSound);
			TakeDamage(damage, hitDirection);
			return result;
		}

		/// <summary>
		/// Damage from any hit: the life bar shows the loss, and at 0 HP the boss explodes
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TakeDamage(float damage, Vector2 hitDirection)
		{
			damage = Math.Min(damage, Math.Max(_hp, 0.0f));
			_hp -= damage;
			GameStates.Instance.DealDamage(damage);
			UIManager.Instance.AddBossLostLife(damage / _initialHP);
			if (_hp > 0 || _hasExploded)
				return;
			_hasExploded = true;
			CancelAttack();
			StopSounds();
			foreach (BulletEmitter weapon in _weapons)
				weapon.IsEmitting = false;
			Level.StopMusicDespiteOverride();
			Level.SpawnParticle((int)ParticleType.MiniBossExplosionBig, _position);
			SoundManager.PlayLevelSound(SoundManager.LoadEvent(_name + "/Death"));
			GameStates.Instance.BeatEnemy();
			// Its world's final log, saved with the bestiary below
			GameStates.Instance.GiveLog((LogEntry)((uint)LogEntry.World1Final << GameStates.Instance.Tileset / Level.StagesPerWorld));
			GameStates.Instance.RegisterToBestiary(EnemySize.Boss, _catalogId, BestiaryState.Full);
			DropMoney(hitDirection, _money);
		}

		private float DeltaTime { [MethodImpl(MethodImplOptions.NoInlining)] get { return BossConsts.BOSS_DT; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildPartsById(List<BossPart> parts)
		{
			// Every part, each followed by its sub-parts
			void Add(BossPart part)
			{
				parts.Add(part);
				if (part.SubParts != null)
					foreach (BossPart subPart in part.SubParts)
						Add(subPart);
			}
			foreach (BossPart part in _parts)
				Add(part);
			_partsById = parts.ToArray();
		}

		/// <summary>
		/// The same smash, or the same explosion, counts once
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsSmashOnCooldown(uint fireID, bool isExplosion)
		{
			if (!isExplosion)
				return fireID == _lastSmashHitId;
			bool onCooldown = fireID == _lastExplosionId;
			_lastExplosionId = fireID;
			return onCooldown;
		}

		/// <summary>
		/// Until a special takes it away, the boss takes a quarter of explosion damage
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetExplosionResistance()
		{
			return (_isAltPhase ? _altSmashResist : _smashResist) ? GameSettings.ConcussionBossModifier : 1.0f;
		}

		/// <summary>
		/// The smash pushes the boss along the hit, half as fast back off a wall
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetEasingSmash(Vector2 hitDirection)
		{
			_forcedHitDirection = hitDirection;
			_forceHitReboundFactorSmash = 0.5f;
		}

		/// <summary>
		/// The idles owed first (one on appearing), then the attack's repeats, then a new attack
		/// from the attack table of the HP left: the last one whose chance start the roll reached,
		/// not the last one again, and one the player can stun after too many that can't be
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartNextAnimation(bool first)
		{
			int next = 0;
			if (first || _remainingIdleRepeatCount > 0)
			{
				if (!first)
					_remainingIdleRepeatCount--;
			}
			else
			{
				if (_remainingRepeatedAnimationCount > 0)
					_remainingRepeatedAnimationCount--;
				else
				{
					BossAttackTable table = CurrentAttackTable;
					float roll = Randomizer.Instance.Main.NextFloat();
					int attack = 0, count = table.AnimationID.Length;
					while (attack + 1 < count && table.AnimationChanceStart[attack + 1] <= roll)
						attack++;
					if (_attackAnimationID[attack] == _previousAttackAnimation && count > 1)
						attack = (attack + 1) % count;
					for (int i = 0; i < count && _animationsSinceLastStunnable >= _maxNonStunnableAnimations && !IsStunnable(_attackAnimationID[attack]); i++)
						attack = (attack + 1) % count;
					_animationsSinceLastStunnable = IsStunnable(_attackAnimationID[attack]) ? 0 : _animationsSinceLastStunnable + 1;
					_previousAttackAnimation = _currentRepeatedAnimation = _nextAttackAnimation = _attackAnimationID[attack];
					_remainingRepeatedAnimationCount = table.AttackRepeat[attack];
					_nextRemainingIdleRepeatCount = table.PostAttackIdleRepeat[attack];
					_hasFirstAttacked = true;
				}
				next = _currentRepeatedAnimation;
				if (_remainingRepeatedAnimationCount == 0)
					_remainingIdleRepeatCount = _nextRemainingIdleRepeatCount;
				_currentWarningFrame = 0;
				_currentWarningFrameTime = 0.0f;
			}
			foreach (BulletEmitter weapon in _weapons)
				weapon.IsEmitting = false;
			PlayAnimation(next);
			_currentAnimationTransitionTime = _animations[next].Duration + _nextAnimationTransitionTime;
			_nextAnimationTransitionTime = 0.0f;
			Align(_animations[next]);
		}

		private bool IsStunnable(int animation) => _smashableSequences != null && _smashableSequences[animation] != null;

		/// <summary>
		/// The tables of the phase; the one for the HP left is the last whose threshold is at or
		/// above the share of HP left
		/// </summary>
		private BossAttackTable CurrentAttackTable
		{
			get
			{
				BossAttackTable[] tables = _isAltPhase ? _altAttackTable : _attackTable;
				BossAttackTable table = tables[0];
				foreach (BossAttackTable candidate in tables)
					if (_hp <= _initialHP * candidate.HPThreshold)
						table = candidate;
				return table;
			}
		}

		/// <summary>
		/// Where an animation takes the boss as it starts: level with the player, or into a third
		/// of the room, the one away from the player, the player's, or another than last time
		/// </summary>
		private void Align(Animation animation)
		{
			Vector2 player = Player.Instance.Position;
			_alignedPosition = _position;
			const float zoneWidth = Room.RoomTileWidth * Room.TileSize / 3.0f;
			int playerZone = Math.Clamp((int)(player.X / zoneWidth), 0, 2);
			switch (animation.Alignment)
			{
				case AnimationAlignmentType.HorizontallyToPlayer:
					_alignedPosition.X = player.X;
					break;
				case AnimationAlignmentType.VerticallyToPlayer:
					_alignedPosition.Y = player.Y;
					break;
				case AnimationAlignmentType.ZoningAvoidPlayer:
					_alignedPosition.X = (playerZone < 1 ? 2.5f : 0.5f) * zoneWidth;
					break;
				case AnimationAlignmentType.ZoningTowardPlayer:
					_alignedPosition.X = (playerZone + 0.5f) * zoneWidth;
					break;
				case AnimationAlignmentType.ZoningRandom:
					_lastRandomZoningZoneID = (_lastRandomZoningZoneID + 1 + Randomizer.Instance.Main.Next(2)) % 3;
					_alignedPosition.X = (_lastRandomZoningZoneID + 0.5f) * zoneWidth;
					break;
			}
		}

		/// <summary>
		/// Reinforcements come twice as often in the alt phase
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetReinforcementTimeFactor()
		{
			return _isAltPhase ? 0.5f : 1.0f;
		}
	}

	internal sealed partial class BossPart
	{
		public bool IsHidden { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Animate(int index, float dt)
		{
			// Only the animation playing moves; it sets the values its type names
			if (index != _currentAnimation)
				return;
			Animation animation = _animations[index];
			animation.Update(dt);
			if ((animation.Type & AnimationType.Sprite) != 0)
				_animationSprite = animation.Sprite;
			if ((animation.Type & AnimationType.Rotation) != 0)
				_animationRotation = animation.Rotation;
			if ((animation.Type & AnimationType.Translation) != 0)
				_animationTranslation = animation.Translation;
		}
	}
}
