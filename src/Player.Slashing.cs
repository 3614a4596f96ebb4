using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed class SlashModel {
		public int TextureId;
		public float FrameTime;
	}

	/// <summary>
	/// Init does not reset Orientation, so a reused slot keeps its earlier value until it is set
	/// again.
	/// </summary>
	internal sealed class Slash {
		public float Rotation;
		public float CurrentFrameTime;
		public int CurrentFrame;
		public SpriteEffects Orientation;
		public SlashModel Model;
		public void Init(float rotation, SlashModel model) {
			this.Rotation = rotation;
			this.Model = model;
			this.CurrentFrame = 0;
			this.CurrentFrameTime = model.FrameTime;
		}
	}
	/// <summary>
	/// This is a ring buffer of _maxSlashes slots, and _startSlash indexes the oldest live slash.
	/// </summary>
	internal sealed class SlashPool {
		private const int _maxSlashes = 10;
		private Slash[] _slashes;
		private int _activeSlashes;
		private int _startSlash;
		public SlashPool() {
			_slashes = new Slash[_maxSlashes];
		}
		public int Count {
			get {
				return _activeSlashes;
			}
		}
		public void Clear() {
			_activeSlashes = 0;
			_startSlash = 0;
		}
		public void Add(SlashModel model, float rotation) {
			Slash slash;
			// When the pool is full, the oldest slash is overwritten and the head advances, so
			// Count stays at 10.
			if (_activeSlashes >= _maxSlashes) {
				slash = _slashes[_startSlash];
				_startSlash = (_startSlash + 1) % _maxSlashes;
			} else {
				// Slots are created on first use and kept after Clear or expiry, so refilling
				// allocates nothing.
				if (_slashes[(_startSlash + _activeSlashes) % _maxSlashes] == null) {
					_slashes[(_startSlash + _activeSlashes) % _maxSlashes] = new Slash();
				}
				slash = _slashes[(_startSlash + _activeSlashes) % _maxSlashes];
				_activeSlashes += 1;
			}
			slash.Init(rotation, model);
		}
		public void Update(float gameTime) {
			for (var i = 0; i < _activeSlashes; i += 1) {
				var slash = _slashes[(_startSlash + i) % _maxSlashes];
				slash.CurrentFrameTime -= gameTime;
				if (slash.CurrentFrameTime <= 0) {
					slash.CurrentFrame += 1;
					// Each slash shows frames 0 to 6. On reaching 7 the head slot is dropped, and
					// i steps back so the following slash is not skipped.
					if (slash.CurrentFrame >= 7) {
						_activeSlashes -= 1;
						_startSlash = (_startSlash + 1) % _maxSlashes;
						i -= 1;
					} else {
						// The frame time is added rather than assigned, which carries the
						// overshoot forward. At most one frame advances per update.
						slash.CurrentFrameTime += slash.Model.FrameTime;
					}
				}
			}
		}
		public void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 scenePosition) {
			for (var i = 0; i < _activeSlashes; i += 1) {
				var slash = _slashes[(_startSlash + i) % _maxSlashes];
				// Sheet cells are 32x32, with the frame as the column and the model's TextureId as
				// the row. Rotation is about the cell centre (16, 16).
				Reflection.Slash.DrawCentered(spriteBatch, position - scenePosition, new Rectangle(slash.CurrentFrame * 32, slash.Model.TextureId * 32, 32, 32), Color.White, slash.Rotation, new Vector2(16, 16), slash.Orientation, 0);
			}
		}
	}

	/// <summary>
	/// The player's attacks: dash, slash combo, smash, pound slash and the special multi-slash
	/// </summary>
	internal sealed partial class Player {
		#region Aiming
		/// <summary>
		/// The right stick, else the mouse (for slashes only when mouse aiming is on), else the move
		/// direction, else ahead
		/// </summary>
		private Vector2 Aim(IInputHandler input, Vector2 direction, bool firing) {
			var preferences = UserPreferences.Instance;
			if (preferences.RightStick != RightStickType.Disabled && input.AimDirection != Vector2.Zero) {
				return Vector2.Normalize(input.AimDirection);
			}
			var mouse = input.MousePosition;
			if (mouse.HasValue && input.HandlerPriority == InputHandlerTypes.MouseKeyboard
				&& (preferences.MouseAiming == MouseAimType.On || firing && preferences.MouseAiming == MouseAimType.FireOnly)) {
				var toMouse = mouse.Value.ToVector2() + _scenePosition - this.Position;
				if (toMouse != Vector2.Zero) {
					return Vector2.Normalize(toMouse);
				}
			}
			return direction != Vector2.Zero ? Vector2.Normalize(direction) : new Vector2(_jumpingDirection, 0);
		}

		private static float AngleBetween(Vector2 a, Vector2 b) {
			return Math.Abs(MathF.Atan2(a.X * b.Y - a.Y * b.X, Vector2.Dot(a, b)));
		}

		private static bool CanBeHit(IEnemy enemy) {
			return enemy.IsAlive && !enemy.CantBeTouched && enemy.HitCollider != null;
		}

		/// <summary>
		/// Turns the slash to the enemy nearest the aim within half the assist angle and in reach;
		/// the enemy slashed last stays locked while it is a little farther
		/// </summary>
		private Vector2 AssistAim(Vector2 aim, Room room) {
			_slashAimAssistBestEnemy = null;
			_bestSlashAssistAngle = _slashAimAssistMaxAngle / 2;
			var reach = _slashColliderDistance + _slashColliderRadius + _slashAimAssistAggroDistance;
			foreach (var enemy in room.Enemies) {
				if (!CanBeHit(enemy)) {
					continue;
				}
				var toEnemy = enemy.HitCollider.Position - this.Position;
				var angle = AngleBetween(aim, toEnemy);
				var locked = enemy == _slashAimAssistLockedEnemy;
				if (angle > _slashAimAssistMaxAngle / 2 || toEnemy.Length() > reach + (locked ? _slashAimAssistOutOfRangeDistance : 0)) {
					continue;
				}
				if (locked || angle <= _bestSlashAssistAngle) {
					_slashAimAssistBestEnemy = enemy;
					_bestSlashAssistAngle = angle;
					if (locked) {
						break;
					}
				}
			}
			if (_slashAimAssistBestEnemy == null) {
				_slashAimAssistLockedEnemy = null;
				return aim;
			}
			this.TryLockEnemy();
			var toBest = _slashAimAssistBestEnemy.HitCollider.Position - this.Position;
			return toBest == Vector2.Zero ? aim : Vector2.Normalize(toBest);
		}

		/// <summary>
		/// Hits each enemy the circle touches once for this attack id, and the doors it reaches;
		/// gives the strongest result
		/// </summary>
		private SmashResult HitEnemies(Room room, PlayerAttackType attack, float damage, Vector2 center, float radius, Vector2 direction, uint attackId) {
			room.CheckDoorCollision(center, radius, attack, damage);
			var best = SmashResult.NoHit;
			foreach (var enemy in room.Enemies) {
				if (!CanBeHit(enemy)) {
					continue;
				}
				var bounds = enemy.HitCollider.Bounds;
				var nearest = new Vector2(Math.Clamp(center.X, bounds.Left, bounds.Right), Math.Clamp(center.Y, bounds.Top, bounds.Bottom));
				if (Vector2.DistanceSquared(nearest, center) > radius * radius) {
					continue;
				}
				var result = enemy.HitByPlayer(attack, damage, direction, attackId);
				if (result != SmashResult.NoHit) {
					_lastHitEnemy = enemy;
					_currentLastHitEnemyTime = _lastHitEnemyTime;
				}
				if (result > best) {
					best = result;
				}
			}
			return best;
		}

		/// <summary>
		/// Fury fills the drone's reload; the HUD shows what came and whether the threshold is hit
		/// </summary>
		private void GainFury(float fury) {
			var states = GameStates.Instance;
			states.AddFury(fury);
			UIManager.Instance.GainFury(fury, states.PlayerFury >= states.PlayerFuryThreshold);
		}
		#endregion

		#region Dash
		/// <summary>
		/// Starts a dash on the dash key once cooled down, and carries it its distance in its time,
		/// hitting what it goes through; true while dashing
		/// </summary>
		private bool UpdateDash(float gameTime, IInputHandler input, Vector2 direction, Room room) {
			if (input.IsActionPressed(OptionEntry.Dash) && TutorialManager.Instance.CanDash && _currentDashCooldown <= 0 && _currentDashTime <= 0 && _currentSmashAnticipation <= 0) {
				this.StartDash(direction, room);
			}
			if (_currentDashTime <= 0) {
				return false;
			}
			var step = Math.Min(gameTime, _currentDashTime);
			_currentDashTime -= gameTime;
			var move = _dashDirection * (_dashDistance / _dashTime * step);
			_collider.MoveX(move.X);
			_collider.MoveY(move.Y);
			if (_isSmashDashing) {
				this.HitEnemies(room, PlayerAttackType.SmashDash, SmashDamage, this.Position, _smashDashColliderRadius, _dashDirection, _smashId);
				BulletPool.Get(BulletPoolType.Enemy).Smash(this.Position, _smashDashColliderRadius, _dashDirection, PlayerAttackType.SmashDash);
			} else {
				this.HitEnemies(room, PlayerAttackType.Dash, DashDamage * (1 + GameStates.Instance.SlashDamageModifier), this.Position + _dashDirection * _dashColliderDistance, _dashColliderDistance, _dashDirection, _dashId);
				BulletPool.Get(BulletPoolType.Enemy).Smash(this.Position + _dashDirection * _dashColliderDistance, _dashColliderDistance, _dashDirection, PlayerAttackType.Dash);
			}
			var rotation = MathF.Atan2(_dashDirection.Y, _dashDirection.X);
			if (this.Tick(ref _currentDashParticleTime, _dashParticleTime, gameTime)) {
				Level.SpawnParticle((int)ParticleType.DashTrail, this.Position, rotation);
			}
			if (this.Tick(ref _currentHairParticleTime, _isSmashDashing ? _smashDashHairParticleTime : _hairParticleTime, gameTime)) {
				_currentHairParticlePosition = (_currentHairParticlePosition + 1) % 2;
				Level.SpawnParticle((int)ParticleType.HairTrail, this.Position - new Vector2(_jumpingDirection * _currentHairParticlePosition * 2, _colliderHeight / 4), rotation);
			}
			if (_currentDashTime <= 0) {
				// Cools down from its end, and its inertia carries on
				_currentDashCooldown = _dashCooldown;
				_controlSpeed = _dashDirection.X * _dashInertia;
				_velocity.Y = Math.Min(0, _dashDirection.Y * _dashInertia);
				_isSmashDashing = false;
				if (_physicsState != PlayerState.OnGround) {
					_currentPostDashAirContorlTime = _postDashAirControlTime;
				}
			}
			return true;
		}

		/// <summary>
		/// Along the move direction (ahead without one), snapped onto an enemy close to it; a long
		/// dash with Lightning Travel where no fight goes on
		/// </summary>
		private void StartDash(Vector2 direction, Room room) {
			_dashDirection = direction != Vector2.Zero ? Vector2.Normalize(direction) : new Vector2(_jumpingDirection, 0);
			_dashSnappedEnemy = null;
			_bestDashSnappingAngle = _dashAngleAssistSensitivity / 2;
			foreach (var enemy in room.Enemies) {
				if (!CanBeHit(enemy)) {
					continue;
				}
				var toEnemy = enemy.HitCollider.Position - this.Position;
				var angle = AngleBetween(_dashDirection, toEnemy);
				if (angle <= _bestDashSnappingAngle && toEnemy.Length() <= _dashDefaultDistance) {
					_bestDashSnappingAngle = angle;
					_dashSnappedEnemy = enemy;
				}
			}
			if (_dashSnappedEnemy != null && _dashSnappedEnemy.HitCollider.Position != this.Position) {
				_dashDirection = Vector2.Normalize(_dashSnappedEnemy.HitCollider.Position - this.Position);
			}
			var states = GameStates.Instance;
			_dashDistance = states.HasLightningTravel && states.EquipmentState == EquipmentStateType.Peace ? _longDashDistance : _dashDefaultDistance;
			_dashTime = _dashDefaultTime * _dashDistance / _dashDefaultDistance;
			_currentDashTime = _dashTime;
			_dashId += 1;
			_currentDashParticleTime = _dashParticleDelay;
			_velocity = Vector2.Zero;
			_controlSpeed = 0;
			_currentJumpPinnacleFreezeTime = 0;
			if (UserPreferences.Instance.DashInvulnerability) {
				_currentDashInvulnerabilityTime = _dashInvulnerabilityTime;
			}
			if (_dashDirection.Y > 0) {
				this.IgnoreLightFloor(_ignoreLightFloorDashTime);
			}
			if (_dashDirection.X != 0) {
				this.Face(Math.Sign(_dashDirection.X));
			}
			if (_physicsState == PlayerState.WallSliding) {
				_physicsState = PlayerState.Falling;
			}
			SoundManager.PlayLevelSound(_physicsState == PlayerState.OnGround ? SoundEvent.PlayerDashGround : SoundEvent.PlayerDash);
			Level.SpawnParticle((int)ParticleType.Dash, this.Position, MathF.Atan2(_dashDirection.Y, _dashDirection.X));
		}
		#endregion

		#region Slash
		/// <summary>
		/// A slash on the slash key (held, with auto-repeat), kept until the cooldown ends: three
		/// make a combo, after which the next waits the combo's reset time
		/// </summary>
		private void UpdateSlash(IInputHandler input, Vector2 direction, Room room) {
			if (TutorialManager.Instance.CanSlash && (input.IsActionPressed(OptionEntry.Slash) || UserPreferences.Instance.AutoRepeat && input.IsActionDown(OptionEntry.Slash))) {
				_bufferedSlash = true;
			}
			if (!_bufferedSlash || _currentSlashCooldown > 0 || _currentDashTime > 0 || _currentSmashAnticipation > 0) {
				return;
			}
			_bufferedSlash = false;
			var aim = this.AssistAim(this.Aim(input, direction, false), room);
			_slashPool.Add(_baseSlash[_baseSlashId], MathF.Atan2(aim.Y, aim.X));
			_slashId += 1;
			_slashAnimationTick = !_slashAnimationTick;
			_currentSlashAnimationTime = _slashAnimationTime;
			if (aim.X != 0) {
				this.Face(Math.Sign(aim.X));
			}
			// A slash in the air holds the fall
			if (_physicsState != PlayerState.OnGround && _velocity.Y > 0) {
				_velocity.Y = 0;
			}
			SoundManager.PlayLevelSound(SoundEvent.PlayerSlash);
			if (this.HitEnemies(room, PlayerAttackType.Slash, SlashDamage * (1 + GameStates.Instance.SlashDamageModifier), this.Position + aim * _slashColliderDistance, _slashColliderRadius, aim, _slashId) != SmashResult.NoHit) {
				this.GainFury(FuryPerSlash);
			}
			// Auto-smash bullets go back along the slash
			BulletPool.Get(BulletPoolType.Enemy).Smash(this.Position + aim * _slashColliderDistance, _slashColliderRadius, aim, PlayerAttackType.Slash);
			_baseSlashId += 1;
			if (_baseSlashId >= _baseSlash.Length) {
				_baseSlashId = 0;
				_currentBaseSlashComboResetTime = 0;
				_currentSlashCooldown = _baseSlashComboResetTime;
			} else {
				_currentBaseSlashComboResetTime = _baseSlashComboResetTime;
				_currentSlashCooldown = _slashCooldown;
			}
		}
		#endregion

		#region Smash
		/// <summary>
		/// A smash up (down when pressing down in the air) after its anticipation, or during a dash
		/// with Smash Dash a smash-dash
		/// </summary>
		private void UpdateSmash(float gameTime, IInputHandler input, Vector2 direction, Room room) {
			if (input.IsActionPressed(OptionEntry.Smash) && TutorialManager.Instance.CanSmash) {
				if (_currentDashTime > 0 && !_isSmashDashing && GameStates.Instance.HasSmashDash) {
					_isSmashDashing = true;
					_smashId += 1;
					_slashPool.Add(_dashDirection.Y < 0 ? _smashDashUpSlash : _smashDashDownSlash, MathF.Atan2(_dashDirection.Y, _dashDirection.X));
					SoundManager.PlayLevelSound(_smashSound);
				} else if (_currentSmashCooldown <= 0 && _currentDashTime <= 0 && _currentSmashAnticipation <= 0) {
					_smashUp = _physicsState == PlayerState.OnGround || direction.Y <= .5f;
					_smashId += 1;
					_currentSmashAnticipation = _smashAnticipation;
					_currentSmashCooldown = _smashAnticipation + _smashCooldown;
					foreach (var enemy in room.Enemies) {
						if (CanBeHit(enemy)) {
							enemy.CheckSmashAnticipationDelay(_smashAnticipation, _smashId);
						}
					}
					SoundManager.PlayLevelSound(_smashSound);
				}
			}
			if (_currentSmashAnticipation > 0) {
				// Hangs still until the blow
				_velocity = Vector2.Zero;
				_currentSmashAnticipation -= gameTime;
				if (_currentSmashAnticipation <= 0) {
					this.Smash(room, this.Aim(input, direction, false));
				}
			} else {
				_currentSmashRecovery -= gameTime;
			}
		}

		/// <summary>
		/// The blow up or down; bullets just ahead of the player go back along the aim
		/// </summary>
		private void Smash(Room room, Vector2 aim) {
			var direction = new Vector2(0, _smashUp ? -1 : 1);
			var big = GameStates.Instance.HasLargerSmash;
			var center = this.Position + direction * (big ? _bigSmashColliderDistance : _smashColliderDistance);
			_slashPool.Add(big ? (_smashUp ? _bigSmashUpSlash : _bigSmashDownSlash) : _smashUp ? _smashUpSlash : _smashDownSlash, MathF.Atan2(direction.Y, direction.X));
			var result = this.HitEnemies(room, PlayerAttackType.Smash, SmashDamage, center, big ? _bigSmashColliderRadius : _smashColliderRadius, direction, _smashId);
			BulletPool.Get(BulletPoolType.Enemy).Smash(this.Position + aim * _smashDeflectForwardDistance, big ? _bigSmashColliderRadius : _smashColliderRadius, aim, PlayerAttackType.Smash);
			if (result != SmashResult.NoHit && GameStates.Instance.HasAbsorbingSmash) {
				this.GainFury(GameSettings.AbsorbingSmashFuryPerHit);
			}
			if (result == SmashResult.ResistHit) {
				// A resisting enemy throws the player back and holds it a moment
				_velocity.Y = -direction.Y * _smashResistForce;
				_currentSmashBlockedTime = _lockedSmashTime;
				Level.SpawnParticle((int)ParticleType.SmashRebound, center);
			} else if (result == SmashResult.PerfectHit) {
				Level.SpawnParticle((int)ParticleType.PerfectSmash, center);
			}
			_currentSmashRecovery = _smashRecovery;
			ScreenShaker.Instance.ShakeScreen(ScreenShakeForce.SmallForce, ScreenShakeDuration.ShortDuration, ScreenShakeType.GameplayScene, direction);
			// With Ground Pound a smash down in the air dives, and the landing pound-slashes
			if (!_smashUp && _physicsState != PlayerState.OnGround && GameStates.Instance.HasGroundPound) {
				_hasDived = true;
				_velocity.Y = _maxFallingSpeed * 2;
				Level.SpawnParticle((int)ParticleType.GroundPoundTrail, this.Position);
			}
		}

		/// <summary>
		/// Slashes on both sides of the landing point
		/// </summary>
		private void PoundSlash(Room room) {
			_slashId += 1;
			_poundSlashPool.Add(_poundSlash, this.Position);
			for (var side = -1; side <= 1; side += 2) {
				this.HitEnemies(room, PlayerAttackType.PoundSlash, PoundSlashDamage, this.Position + new Vector2(side * _slashColliderDistance, 0), _slashColliderRadius, new Vector2(side, 0), _slashId);
			}
			_currentSmashBlockedTime = _lockedSmashTime;
			Level.SpawnParticle((int)ParticleType.GroundPound, this.Feet);
			ScreenShaker.Instance.ShakeScreen(ScreenShakeForce.MediumForce, ScreenShakeDuration.ShortDuration, ScreenShakeType.GameplayScene, Vector2.UnitY);
		}
		#endregion

		#region Special
		/// <summary>
		/// The special recharges over its recharge time, faster with the cooldown bonus and Faster
		/// Dragon; full, the special key sets off its slashes, one each special slash cooldown after
		/// its anticipation, on the room's enemies in turn; true while it runs
		/// </summary>
		private bool UpdateSpecial(float gameTime, IInputHandler input, Room room) {
			var states = GameStates.Instance;
			if (_currentSpecialSlashRemaining <= 0) {
				var rate = 1 + states.SpecialCooldownModifier + (states.HasFasterDragon ? GameSettings.FasterDragonBonus : 0);
				states.PlayerSpecialProgress = Math.Min(states.PlayerSpecialFull, states.PlayerSpecialProgress + states.PlayerSpecialFull * rate * gameTime / GameSettings.SpecialRechargeTime);
				if (!input.IsActionPressed(OptionEntry.Special) || !states.IsPlayerSpecialFull || !this.NextSpecialTarget(room, out _)) {
					return false;
				}
				foreach (var enemy in room.Enemies) {
					if (CanBeHit(enemy)) {
						enemy.PrepareSpecial();
					}
				}
				states.PlayerSpecialProgress = 0;
				_currentSpecialSlashRemaining = GameSettings.SpecialBaseSlash + states.PlayerSpecialSlash;
				_lastSpecialHit = null;
				_currentSpecialAnticipationTime = _specialAnticipationTime;
				_currentSpecialAimBumpTime = _specialAimBumpTime;
				_currentSpecialSlashCooldown = 0;
				SoundManager.PlayLevelSound(SoundEvent.PlayerAttackSuper);
				Level.SpawnParticle((int)ParticleType.SpecialAppear, this.Position);
			}
			_velocity = Vector2.Zero;
			_currentSpecialAnticipationTime -= gameTime;
			if (_currentSpecialAnticipationTime > 0 || !this.Tick(ref _currentSpecialSlashCooldown, _specialSlashCooldown, gameTime)) {
				return true;
			}
			_currentSpecialSlashRemaining -= 1;
			if (this.NextSpecialTarget(room, out var target)) {
				var direction = target.HitCollider.Position - this.Position;
				direction = direction == Vector2.Zero ? Vector2.UnitX : Vector2.Normalize(direction);
				_slashId += 1;
				target.HitBySpecial();
				target.HitByPlayer(PlayerAttackType.Special, SpecialDamage, direction, _slashId);
				_slashPool.Add(_baseSlash[_currentSpecialSlashRemaining % _baseSlash.Length], MathF.Atan2(direction.Y, direction.X));
				Level.SpawnParticle((int)ParticleType.SpecialSlashThrough, target.HitCollider.Position);
				_lastSpecialHit = target;
			} else {
				_currentSpecialSlashRemaining = 0;
			}
			if (_currentSpecialSlashRemaining == 0) {
				foreach (var enemy in room.Enemies) {
					enemy.FinishSpecial(0);
				}
				_lastSpecialHit = null;
			}
			return true;
		}

		/// <summary>
		/// The enemy after the one the special slashed last, round the room's enemies
		/// </summary>
		private bool NextSpecialTarget(Room room, out IEnemy target) {
			IEnemy first = null;
			var passed = _lastSpecialHit == null;
			target = null;
			foreach (var enemy in room.Enemies) {
				if (CanBeHit(enemy)) {
					first ??= enemy;
					if (passed) {
						target = enemy;
						break;
					}
				}
				passed |= enemy == _lastSpecialHit;
			}
			target ??= first;
			return target != null;
		}
		#endregion
	}
}
