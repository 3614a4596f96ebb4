/*
 * Holds the player's shared state: the tuning constants and the timers, ids and flags that the
 * entry, rendering and attack parts of this partial class read and write. Many timers pair a
 * constant length with a _current field, and zero or below means idle, as UpdateDash, UpdateSmash
 * and IsInvulnerable test. The uint attack ids rise by one per attack, so each hit pass can be
 * told apart. Position reads through to the collider, so moving the collider moves the player.
 * TryLockEnemy, the only method here, carries the aim assist's pick over into its lock.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player : IAttachable {
		#region Constants
		public const float EasyModifier = 1.25f;
		#endregion

		#region Firing Properties
		private bool _previousFiring;
		private bool _shouldReleaseFiring;

		/// <summary>
		/// Called after AssistAim finds a best enemy. The lock lets AssistAim accept that enemy at
		/// an extra _slashAimAssistOutOfRangeDistance and take it ahead of better angles. Each lock
		/// changes only when its best counterpart is non-null, so a null best keeps the earlier
		/// lock.
		/// </summary>
		private void TryLockEnemy() {
			if (_slashAimAssistBestEnemy != null) {
				_slashAimAssistLockedEnemy = _slashAimAssistBestEnemy;
			}
			if (_slashAimAssistBestBoss != null) {
				_slashAimAssistLockedBoss = _slashAimAssistBestBoss;
			}
		}

		private const float _reloadCooldownTime = .2f;
		private float _currentReloadCooldownTime;

		private RectangleCollider _collider;
		public RectangleCollider Collider { get { return _collider; } }
		public Vector2 Position { get { return _collider.Position; } }
		#endregion

		#region Slash Properties
		/// <summary>
		/// Slash and dash damage are scaled by 1 + SlashDamageModifier, so a modifier of 0.2 turns
		/// 3.75 into 4.5; smash, pound slash and special damage are used as they stand.
		/// </summary>
		public const float SlashDamage = 3.75f;
		public const float SmashDamage = 1.25f;
		public const float DashDamage = 3.75f;
		public const float SpecialDamage = 6.875f;
		public const float PoundSlashDamage = 1.25f;
		public const float BaseSlashThroughScale = 0.5f;
		/// <summary>
		/// Given once per slash that hits anything, however many enemies it hits.
		/// </summary>
		public const float FuryPerSlash = 0.5f;

		private const int _textureId = 0;
		
		private BulletEmitter _weapon;
		private int _weaponIconId;

		private const int _maxBonusFeedbackItems = 5;
		private BonusFeedbackItem[] _bonusFeedbackItems;
		private int _currentBonusFeedbackItems;

		/// <summary>
		/// _currentFrame is the sprite column and _animationState the row when no upgrade spin is
		/// shown; _orientation flips every frame drawn, the drone's included.
		/// </summary>
		private int _currentFrame;
		private SpriteEffects _orientation;

		private const float _frameDuration = .1f;
		private float _currentFrameTime;

		private PlayerState _physicsState;
		private PlayerState _previousPhysicsState;
		private PlayerState _subState;

		private PlayerState _animationState;
		private PlayerState _previousAnimationState;

		/// <summary>
		/// A ground-pound dive sets the fall speed to twice this, 570.
		/// </summary>
		private const float _maxFallingSpeed = 285;
		private bool _hasDived;

		private const float _floatSpeed = 64f;
		private const float _maxFloatVelocityTime = 1f;
		private float _currentFloatVelocityTime;




		/// <summary>
		/// The renderer sizes the bubble circle from this time.
		/// </summary>
		private const float _bubbleParticleTime = .16f;
		private float _currentBubbleParticleTime;

		private const float _bubbleSoundTime = .6f;
		private float _currentBubbleSoundTime;

		private const float _walkingSpeed = 150f;
		private const float _climbingSpeed = 100f;

		private const float _walkParticleTime = .2f;
		private float _currentWalkParticleTime;
		private bool _walkParticleTickTock;

		/// <summary>
		/// Facing sign, +1 or -1 as InitRoom sets it; Aim and StartDash fall back to
		/// (_jumpingDirection, 0) when there is no direction.
		/// </summary>
		private float _jumpingDirection;

		private bool _previousJumping;

		private const float _jumpSavingTime = .15f;
		private float _currentJumpSavingTime;
		private bool _bufferedJump;

		private const float _jumpPinnacleFreezeTime = .05f;
		private float _currentJumpPinnacleFreezeTime;

		private const float _ignoreLightFloorTime = .2f;
		private const float _ignoreLightFloorDashTime = .05f;
		private float _currentIgnoreLightFloorTime;
		private bool _fallingFromLightFloor;

		private bool _airControl;
		private float _controlSpeed;
		private const float _airControlDelay = .15f;
		private float _currentAirControlDelay;

		private const float _timeBeforeSlidingOff = .125f;
		private float _currentTimeBeforeSlidingOff;
		private float _jumpDistanceTraveled;
		private const float _minimumJumpDistanceToSlide = 8f;

		private float _wallSlideX;

		private const float _wallSlidingParticleTime = .1f;
		private float _currentWallSlidingParticleTime;
		private bool _wallSlidingParticleTickTock;

		private const float _wallClimbingParticleTime = .1f;
		private float _currentWallClimbingParticleTime;
		private bool _wallClimbingParticleTickTock;

		private float _wallJumpDirection;
		private const float _forceJumpDirectionTime = .1f;
		private float _currentForceJumpDirectionTime;

		private bool _canDoubleJump;

		private bool _previousSlashing;
		private bool _bufferedSlash;
		/// <summary>
		/// _baseSlashId indexes the next combo step. After the last step it wraps to 0, and the
		/// cooldown becomes _baseSlashComboResetTime instead of _slashCooldown. With three models,
		/// two gaps of 0.2 s come before a 0.5 s wait. The special also cycles through these by its
		/// remaining count.
		/// </summary>
		private SlashModel[] _baseSlash;
		private int _baseSlashId;

		private const float _baseSlashComboResetTime = .5f;
		private float _currentBaseSlashComboResetTime;

		private SlashModel _poundSlash;
		private SlashModel _dashSlash;

		/// <summary>
		/// Ring of ten slash animations; once full, a new slash reuses the oldest slot.
		/// </summary>
		private SlashPool _slashPool;

		/// <summary>
		/// The slash hit circle is centred 16 ahead along the aim with radius 16, so it reaches 32
		/// from the player; PoundSlash places one on each side.
		/// </summary>
		private const float _slashColliderRadius = 16;
		private const float _slashColliderDistance = 16;
		/// <summary>
		/// The dash hit circle uses this as both its forward offset and its radius, reaching 16
		/// ahead.
		/// </summary>
		private const float _dashColliderDistance = 8;

		private int _currentAutoSlashAttackCount;

		private const float _slashCooldown = 0.2f;
		private float _currentSlashCooldown;

		private const float _slashDialogCooldown = 0.5f;
		private bool _dontBufferSlash;

		private const float _slashAnimationTime = .2f;
		private float _currentSlashAnimationTime;
		private bool _slashAnimationTick;

		/// <summary>
		/// Raised for each slash, pound slash and special hit, and passed as the attack id.
		/// </summary>
		private uint _slashId;

		private const float _slashHitForcedDirectionTime = .05f;
		private float _currentSlashHitForcedDirectionTime;

		private const float _slashDistance = 35f;
		private const float _slashInertia = 0f;

		private IEnemy _lastHitEnemy;
		private const float _lastHitEnemyTime = 1f;
		private float _currentLastHitEnemyTime;

		/// <summary>
		/// AssistAim uses half of this, so an enemy up to 90 degrees either side of the aim
		/// qualifies; reach is 16 + 16 + 32 = 64, or 96 for the locked enemy.
		/// </summary>
		private const float _slashAimAssistMaxAngle = MathHelper.Pi;
		private const float _slashAimAssistAggroDistance = 32;
		private const float _slashAimAssistOutOfRangeDistance = 32;
		private const float _slashAimAssistBossMaxAngle = MathHelper.Pi;
		private const float _slashAimAssistBossAggroDistance = 16;
		private const float _slashAimAssistBossOutOfRangeDistance = 16;

		private IEnemy _slashAimAssistBestEnemy;
		private IEnemy _slashAimAssistLockedEnemy;
		private IEnemy _slashBackAimAssistBestEnemy;
		private BossCollider _slashBackAimAssistBestBoss;
		private float _bestSlashAssistAngle;
		private float _bestBackSlashAssistAngle;
		private BossCollider _slashAimAssistBestBoss;
		private BossCollider _slashAimAssistLockedBoss;

		private float _bestVisibleAngle;
		private bool _foundVisibleEnemy;

		private float _bestNonVisibleAngle;
		private bool _foundNonVisibleEnemy;
		#endregion

		#region Dash Snapping
		private float _bestDashSnappingAngle;
		private IEnemy _dashSnappedEnemy;
		#endregion

		#region Smash Snapping
		private float _bestSmashSnappingAngle;
		private IEnemy _smashSnappedEnemy;
		#endregion

		#region Dash Properties
		private bool _previousDashing;

		/// <summary>
		/// The dash time grows with its distance, so speed stays at 800 per second, and a 240
		/// Lightning Travel dash takes 0.3 s. The last step is cut to the time left: at 0.016 s
		/// frames, six steps leave 0.004 s, which moves 3.2 more for exactly 80.
		/// </summary>
		private const float _dashDefaultDistance = 80;
		private const float _dashDefaultTime = 0.1f;
		private float _dashDistance;
		private float _dashTime;
		private float _currentDashTime;
		/// <summary>
		/// When a dash ends, this sets the carried X speed; vertical velocity becomes min(0, Y
		/// times this), so only upward motion carries.
		/// </summary>
		private const float _dashInertia = 100;

		private const float _groundXFriction = 300;

		private const float _dashCooldown = 0.5f;
		private float _currentDashCooldown;

		private uint _dashId;

		private bool _bufferedDash;

		/// <summary>
		/// StartDash snaps to the enemy closest in angle within half of this, 30 degrees, and
		/// within _dashDefaultDistance.
		/// </summary>
		private const float _dashAngleAssistSensitivity = MathHelper.TwoPi / 6f;
		private const float _smashAngleAssistSensitivity = MathHelper.TwoPi / 6f;
		private const float _smashAimAssistMinDistance = 32;

		private const float _postDashAirControlTime = 0.15f;
		private float _currentPostDashAirContorlTime;

		private const float _longDashTolerance = 0.5f;
		private float _currentLongDashTolerance;

		private const float _longDashDistance = 240;

		private const float _smashDashingTolerance = 0.1f;
		private bool _isSmashDashing;
		private float _currentSmashDashCooldown;

		private float _currentDashParticleTime;
		private const float _dashParticleTime = .016f;
		private const float _dashParticleDelay = -.016f;

		private PoundSlashPool _poundSlashPool;
		private float _currentPoundSlashLandingTime;

		private float _currentHairParticleTime;
		private const float _hairParticleTime = 0.15f;
		private const float _smashDashHairParticleTime = 0.075f;
		private int _currentHairParticlePosition;
		#endregion

		#region Smash Properties
		private SlashModel _smashUpSlash;
		private SlashModel _smashDownSlash;
		private SlashModel _bigSmashUpSlash;
		private SlashModel _bigSmashDownSlash;
		private SlashModel _smashDashUpSlash;
		private SlashModel _smashDashDownSlash;

		private bool _previousSmashing;

		/// <summary>
		/// The smash hit circle is centred 16 above or below the player; Larger Smash keeps the
		/// offset and widens the radius from 32 to 48.
		/// </summary>
		private const float _smashColliderDistance = 16;
		private const float _smashColliderRadius = 32;

		private const float _bigSmashColliderDistance = 16;
		private const float _bigSmashColliderRadius = 48;

		private const float _smashDashColliderRadius = 24;

		/// <summary>
		/// Bullets are deflected from a circle 12 ahead along the aim, whichever way the smash
		/// goes.
		/// </summary>
		private const float _smashDeflectForwardDistance = 12;

		private const float _smashHitForcedDirectionTime = .03f;
		private const float _smashHitForcedAmplification = 1.3f;

		/// <summary>
		/// It is set together with the anticipation, so a new smash can start 0.7 s after the
		/// press.
		/// </summary>
		private const float _smashCooldown = 0.5f;
		private float _currentSmashCooldown;

		/// <summary>
		/// While it runs, the player hangs still and no dash or slash can start.
		/// </summary>
		private const float _smashAnticipation = 0.2f;
		private float _currentSmashAnticipation;

		private const float _smashRecovery = 0.2f;
		private float _currentSmashRecovery;

		/// <summary>
		/// True on the ground, or when the input points down by no more than 0.5.
		/// </summary>
		private bool _smashUp;

		private const float _lockedSmashTime = 0.125f;
		private float _currentSmashBlockedTime;

		private bool _bufferedSmash;

		private uint _smashId;
		#endregion

		#region Smash Resist
		private const float _smashResistTime = 0.25f;
		/// <summary>
		/// A resisted smash sets vertical velocity to minus the smash's Y times this, so an upward
		/// smash sends the player down at 350.
		/// </summary>
		private const float _smashResistForce = 350;
		private float _currentSmashResistTime;
		#endregion

		#region Hit Properties
		private const float _baseInvulnerabilityTime = 0.75f;
		private float _invulnerabilityTime;
		private float _currentInvulnerabilityTime;

		/// <summary>
		/// The sprite is red while less than this has passed of _invulnerabilityTime.
		/// </summary>
		private const float _hitBlinkTime = .3f;

		private bool _invulnerabilityBlink;
		private const float _invulnerabilityBlinkTime = .1f;
		private float _currentInvulnerabilityBlinkTime;

		private const float _hitFeedbackFrameTime = .05f;
		private int _currentHitFeedbackFrame;
		private float _currentHitFeedbackFrameTime;
		#endregion

		#region Special Properties
		private bool _previousSpecial;

		private const float _specialAnticipationTime = .1f;
		private float _currentSpecialAnticipationTime;
		/// <summary>
		/// Zero or below means idle and recharging. UpdateSpecial sets it to the base plus bonus
		/// slashes and lowers it by one per slash, zeroing it early when no enemy can be hit.
		/// </summary>
		private int _currentSpecialSlashRemaining;
		public int SpecialSlashRemaining => _currentSpecialSlashRemaining;

		private const float _specialSlashCooldown = .017f;
		private float _currentSpecialSlashCooldown;

		/// <summary>
		/// The special steps through the room's enemies starting after this one; null starts from
		/// the first.
		/// </summary>
		private IEnemy _lastSpecialHit;

		private bool _bufferedSpecial;
		private float _currentSpecialCooldown;

		private float _currentAutoUnsealTime;
		#endregion

		#region Special Aiming Properties
		/// <summary>
		/// DrawSuperAttackRange divides the timer by 0.2, so the easing input never exceeds 1.4 ×
		/// 0.5 = 0.7.
		/// </summary>
		private const float _specialAimBumpTime = .1f;
		private float _currentSpecialAimBumpTime;
		private const float _specialAutoSlashCooldown = .2f;
		private float _currentSpecialAutoSlashCooldown;
		#endregion
		
		#region ActiveAreaProperties
		private bool _touchingSkillStone;
		private bool _touchingLogComputer;
		private bool _touchingStela;
		private bool _touchingChest;
		private bool _touchingShopNPC;
		private bool _touchingHubNPC;
		private bool _touchingHelpNPC;
		private bool _touchingBossNPC;
		private bool _touchingSink;
		private bool _touchingShop;
		#endregion

		#region Drone
		private int _droneCurrentFrame;

		private const float _dronePreferredOffsetX = 8f;
		private const float _dronePreferredOffsetY = -8f;
		private const float _droneMaxSpeed = 300f;
		private const float _droneMaxSpeedThreshold = 1024;
		private const float _droneMaxDistance = 64f;

		private const float _droneWaveSpeed = 8.5f;
		private const float _droneWaveAmplitude = 2f;
		private float _currentDroneWave;

		/// <summary>
		/// The drone's fire light has radius 8 × the current time / this, so it is 8 when the timer
		/// is full.
		/// </summary>
		private const float _droneFireLightTime = .1f;
		private float _droneCurrentFireLightTime;
		private const float _dronePreferredFireOffset = 8f;
		private const float _dronePreferredBossDirectionOffset = 18f;
		private const float _droneFireOffsetAmount = -2;

		private const float _droneFeedbackFrameTime = .05f;
		private float _currentDroneFeedbackFrameTime;
		private int _currentDroneFeedbackFrame;
		/// <summary>
		/// The drawn feedback frame is the count minus the current frame: for reload, current 12
		/// draws frame 0 and current 1 draws frame 11.
		/// </summary>
		private const int _droneFeedbackReloadFrameCount = 12;
		private const int _droneFeedbackEmptyFrameCount = 8;
		#endregion

		#region Stick Aiming
		private float _currentStandingStillTime;
		private float _currentStickAimTime;
		private const float _stickAimingAppearTime = .15f;
		private Color _stickAimingColor;
		private float _stickAimingLenght;
		#endregion

		#region Angle Assist
		private const float _aimAngleAssistSensitivity = MathHelper.PiOver2;
		#endregion

		#region Aim Preferences
		private const float _aimDistantWeight = 168f;
		#endregion

		#region Movement Properties
		private float _lastNonZeroGameTime;
		#endregion

		#region Sound
		private FMOD.Studio.EventInstance _slidingSound;
		/// <summary>
		/// Played at both a smash start and a smash-dash start.
		/// </summary>
		private FMOD.Studio.EventInstance _smashSound;
		#endregion

		#region Footstep
		private const float _footstepTime = 0.3f;
		private float _currentFootstepTime;
		#endregion

		#region WallFootstep
		private const float _wallFootstepTime = 0.25f;
		private float _currentWallFootstepTime;
		#endregion

		#region Upgrades
		/// <summary>
		/// Holds the Drone bit plus upgrade bits. Any bit besides Drone shows the spin row, and
		/// exactly Upgrading beside it spins the drone.
		/// </summary>
		private PlayerUpgradeState _upgradeState;
		#endregion

		#region Upgrade step 1
		private const float _upgradeTransitionSpeed = 32f;
		private float _upgradeTransitionTime;
		private float _currentUpgradeTransitionTime;

		private const int _upgradeSpinningActivationFrame = 11;
		private const float _updradeSpinningActivationTime = 1.2f;

		private const float _upgradeSpinningFrameTime = .08f;
		private float _currentUpgradeSpinningFrameTime;
		private int _currentUpgradeSpinningFrame;
		private float _currentUpgradeDroneSpinningFrameTime;
		private int _currentUpgradeDroneSpinningFrame;
		#endregion

		#region Game Over Properties
		private float _currentPostGameFloorTime;
#endregion

#region Drop Handling
		private Drop _previousTouchedDrop;
		#endregion

		#region Dash Invulnerability
		private const float _dashInvulnerabilityTime = .15f;
		private float _currentDashInvulnerabilityTime;
		#endregion

		#region Smash During Dash
		private bool _smashDuringDash;
		private float _smashDuringDashCooldown;
		private float _currentSmashDuringDashCooldown;
		#endregion

		#region Bullet
		private const float _bulletCooldownTime = .1f;
		private float _currentBulletCooldownTime;
		#endregion

		#region Auto Slash
		private bool _autoSlashSequence;
		private const float _autoSlashCooldown = 0f;
		private float _currentAutoSlashCooldown;
		private const int _autoSlashAttackCount = 3;
		#endregion

		#region Magnet
		private const float _magnetCooldown = .7f;
		private float _currentMagnetCooldown;
		#endregion
	}
}
