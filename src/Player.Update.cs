using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player {
		public static Player Instance { get; private set; }

		/// <summary>
		/// Walking speed, which a boss hit by the player takes as its knock-back speed
		/// </summary>
		public static float Speed = _walkingSpeed;

		/// <summary>
		/// Longest run, in milliseconds, a speed run counts
		/// </summary>
		public const int SPEED_RUN_TIME = 30 * 60 * 1000;

		/// <summary>
		/// A jump leaves the ground at 300 and rises 50 px (about three tiles) under a gravity of 900
		/// </summary>
		private const float _gravity = 900f;
		private const float _jumpSpeed = 300f;

		/// <summary>
		/// Rounds in the drone's gun before the max ammo bonus
		/// </summary>
		private const int _baseAmmoCapacity = 16;

		private const int _colliderWidth = 8;
		private const int _colliderHeight = 16;

		private Vector2 _velocity;
		private Vector2 _dashDirection;
		private Vector2 _dronePosition;
		private Vector2 _scenePosition;
		private bool _droneReloadFeedback;
		private int[] _bonusFeedbackValues;

		/// <summary>
		/// Time to stop from this speed at the ground friction
		/// </summary>
		public float CalculateRecoilTime(float speed) {
			return speed / _groundXFriction;
		}

		public void ResetInvulnerability() {
			_currentInvulnerabilityTime = 0f;
		}

		/// <summary>
		/// The upgrade tower animation: the player floats to the tower, spins, and the upgrade (the
		/// drone in a drone gift room) comes at the activation frame
		/// </summary>
		public void StartUpgrade() {
			if ((_upgradeState & ~PlayerUpgradeState.Drone) != PlayerUpgradeState.None) {
				return;
			}
			_upgradeState = (_upgradeState & PlayerUpgradeState.Drone) | PlayerUpgradeState.SpinningToTarget;
			_velocity = Vector2.Zero;
			_currentDashTime = 0;
			_currentUpgradeTransitionTime = 0;
			_currentUpgradeSpinningFrame = 0;
			_currentUpgradeDroneSpinningFrame = 0;
		}

		public Player() {
			Instance = this;
			_collider = new RectangleCollider(_colliderWidth, _colliderHeight, CollisionType.Player);
			_slashPool = new SlashPool();
			_poundSlashPool = new PoundSlashPool();
			_jumpingDirection = 1;
			_orientation = SpriteEffects.FlipHorizontally;
			_physicsState = PlayerState.Falling;
			_weaponIconId = -1;
			_bonusFeedbackItems = new BonusFeedbackItem[_maxBonusFeedbackItems];
		}

		/// <summary>
		/// The slash models (rows of the slash sheet, 7 frames over the slash animation time) and the
		/// sounds the player keeps
		/// </summary>
		public void LoadAssets() {
			_baseSlash = new[] { SlashRow(0), SlashRow(1), SlashRow(2) };
			_poundSlash = SlashRow(3);
			_dashSlash = SlashRow(4);
			_smashUpSlash = _smashDownSlash = SlashRow(5);
			_bigSmashUpSlash = _bigSmashDownSlash = SlashRow(6);
			_smashDashUpSlash = _smashDashDownSlash = SlashRow(7);
			_slidingSound = SoundManager.CreateInstance(SoundEvent.PlayerSliding);
			_smashSound = SoundManager.CreateInstance(SoundEvent.PlayerSmash);
		}

		private static SlashModel SlashRow(int row) {
			return new SlashModel { TextureId = row, FrameTime = _slashAnimationTime / 7 };
		}

		/// <summary>
		/// True once HP reached 0
		/// </summary>
		public bool IsDead { get { return _isDead; } }

		private bool _isDead;

		/// <summary>
		/// A hit from an enemy, a bullet or a trap: takes HP unless invulnerable; true when it did
		/// </summary>
		public bool Hit(HitSource source, Vector2 hitDirection) {
			if (this.IsInvulnerable || _currentDashInvulnerabilityTime > 0 || this.IsDead || (_upgradeState & ~PlayerUpgradeState.Drone) != PlayerUpgradeState.None) {
				return false;
			}
			var states = GameStates.Instance;
			// The shield goes first
			if (states.PlayerShield > 0) {
				states.PlayerShield -= 1;
			} else {
				states.PlayerHP -= 1;
			}
			states.RegisterHit(source);
			// A hit loses the combo
			UIManager.Instance.ApplyPendingCombo(true);
			_isDead = states.PlayerHP <= 0;
			_invulnerabilityTime = _baseInvulnerabilityTime;
			_currentInvulnerabilityTime = _invulnerabilityTime;
			_currentInvulnerabilityBlinkTime = _invulnerabilityBlinkTime;
			SoundManager.PlayLevelSound(this.IsDead ? SoundEvent.PlayerDeath : SoundEvent.PlayerGetHit);
			ScreenShaker.Instance.ShakeScreen(ScreenShakeForce.MediumForce, ScreenShakeDuration.ShortDuration, ScreenShakeType.GameplayScene, hitDirection);
			InputManager.Instance.PlayerDevice?.Vibrate(.5f, _hitBlinkTime);
			return true;
		}

		public void Update(float gameTime, Room room) {
			_collider.Collisions = room.Collisions;
			this.UpdateTimers(gameTime);
			this.UpdateBonusFeedback(gameTime);
			_slashPool.Update(gameTime);
			_poundSlashPool.Update(gameTime);
			if (this.IsDead || !TutorialManager.Instance.CanMove) {
				// Falls to the floor and lies there, or waits there for the tutorial
				_currentPostGameFloorTime += this.IsDead ? gameTime : 0;
				_velocity.X = 0;
				_velocity.Y = Math.Min(_velocity.Y + _gravity * gameTime, _maxFallingSpeed);
				this.Move(gameTime);
				return;
			}
			if ((_upgradeState & ~PlayerUpgradeState.Drone) != PlayerUpgradeState.None) {
				this.UpdateUpgrade(gameTime, room);
				return;
			}
			var input = InputManager.Instance.PlayerDevice;
			var direction = input.MoveDirection;
			var move = input.IsActionDown(OptionEntry.BlockMove) || _currentSmashBlockedTime > 0 ? Vector2.Zero : direction;
			var dirX = Math.Abs(move.X) > GamePadInputHandler.GameplayMoveStickThreshold ? Math.Sign(move.X) : 0;
			if (!this.UpdateSpecial(gameTime, input, room)) {
				var dashed = this.UpdateDash(gameTime, input, direction, room);
				this.UpdateSlash(input, direction, room);
				this.UpdateSmash(gameTime, input, direction, room);
				this.UpdateFire(gameTime, input, direction);
				if (!dashed && _currentSmashAnticipation <= 0) {
					this.UpdateMovement(gameTime, input, direction, dirX, room);
				}
			}
			this.UpdateActiveAreas(input, room);
			this.UpdateDrone(gameTime);
			this.UpdateAnimation(gameTime, dirX);
			this.UpdateLootAreas(input, room);
		}

		private void UpdateTimers(float gameTime) {
			_currentDashCooldown -= gameTime;
			_currentSlashCooldown -= gameTime;
			_currentSmashCooldown -= gameTime;
			_currentSlashAnimationTime -= gameTime;
			_currentJumpSavingTime -= gameTime;
			_currentForceJumpDirectionTime -= gameTime;
			_currentPostDashAirContorlTime -= gameTime;
			_currentDashInvulnerabilityTime -= gameTime;
			_currentSmashBlockedTime -= gameTime;
			_currentSpecialAimBumpTime -= gameTime;
			_currentBubbleParticleTime -= gameTime;
			// Unless the next slash comes in time, the combo starts over
			if (_currentBaseSlashComboResetTime > 0) {
				_currentBaseSlashComboResetTime -= gameTime;
				if (_currentBaseSlashComboResetTime <= 0) {
					_baseSlashId = 0;
				}
			}
			if (_currentIgnoreLightFloorTime > 0) {
				_currentIgnoreLightFloorTime -= gameTime;
				if (_currentIgnoreLightFloorTime <= 0) {
					_collider.Type = CollisionType.Player;
					_fallingFromLightFloor = false;
				}
			}
			if (_currentInvulnerabilityTime > 0) {
				_currentInvulnerabilityTime -= gameTime;
				_currentInvulnerabilityBlinkTime -= gameTime;
				if (_currentInvulnerabilityBlinkTime <= 0) {
					_currentInvulnerabilityBlinkTime += _invulnerabilityBlinkTime;
					_invulnerabilityBlink = !_invulnerabilityBlink;
				}
			} else {
				_invulnerabilityBlink = false;
			}
		}

		#region Movement
		private Vector2 Feet { get { return new Vector2(this.Position.X, this.Position.Y + _colliderHeight / 2); } }

		private void Face(float direction) {
			_jumpingDirection = direction;
			_orientation = direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
		}

		private void UpdateMovement(float gameTime, IInputHandler input, Vector2 direction, int dirX, Room room) {
			if (dirX != 0 && _physicsState != PlayerState.WallSliding && _currentSlashAnimationTime <= 0) {
				this.Face(dirX);
			}
			if (input.IsActionPressed(OptionEntry.Jump)) {
				this.TryJump(direction);
			}
			if (_physicsState == PlayerState.WallSliding) {
				this.UpdateWall(gameTime, direction, dirX);
			} else {
				// After a dash in the air, its inertia alone carries the player for a moment
				_velocity.X = _currentPostDashAirContorlTime > 0 ? _controlSpeed : dirX * _walkingSpeed + _controlSpeed;
				if (_currentForceJumpDirectionTime > 0) {
					_velocity.X = _wallJumpDirection * _walkingSpeed;
				}
				_controlSpeed = Math.Sign(_controlSpeed) * Math.Max(0, Math.Abs(_controlSpeed) - _groundXFriction * gameTime);
				if (_currentJumpPinnacleFreezeTime > 0) {
					// Hangs a moment at the top of a jump
					_currentJumpPinnacleFreezeTime -= gameTime;
					_velocity.Y = 0;
				} else {
					var rising = _velocity.Y < 0;
					_velocity.Y = Math.Min(_velocity.Y + _gravity * gameTime, _hasDived ? _maxFallingSpeed * 2 : _maxFallingSpeed);
					if (rising && _velocity.Y >= 0 && _physicsState != PlayerState.Falling) {
						_currentJumpPinnacleFreezeTime = _jumpPinnacleFreezeTime;
						_velocity.Y = 0;
					}
				}
			}
			this.Move(gameTime);
			var grounded = _collider.IsOnGround() && _velocity.Y >= 0;
			if (grounded && _physicsState != PlayerState.OnGround) {
				this.Land(room);
			} else if (!grounded && _physicsState == PlayerState.OnGround) {
				// Off a ledge without jumping: the jump still holds for a while
				_physicsState = PlayerState.Falling;
				_currentJumpSavingTime = _jumpSavingTime;
				_bufferedJump = false;
				_jumpDistanceTraveled = 0;
			} else if (!grounded && dirX != 0 && _physicsState != PlayerState.WallSliding && _currentForceJumpDirectionTime <= 0
				&& _jumpDistanceTraveled >= _minimumJumpDistanceToSlide && this.IsWall(dirX)) {
				_physicsState = PlayerState.WallSliding;
				_wallSlideX = dirX;
				_velocity = Vector2.Zero;
				_controlSpeed = 0;
				_hasDived = false;
				_currentTimeBeforeSlidingOff = _timeBeforeSlidingOff;
				this.Face(dirX);
			}
			this.UpdateMovementFeedback(gameTime, dirX);
		}

		/// <summary>
		/// Moves by the velocity against the room; a floor or a ceiling stops the fall or the rise
		/// </summary>
		private void Move(float gameTime) {
			var before = this.Position;
			if (_collider.MoveX(_velocity.X * gameTime)) {
				_controlSpeed = 0;
			}
			if (_collider.MoveY(_velocity.Y * gameTime)) {
				_velocity.Y = 0;
			}
			_jumpDistanceTraveled += Vector2.Distance(before, this.Position);
		}

		private void TryJump(Vector2 direction) {
			var onGround = _physicsState == PlayerState.OnGround;
			if (onGround && direction.Y > .5f && this.IsOnLightFloor()) {
				// Down and jump drop through a light floor
				this.IgnoreLightFloor(_ignoreLightFloorTime);
				_fallingFromLightFloor = true;
				_physicsState = PlayerState.Falling;
				SoundManager.PlayLevelSound(SoundEvent.PlayerJumpDown);
			} else if (onGround || !_bufferedJump && _currentJumpSavingTime > 0) {
				this.Jump(PlayerState.Jumping, SoundEvent.PlayerJump, ParticleType.Jump);
			} else if (_physicsState == PlayerState.WallSliding) {
				_wallJumpDirection = -_wallSlideX;
				_currentForceJumpDirectionTime = _forceJumpDirectionTime;
				this.Face(_wallJumpDirection);
				this.Jump(PlayerState.Jumping, SoundEvent.PlayerWallJump, ParticleType.WallJump);
			} else if (_canDoubleJump) {
				this.Jump(PlayerState.DoubleJumping, SoundEvent.PlayerDoubleJump, ParticleType.DoubleJump);
			} else {
				// Kept until the landing, if it comes soon enough
				_bufferedJump = true;
				_currentJumpSavingTime = _jumpSavingTime;
			}
		}

		private void Jump(PlayerState state, SoundEvent sound, ParticleType particle) {
			_velocity.Y = -_jumpSpeed;
			_physicsState = state;
			_canDoubleJump = state != PlayerState.DoubleJumping;
			_bufferedJump = false;
			_currentJumpSavingTime = 0;
			_currentJumpPinnacleFreezeTime = 0;
			_jumpDistanceTraveled = 0;
			_slidingSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			SoundManager.PlayLevelSound(sound);
			Level.SpawnParticle((int)particle, this.Feet);
		}

		private void Land(Room room) {
			_physicsState = PlayerState.OnGround;
			_canDoubleJump = false;
			_slidingSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			SoundManager.PlayLevelSound(SoundEvent.PlayerLanded);
			Level.SpawnParticle((int)ParticleType.Landing, this.Feet);
			if (_hasDived) {
				_hasDived = false;
				this.PoundSlash(room);
			}
			if (_bufferedJump && _currentJumpSavingTime > 0) {
				this.Jump(PlayerState.Jumping, SoundEvent.PlayerJump, ParticleType.Jump);
			}
		}

		/// <summary>
		/// On a wall: up climbs, down slides, nothing holds; letting go of the wall for a moment, or
		/// its end, lets the player fall
		/// </summary>
		private void UpdateWall(float gameTime, Vector2 direction, int dirX) {
			if (dirX == _wallSlideX) {
				_currentTimeBeforeSlidingOff = _timeBeforeSlidingOff;
			} else {
				_currentTimeBeforeSlidingOff -= gameTime;
			}
			_velocity.X = 0;
			_velocity.Y = direction.Y < -.5f ? -_climbingSpeed : direction.Y > .5f ? _climbingSpeed : 0;
			_subState = _velocity.Y < 0 ? PlayerState.ClimbingUp : _velocity.Y > 0 ? PlayerState.ClimbingDown : PlayerState.ClimbingStill;
			if (!this.IsWall(_wallSlideX) || _currentTimeBeforeSlidingOff <= 0) {
				// Climbing over the top hops onto the ledge
				if (_subState == PlayerState.ClimbingUp) {
					_velocity.Y = -_climbingSpeed * 2;
				}
				_physicsState = PlayerState.Falling;
				_slidingSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			}
		}

		private void IgnoreLightFloor(float time) {
			_collider.Type = CollisionType.PlayerIgnoringFloor;
			_currentIgnoreLightFloorTime = time;
		}

		/// <summary>
		/// True when the cells right under the feet hold light floors and nothing firmer
		/// </summary>
		private bool IsOnLightFloor() {
			var y = (int)Math.Floor((this.Feet.Y + 1) / Room.ColliderSize);
			var light = false;
			for (var x = (int)Math.Floor((this.Position.X - _colliderWidth / 2f) / Room.ColliderSize); x <= (int)Math.Floor((this.Position.X + _colliderWidth / 2f - .001f) / Room.ColliderSize); x += 1) {
				var cell = RectangleCollider.Cell(_collider.Collisions, x, y);
				if (cell == ColliderType.SoftPlatform) {
					light = true;
				} else if (cell != ColliderType.Empty) {
					return false;
				}
			}
			return light;
		}

		/// <summary>
		/// True when a wall runs along the whole side of the player
		/// </summary>
		private bool IsWall(float side) {
			var x = (int)Math.Floor((this.Position.X + side * (_colliderWidth / 2f + .5f)) / Room.ColliderSize);
			var top = this.Position.Y - _colliderHeight / 2f;
			for (var y = (int)Math.Floor(top / Room.ColliderSize); y <= (int)Math.Floor((top + _colliderHeight - .001f) / Room.ColliderSize); y += 1) {
				var cell = RectangleCollider.Cell(_collider.Collisions, x, y);
				if (cell != ColliderType.Wall && cell != ColliderType.SoftWall) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Footsteps and dust on the ground, sliding and climbing on walls
		/// </summary>
		private void UpdateMovementFeedback(float gameTime, int dirX) {
			if (_physicsState == PlayerState.OnGround && dirX != 0) {
				if (this.Tick(ref _currentFootstepTime, _footstepTime, gameTime)) {
					SoundManager.PlayLevelSound(SoundEvent.PlayerFootstep);
				}
				if (this.Tick(ref _currentWalkParticleTime, _walkParticleTime, gameTime)) {
					_walkParticleTickTock = !_walkParticleTickTock;
					Level.SpawnParticle((int)(_walkParticleTickTock ? ParticleType.RunningTick : ParticleType.RunningTock), this.Feet);
				}
			}
			if (_physicsState != PlayerState.WallSliding) {
				return;
			}
			var wall = this.Position + new Vector2(_wallSlideX * _colliderWidth / 2, 0);
			if (_subState == PlayerState.ClimbingDown) {
				_slidingSound.getPlaybackState(out var state);
				if (state != FMOD.Studio.PLAYBACK_STATE.PLAYING) {
					SoundManager.PlayLevelSound(_slidingSound);
				}
				if (this.Tick(ref _currentWallSlidingParticleTime, _wallSlidingParticleTime, gameTime)) {
					_wallSlidingParticleTickTock = !_wallSlidingParticleTickTock;
					Level.SpawnParticle((int)(_wallSlidingParticleTickTock ? ParticleType.WallSlidingTick : ParticleType.WallSlidingTock), wall);
				}
			} else {
				_slidingSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			}
			if (_subState == PlayerState.ClimbingUp) {
				if (this.Tick(ref _currentWallFootstepTime, _wallFootstepTime, gameTime)) {
					SoundManager.PlayLevelSound(SoundEvent.PlayerWallFootstep);
				}
				if (this.Tick(ref _currentWallClimbingParticleTime, _wallClimbingParticleTime, gameTime)) {
					_wallClimbingParticleTickTock = !_wallClimbingParticleTickTock;
					Level.SpawnParticle((int)(_wallClimbingParticleTickTock ? ParticleType.WallClimbingTick : ParticleType.WallClimbingTock), wall);
				}
			}
		}

		/// <summary>
		/// Counts a repeating timer down; true each time it runs out
		/// </summary>
		private bool Tick(ref float current, float period, float gameTime) {
			current -= gameTime;
			if (current > 0) {
				return false;
			}
			current += period;
			return true;
		}
		#endregion

		#region Animation
		private void UpdateAnimation(float gameTime, int dirX) {
			var air = _physicsState != PlayerState.OnGround;
			PlayerState state;
			if (_currentSmashAnticipation > 0 || _currentSmashRecovery > 0) {
				state = _smashUp ? PlayerState.SmashingUp : PlayerState.SmashingDown;
			} else if (_currentSlashAnimationTime > 0) {
				state = air ? (_slashAnimationTick ? PlayerState.AirSlash1 : PlayerState.AirSlash2)
					: dirX != 0 ? (_slashAnimationTick ? PlayerState.RunSlash1 : PlayerState.RunSlash2)
					: _slashAnimationTick ? PlayerState.Slash1 : PlayerState.Slash2;
			} else if (_physicsState == PlayerState.OnGround) {
				state = dirX == 0 ? PlayerState.OnGround : this.IsWall(dirX) ? PlayerState.WallPushing : PlayerState.Running;
			} else if (_physicsState == PlayerState.WallSliding) {
				state = _subState;
			} else {
				state = _velocity.Y < 0 ? _physicsState : PlayerState.Falling;
			}
			_previousAnimationState = _animationState;
			_animationState = state;
			if (state != _previousAnimationState) {
				_currentFrame = 0;
				_currentFrameTime = _frameDuration;
			} else if (this.Tick(ref _currentFrameTime, _frameDuration, gameTime)) {
				_currentFrame = (_currentFrame + 1) % _frameCount;
			}
		}
		#endregion

		#region Upgrade
		private void UpdateUpgrade(float gameTime, Room room) {
			var state = _upgradeState & ~PlayerUpgradeState.Drone;
			if (state == PlayerUpgradeState.SpinningToTarget) {
				var tower = room.IsMiniUpgrade ? new Vector2(Room.MiniUpgradeTowerX, Room.MiniUpgradeTowerY) : new Vector2(Room.UpgradeTowerX, Room.UpgradeTowerY);
				var step = _upgradeTransitionSpeed * gameTime;
				if (Vector2.Distance(tower, this.Position) <= step) {
					_collider.Position = tower;
					state = PlayerUpgradeState.Spinning;
					_currentUpgradeSpinningFrameTime = _upgradeSpinningFrameTime;
				} else {
					_collider.Position += Vector2.Normalize(tower - this.Position) * step;
				}
			} else {
				_currentUpgradeTransitionTime += gameTime;
				if (this.Tick(ref _currentUpgradeSpinningFrameTime, _upgradeSpinningFrameTime, gameTime)) {
					_currentUpgradeSpinningFrame += 1;
				}
				if (state == PlayerUpgradeState.Spinning && _currentUpgradeSpinningFrame >= _upgradeSpinningActivationFrame) {
					state = PlayerUpgradeState.Upgrading;
					if (room.Type == RoomType.DroneGift) {
						_upgradeState |= PlayerUpgradeState.Drone;
						_dronePosition = this.Position;
						_currentUpgradeDroneSpinningFrameTime = _upgradeSpinningFrameTime;
					} else {
						room.ActivateUpgrade();
					}
				} else if (state == PlayerUpgradeState.Upgrading && this.Tick(ref _currentUpgradeDroneSpinningFrameTime, _upgradeSpinningFrameTime, gameTime)) {
					_currentUpgradeDroneSpinningFrame += 1;
				}
				if (_currentUpgradeTransitionTime >= _updradeSpinningActivationTime) {
					state = PlayerUpgradeState.None;
					_physicsState = PlayerState.Falling;
				}
			}
			_upgradeState = (_upgradeState & PlayerUpgradeState.Drone) | state;
		}
		#endregion

		#region Fire
		/// <summary>
		/// Rounds the gun holds, raised by the max ammo bonus up to what the HUD shows
		/// </summary>
		private static int AmmoCapacity => Math.Min(UIManager.MaxAmmo, (int)(_baseAmmoCapacity * (1 + GameStates.Instance.PlayerMaxAmmoBonus / 100f)));

		/// <summary>
		/// Fury a reload takes: the threshold, lowered by the reload bonus
		/// </summary>
		private static float FuryToReload => GameStates.Instance.PlayerFuryThreshold * (1 - GameStates.Instance.PlayerReloadBonus / 100f);

		private void ShowWeapon(bool reload) {
			UIManager.Instance.SetWeapon(reload, AmmoCapacity, (int)(GameStates.Instance.PlayerFury / FuryToReload), FuryToReload);
		}

		/// <summary>
		/// Once the drone is fitted, its gun fires the weapon held (the default one at first; a new one
		/// comes loaded) while the fire key is held, a round a volley of the weapon's emitter, each the
		/// emitter's fire time apart. Empty, it reloads for fury when there is enough, else clicks; either
		/// way the key is let go before the gun fires again
		/// </summary>
		private void UpdateFire(float gameTime, IInputHandler input, Vector2 direction) {
			_currentBulletCooldownTime -= gameTime;
			_currentReloadCooldownTime -= gameTime;
			_droneCurrentFireLightTime -= gameTime;
			var firing = input.IsActionDown(OptionEntry.Fire);
			_shouldReleaseFiring &= firing;
			var states = GameStates.Instance;
			if (!_upgradeState.Has(PlayerUpgradeState.Drone)) {
				return;
			}
			if (states.PlayerWeapon == DropWeaponType.Uninitialized) {
				states.SetPlayerWeapon(GameSettings.DefaultPlayerWeapon, PlayerWeaponMod.None, PlayerWeaponMod.None, PlayerWeaponMod.None);
			}
			if (_weaponIconId != (int)states.PlayerWeapon) {
				_weaponIconId = (int)states.PlayerWeapon;
				_weapon = BulletPatternsFactory.Instance.Create(BulletPatternsFactory.FirstWeaponId + _weaponIconId, default(HitSource));
				states.PlayerAmmo = AmmoCapacity;
				this.ShowWeapon(false);
			}
			if (!firing || _shouldReleaseFiring || _currentBulletCooldownTime > 0 || _currentReloadCooldownTime > 0) {
				return;
			}
			if (states.PlayerAmmo > 0) {
				// Bullets of the drone damage bonus, through enemies with Piercing; the drone kicks back
				var aim = this.Aim(input, direction, true);
				var model = BulletPatternsFactory.Instance.PatternToEmitter[_weapon.Id].Bullet;
				_weapon.Bullet.Damage = model.Damage * (1 + states.DroneDamageModifier);
				_weapon.Bullet.Contact = states.HasPiercing ? BulletContactType.Special : model.Contact;
				_weapon.Fire(_dronePosition + aim * _dronePreferredFireOffset, MathF.Atan2(aim.Y, aim.X));
				_dronePosition += aim * _droneFireOffsetAmount;
				_currentBulletCooldownTime = _weapon.FireTime;
				_droneCurrentFireLightTime = _droneFireLightTime;
				states.PlayerAmmo -= 1;
				if (states.HasPiercing) {
					UIManager.Instance.BumpWeaponMod(states.PlayerWeaponMod1 == PlayerWeaponMod.Piercing ? 1 : states.PlayerWeaponMod2 == PlayerWeaponMod.Piercing ? 2 : 3);
				}
				this.ShowWeapon(false);
				return;
			}
			_shouldReleaseFiring = true;
			_droneReloadFeedback = states.PlayerFury >= FuryToReload;
			_currentDroneFeedbackFrame = _droneReloadFeedback ? _droneFeedbackReloadFrameCount : _droneFeedbackEmptyFrameCount;
			_currentDroneFeedbackFrameTime = _droneFeedbackFrameTime;
			if (!_droneReloadFeedback) {
				SoundManager.PlayLevelSound(SoundEvent.WeaponEmpty);
				return;
			}
			states.PlayerFury -= FuryToReload;
			states.PlayerAmmo = AmmoCapacity;
			_currentReloadCooldownTime = _reloadCooldownTime;
			// A weapon's reload cue comes right after its fire cue
			SoundManager.PlayLevelSound(_weapon.FireSound + 1);
			this.ShowWeapon(true);
		}
		#endregion

		#region Bonus Feedback
		/// <summary>
		/// A rise of a bonus (drone damage, max ammo, sword damage, reload, stun damage: the HUD's
		/// order of BonusFeedbackType), of HP or of shield shows over the player a while; the newest
		/// five stack, the oldest going first
		/// </summary>
		private void UpdateBonusFeedback(float gameTime) {
			var states = GameStates.Instance;
			var first = _bonusFeedbackValues == null;
			_bonusFeedbackValues ??= new int[(int)BonusFeedbackType.Count];
			for (var type = BonusFeedbackType.BlastDamage; type < BonusFeedbackType.Count; type += 1) {
				var value = type switch {
					BonusFeedbackType.BlastDamage => states.PlayerDroneDmgBonus,
					BonusFeedbackType.BlastReload => states.PlayerMaxAmmoBonus,
					BonusFeedbackType.SwordDamage => states.PlayerSwordDmgBonus,
					BonusFeedbackType.FuryReload => states.PlayerReloadBonus,
					BonusFeedbackType.StunDamage => states.PlayerStunDmgBonus,
					BonusFeedbackType.HP => states.PlayerHP,
					_ => states.PlayerShield
				};
				if (!first && value > _bonusFeedbackValues[(int)type]) {
					if (_currentBonusFeedbackItems == _maxBonusFeedbackItems) {
						this.DropOldestBonusFeedback();
					}
					_bonusFeedbackItems[_currentBonusFeedbackItems] = new BonusFeedbackItem(type, value - _bonusFeedbackValues[(int)type]);
					_currentBonusFeedbackItems += 1;
				}
				_bonusFeedbackValues[(int)type] = value;
			}
			for (var i = 0; i < _currentBonusFeedbackItems; i += 1) {
				_bonusFeedbackItems[i].Update(gameTime);
			}
			while (_currentBonusFeedbackItems > 0 && _bonusFeedbackItems[0].IsFinished) {
				this.DropOldestBonusFeedback();
			}
		}

		private void DropOldestBonusFeedback() {
			_currentBonusFeedbackItems -= 1;
			Array.Copy(_bonusFeedbackItems, 1, _bonusFeedbackItems, 0, _currentBonusFeedbackItems);
		}
		#endregion

		#region Drone
		/// <summary>
		/// The drone trails behind the player's shoulder, waving, faster the farther it is, never
		/// farther than its maximum distance
		/// </summary>
		private void UpdateDrone(float gameTime) {
			if (!_upgradeState.Has(PlayerUpgradeState.Drone)) {
				return;
			}
			_currentDroneWave += gameTime * _droneWaveSpeed;
			var target = this.Position + new Vector2(-_jumpingDirection * _dronePreferredOffsetX, _dronePreferredOffsetY + (float)Math.Sin(_currentDroneWave) * _droneWaveAmplitude);
			var toTarget = target - _dronePosition;
			var distance = toTarget.Length();
			if (distance > _droneMaxDistance) {
				_dronePosition = target - toTarget / distance * _droneMaxDistance;
			} else if (distance > 0) {
				var step = _droneMaxSpeed * Math.Min(1f, distance * distance / _droneMaxSpeedThreshold) * gameTime;
				_dronePosition += toTarget / distance * Math.Min(step, distance);
			}
			if (_currentDroneFeedbackFrame > 0 && this.Tick(ref _currentDroneFeedbackFrameTime, _droneFeedbackFrameTime, gameTime)) {
				_currentDroneFeedbackFrame -= 1;
			}
			// Its frames turn with its wave
			_droneCurrentFrame = (int)(_currentDroneWave / MathHelper.TwoPi * _frameCount) % _frameCount;
		}
		#endregion
	}
}
