using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FMOD.Studio;
using Microsoft.Xna.Framework.Audio;
using ScourgeBringer.EasingHelper;

namespace ScourgeBringer
{
    #region Enemy Class
    /// <summary>
    /// A shooter that has the behavior of a wanderer until it doesn't sees the player
    /// </summary>
    internal sealed class Enemy : IEnemy, IAttachable
    {
        #region Public Const Fields

        /// <summary>
        /// The three sizes step 32, 48, 64, so medium is 1.5 times small and large is twice small.
        /// </summary>
        public const int SmallSize = 32;
        public const int MediumSize = 48;
        public const int LargeSize = 64;

        #endregion

        #region Private Fields

        // The ID of the enemy in the Enemy Catalog (used for save file and bestiary)
        private int _catalogId;

        // Whether this enemy should be hidden from the bestiary
        private bool _hideFromBestiary;

        // The colliding zone that defines the hitbox of the enemy regarding collisions
        private RectangleCollider _moveCollider;

        // The colliding zone that defines the hitbox of the enemy regarding hits
        private RectangleCollider _hitCollider;

        // The graphical representation of the enemy
        private int _textureId;

        // The size of the enemy
        private int _spriteSize;
        
        // Where in the bestiary this enemy should appear
        private int _bestiaryOrder;

        // The collection of frame times, the first value is not used
        private float[] _frameTimes;

        // The current rotation of the sprite depending on the speed vector of the enemy
        private float _rotation;

        // The speed with which the enemy moves
        private float _moveSpeed;
        
        // The speed of the glowing sphere above its head
        private float _floattingSpeed;

        // The default HP of the enemy
        private float _initialHP;

        // The current HP of the enemy
        private float _hp;

        /// <summary>
        /// The number of seconds before the enemy can go through the teleporter again
        /// </summary>
        private const float _antiTeleportLockingTime = 5f;

        // The current number of seconds before the enemy can go through the teleporter again
        private float _currentAntiTeleportLockingTime;

        // How much % more damage the stuned enemies receive
        private float _stunDamageModifier;

        // The current number of seconds before the bonus sword damage ends
        private float _currentSwordDamageModTime;

        /// <summary>
        /// The number of extra seconds the laser damage will last once the tranquilizer is used on a tranquilized enemy
        /// </summary>
        private float _currentTranquilizingTime;

        /// <summary>
        /// The number of seconds before changing the glow state
        /// </summary>
        private const float _modGlowTime = 0.08f;

        // On which frame of the glow animation the enemy is on
        private int _currentGlowFrame;

        // The current number of seconds before changing frame of the glow animation
        private float _currentGlowTime;

        // The direction the glow animation is going (0 is towards the last frame, 1 is towards the first)
        private bool _currentGlowDirection;

        /// <summary>
        /// The number of seconds before spawning an extra particle while this enemy is affected by a sword or power
        /// </summary>
        private const float _modParticleTime = 0.3f;

        // The current number of seconds before spawning an extra particle while this enemy is affected by a sword or power
        private float _currentModParticleTime;

        /// <summary>
        /// The number of seconds before changing the slow animation frame once the tranquilizer is used on a tranquilized enemy
        /// </summary>
        private const float _tranquilizedFrameTime = 0.05f;

        // The current number of seconds before changing the slow animation frame once the tranquilizer is used on a tranquilized enemy
        private float _currentTranquilizedFrameTime;

        // The current frame of the slow animation once the tranquilizer is used on a tranquilized enemy
        private int _currentTranquilizedFrame;

        // This enemy AI behavior if it has seen you before
        private AIMoveType _aiMoveType;

        // This enemy AI state later on during the fight
        private AIMoveState _aiMoveState;

        // The current number of seconds since last move action
        private float _currentAIMoveActionTime;

        /// <summary>
        /// The number of seconds before recomputing direction since last recompute
        /// </summary>
        private const float _directionUpdateCooldown = 0.3f;

        // The current number of seconds since last recompute of the move direction 
        private float _currentDirectionUpdateCooldown;

        // The min amount of time (s) the enemy must wait before activating
        private float _minTimeBeforeActiavation;

        // The max amount of time (s) the enemy must wait before activating
        private float _maxTimeBeforeActivation;

        // Whether the enemy has activated
        private bool _hasActivated;

        // The min amount of time (s) an enemy can continue moving in the same direction
        private float _minMoveActionTime;

        // The max amount of time (s) an enemy can continue moving in the same direction
        private float _maxMoveActionTime;

        // The probability that an enemy keeps its velocity at 0 for the next move action
        private float _chanceToWait;

        // Determin the speed of the enemy while firing (within [0;1] interval)
        private float _actualFiringMoveFactor;

        // Determin the speed of the enemy while normally firing (within [0;1] interval)
        private float _firingMoveFactor;

        // Determin the speed of the enemy while firing alternatively (within [0;1] interval)
        private float _altFiringMoveFactor;

        // Whether the hitbox is active during firing
        private bool _hitOnFiring;

        // Whether the hitbox is active during alternative firing
        private bool _hitOnAltFiring;

        // Whether the enemy should stick to the ground when firing (considered grounded if it was
        // at the start of the atack)
        private bool _isGrounded;

        // The family of this enemy (determine the banter it uses often)
        private EnemyFamily _family;

        // Whether the enemy has teleport midlife
        private bool _teleportMidLife;

        // The time factor that emphasize hiding (0 if this enemy cannot hide)
        private float _hideTimeFactor;

        // The animation of this enemy when it is in its regular move state
        private EnemyAnimationState _defaultAnimation;

        // The animation of this enemy while it is activating
        private EnemyAnimationState _activationAnimation;

        // The animation of this enemy after it is done with it
        private EnemyAnimationState _gameoverAnimation;

        // The minimul distance to target when this enemy moves (in pixels)
        private short _targetDistanceMin;

        // The maximal distance to target when this enemy moves (in pixels)
        private short _targetDistanceMax;

        // Chance of not moving while following
        private float _chanceToIdleWhileFollowing;

        // The distance under which every enemies from the same family will flee from this enemy
        private float _fleeDistance;

        // The distance under which every enemies from the same family will flock with this enemy
        private float _steerDistance;

        /// <summary>
        /// The amount of time an enemy will ignore the flocking mechanics once attacked by a close-ranged weapon
        /// so as to avoid "pushing" it on attack cooldown
        /// </summary>
        private const float _ignoreFlockingTime = 0.25f;

        // The current amount of time an enemy will ignore the flocking mechanics once attacked by a close-ranged weapon
        private float _currentIgnoreFlockingTime;

        // This enemy AI behavior regarding wall following
        private FollowedWall _followedWall;

        // Whether this enemy should follow the player
        private bool _followsPlayer;

        // How much the enemy should avoid going too close from the border (when */no follow wall behavior is chosen)
        private int _borderAvoid;

        // Whether this enemy should warp when it is at a 90 degree angle against the wall
        private bool _warpBounce;

        // How much the enemy should avoid going too close from the border while firing (when */no follow wall behavior is chosen)
        private int _borderFireAvoid;

        // The current frame of the animation
        private int _currentFrame;

        // The orietation of the sprite when it will be drawn
        private SpriteEffects _orientation;

        // Whether this sprite will be flipped when it is oriented left
        private FlippableType _isFlippable;

        // The number of seconds since last frame
        private float _currentFrameTime;

        // The current animation frame
        private EnemyAnimationState _animationState;

        // How the enemy will fire
        private AIAttackType _aiAttackType;

        // ID associated with the weapon used by this enemy
        private int _emitterModelId;

        // The weapon used by the enemy
        private BulletEmitter _weapon;

        // The equivalent of EmitterModelId for the alt weapon use by boss 1 when he is in his alt phase
        private int _altEmitterModelId;

        // The equivalent of Weapon for the alt weapon use by boss 1 when he is in his alt phase
        private BulletEmitter _altWeapon;

        // The number of seconds before the end of MinTimeBeforeFire
        private float _currentTimeUntilFire;

        // The number of seconds the enermy will try to stand still and "announce" it will fire, where this
        // specific amount of time is about to begin (actually still based on its value before any mod like alt)
        private float _fireWarningTime;

        // Same thing as FireWarningTime for the AltWeapon
        private float _altFireWarningTime;

        // The number of seconds the enemy will remain still and "announce" it will fire, considering all factors that
        // could influence it
        private float _actualFireWarningTime;

        // The number of seconds the end of the firing period will last before ending (if the enemy was ready to fire)
        private float _maintainFireTime;

        // Same thing as MaintainFireTime but for AltWeapon
        private float _altMaintainFireTime;

        // The number of seconds the end of the firing period will last before ending (if the enemy was ready to fire)
        // while considering what makes a difference
        private float _actualMaintainFireTime;

        // The number of seconds before end of firing period (like evalue it uses to see how long it has to keep firing)
        private float _currentMaintainFireTime;

        // The cycle behavior for a Dual Weapon MiniBoss
        private MiniBossBehavior _dualWeaponBehavior;

        // The first weapon used when cycle "DefaultSecond" is used
        private MiniBossWeapon _dualWeaponDefault;

        // The probability of using the alt weapon if the cycle "Random" of "RandomReversed" are used
        private float _chanceToUseAltWeapon;

        // Whether the enemy explodes if it does not have a weapon
        private bool _weaponExplosion;

        // Before it explodes like a suicide bomber, the enemy adds a safe distance so the player does not get
        // hurt while it explodes
        private float _stopBeforeExplosionTime;

        // True if the enemy is currently exploding
        private bool _isExplodingFromWeapon;

        // True if the enemy has been smashed while exploding (effectively stopping the explosion process)
        private bool _hasBeenSmashedWhileExploding;

        // Used by the dual weapon cycles to know to which weapon it should refer
        private bool _usingAltWeapon;

        // Whether this enemy will go to the center and attack
        private bool _isGoingToCenter;

        // How long the enemy will be off screen while going to center and fire before continuing its normal behavior
        private float _goingToCenterTotalTime;

        // The model of the particle used when charging a normal attack
        private int _chargingParticle;

        // The model of the particle used when charging an alt attack
        private int _altChargingParticle;

        // The instance of the charging particle to remove it when done with it
        private Particle _chargingParticleInstance;

        // The number of seconds the enemy keeps its aim direction constant during its last few moments before firing
        private float _lockAimOnChargeTime;

        // Whether the enemy locked its aim while firing
        private bool _lockAimWhileFiring;

        // How many attacks the enemy can do in a row during an Alt Phase attack
        private int _altAttackLimit;

        // How many attacks the enemy can do in a row
        private int _attackLimit;

        // The current number of attacks this enemy did during an Alt Phase attack
        private int _currentAltAttackCount;

        // The current number of attacks this enemy did
        private int _currentAttackCount;

        // The length of the warning laser (depending on how fast the enemy is when firing)
        private float[] _warningLaserLength;

        // The radius of the warning laser collider
        private const float _warningLaserColliderRadius = 4f;

        // The minimal length of the warning laser (for very slow shooter)
        private const float _warningLaserMinLength = 32f;

        // The time the warning laser takes to reach its max length when its attack begins
        private const float _warningLaserFadeInTime = 0.1f;

        // The total amount of time the warning laser will be shown before explosing
        private const float _warningLaserTotalBlinkingTime = 0.5f;

        // The amount of time the warning laser will blink before exploding
        private const float _warningLaserBlinkingTime = 0.05f;

        // The current amount of time the warning laser was blinking for
        private float _currentWarningLaserTime;

        // Amount of time the warning laser has been blinking for
        private float _currentWarningLaserBlinkingTime;

        // Whether or not the warning laser was actually blinking
        private bool _currentWarningLaserBlinking;

        // How long since last reinforcements again (after each wave)
        private float _minReinforcementsTime;

        // How long since last reinforcements again (after each wave)
        private float _maxReinforcementsTime;

        // Minimum amount of enemy to spawn per reinforcement wave
        private int _minReinforcementsWave;

        // Maximum amount of enemy to spawn per reinforcement wave
        private int _maxReinforcementsWave;

        // Whether to reinforce when attacking or not
        private bool _reinforcementsSpawnWhenAttacking;

        // The time before enters the room itself.
        private float _initialReinforcementsTime;

        // The percentage of HP this enemy must take while not attacking to create reinforcements
        private float _alertDamageThreshold;

        // Minimum amount of enemy a reinforcement can create
        private int _minAlertWave;

        // Maximum amount of enemy a reinforcement can create
        private int _maxAlertWave;

        // How much damage the enemy has taken since last attack
        private float _damageTakenSinceLastAttack;

        // How long since last reinforcements again (after each wave)
        private float _currentReinforcementsTime;

        // Offset to the map's tile grid when displayed in the bestiary
        private int _bestiaryOffsetX, _bestiaryOffsetY;
        
        // Whether or not this enemy sees the player
        private bool _isSeeingPlayer;

        // Whether or not this enemy can be seen by the player
        private bool _isVisibleToPlayer;

        // How long since last sighting
        private float _currentSeeingPlayerTime;

        // Time used to determine if this enemy is still visible to the player
        private const float _seeingPlayerTime = 0.5f;

        // Time used to determine if a mini boss is still visible to the player
        private const float _seeingPlayerMiniBossTime = 0.1f;

        // Directions that matter for wall checks if enemy has warp vision
        private bool _isVisibleToPlayerN, _isVisibleToPlayerNE, _isVisibleToPlayerE, _isVisibleToPlayerSE, _isVisibleToPlayerS, _isVisibleToPlayerSW, _isVisibleToPlayerW, _isVisibleToPlayerNW;

        // Whether the vision of this enemy can warp through closed door (pft...)
        private bool _hasWarpVision;

        // The min amount of time (s) an enemy must wait before triggering its attack (when the enemy has seen the player)
        private float _minAttackActionTime;

        // The max amount of time (s) an enemy must wait before triggering its attack (when the enemy has seen the player)
        private float _maxAttackActionTime;

        // Whether this enemy can attack the player if they have not sighted it first
        private bool _mustSeePlayerToAttack;

        // How this enemy will react to being attacked
        private AttackResponseType _respondToAttack;

        // The particle to spawn when exploding
        private int _explosionParticle;

        // The particle to spawn when exploding from contact
        private int _contactExplosionParticle;

        // The distance from the player it must be to explode from contact
        private float _contactRange;

        // The distance from the player it must be to get affected by its explosion
        private float _explosionRange;

        #region USED FOR BULLET RECOIL (AND SPECIAL)

        /// <summary>
        /// The time in seconds it last
        /// </summary>
        private const float _forcedHitTimeSlash = 0.1f;

        /// <summary>
        /// The force at which the enemy is pushed back after being hit
        /// </summary>
        private const float _forcedHitSpeedSlash = 100f;

        // The current time the enemy is pushed back for after hit
        private float _currentForcedHitPlayerTime;

        // The amount of time left before this enemy is no longer in its recoil state from being smashed
        private float _remainingSmashTime;

        // The actual speed of this enemy from being force from hit
        private float _forcedHitPlayerSpeed;

        #endregion USED FOR BULLET RECOIL

        #region Warp inertia

        /// <summary>
        /// Warp inertia tuning: trigger 150, force 200, duration 0.8, rebound 0.3. As consts these
        /// are fixed at compile time and shared by every enemy type, unlike the per-instance recoil
        /// fields.
        /// </summary>
        private const float _warpInertiaTrigger = 150f;
        private const float _warpInertiaForce = 200f;
        private const float _warpInertiaDuration = 0.8f;
        private const float _warpInertiaRebound = 0.3f;

        #endregion Warp inertia

        // Without this, a few hitted slash would keep the enemy really close to the border, easy target for pound

        /// <summary>
        /// The ratio that determine how close an enemy can get to a border during a slash
        /// </summary>
        private const float _antiSlashBorderRatio = 0.5f;

        /// <summary>
        /// How close the enemy can get to a border during a slash
        /// </summary>
        private const float _antiSlashBorderDistance = 40f;

        #region USED FOR SMASH

        // Force the smashable enemy to move away (knocked out)
        private bool _forceHitFromSmash;

        // Allow boss phase 2 to reset speed once done with bounce in ReactToExplosion
        private bool _skipOneSmashHitForceFrame;

        // The time in seconds the smashed enemy is knocked out for
        private float _forcedHitTimeSmash;

        // The speed at which the smashed enemy is knocked out at
        private float _forcedHitSpeedSmash;

        // The easing for the force from hit
        private Easing _forceHitEasingSmash;

        // The easing type for the force from hit
        private EasingType _forceHitEasingTypeSmash;

        // How much backward force preveiously used is reversed
        private float _forceHitReboundFactorSmash;

        /// <summary>
        /// The Speed Threshold above which this enemy can get smashed
        /// </summary>
        private const float _smashSpeedThreshold = 32f;

        // The amount of damage taken by the smash "queued", function of how long the animation is
        private float _delayedDamage;

        /// <summary>
        /// The animation time at which a smashable's damage is "delayed"
        /// This threshold is arbitrary based on feeling. I choose 0.35, which is the healthy default I guess
        /// This value is chosen so as to not be too early in the animation, which would mean the player is really close to it
        /// and not get smashed but does not feel the remaining anticipation
        /// </summary>
        private const float _delayedDamageTimeThreshold = 0.35f;

        // The damage type of the smash "queued" (always smash, but subset attacks may differ)
        private PlayerAttackType _delayedDamageType;

        #endregion USED FOR SMASH

        // The amount of damage taken from being smashed on the ground
        private float _stunDelay;

        // Bullet recoil (slowdown on hit)
        private float _bulletRecoilResistance;

        // Whether the enemy resists being smashed when using its smashing move
        private bool _smashResist;

        // Whether the enemy has bounced off the boss or not (useful when the boss has a UI
        // because he can hit off screen)
        private bool _bouncedOffBoss;

        /// <summary>
        /// The current time in seconds the enemy is pushed back after being hit by a weapon
        /// </summary>
        private float _currentForcedHitWeaponTime;

        /// <summary>
        /// The force at which the enemy is pushed back after being hit by a weapon
        /// </summary>
        private float _forcedHitWeaponSpeed;

        /// <summary>
        /// The times the recoil from hit lasts
        /// </summary>
        private float _weaponRecoilTime;

        /// <summary>
        /// The force at which the enemy is pushed back after being hit by a weapon
        /// </summary>
        private float _weaponRecoilSpeedThreshold;

        /// <summary>
        /// The time in seconds it last for Weapons
        /// </summary>
        private float _weaponRecoilTimeThreshold;

        /// <summary>
        /// How much of the weapon recoil is reversed on rebound
        /// </summary>
        private float _weaponRecoilReboundFactor;

        /// <summary>
        /// The current time in seconds the enemy is pushed back after being hit
        /// </summary>
        private float _currentForcedHitBulletTime;

        /// <summary>
        /// The force at which the enemy is pushed back after being hit
        /// </summary>
        private float _forcedHitBulletSpeed;
        
        // To avoid dashing forever by shooting them with a shotgun
        private const float _enemyBulletHitRecoilTimeThresholdFactor = 1f / 3f;
        /// <summary>
        /// This rebound factor of 0.5 is a const shared by every enemy, while the four bullet
        /// recoil fields below are set per instance.
        /// </summary>
        private const float _enemyBulletHitReboundFactor = 0.5f;
        /// <summary>
        /// Per-instance bullet recoil settings, one for each weapon recoil field above: time, speed
        /// threshold, time threshold and rebound factor.
        /// </summary>
        private float _bulletRecoilTime;
        private float _bulletRecoilSpeedThreshold;
        private float _bulletRecoilTimeThreshold;
        private float _bulletRecoilReboundFactor;

        // Bullet resist (button smash only)
        private float _bulletResistance;

        // Stun data

        /// <summary>
        /// The number of seconds the animation for the stun lives
        /// </summary>
        private const float _stunFrameTime = 0.08f;

        // The current number of seconds since last stun animation update
        private float _currentStunFrameTime;

        // The current stun frame
        private int _currentStunFrame;

        // The current number of seconds the enemy remains stunned for
        private float _currentStunDelay;

        // Whether this enemy gets affected by the concussion mark
        private bool _hasConcussion;

        // Whether this enemy can get roundslapped
        private bool _hasRoundSlap;

        // Smash minigame retractile data

        // The current number of seconds remaining for the mark
        private float _currentMarkTime;

        // The current mark frame
        private int _currentMarkFrame;

        /// <summary>
        /// The number of seconds for each frame of the mark
        /// </summary>
        private const float _markFrameTime = 0.05f;

        // The current number of seconds remaining for the frame
        private float _currentMarkFrameTime;

        // Whether this enemy can be force hit off its attack by the player
        private bool _firingSmashResist;

        // Same thing as _firingSmashResist for the alt attack
        private bool _altFiringSmashResist;

        // Whether this enemy can be moved by any force
        private bool _cantBeMoved;

        // Shake hit data (added speed from being hit)

        // The number of seconds the shake hit moment lasts
        private const float _shakeHitTime = 0.65f;

        // The force of the shake hit moment
        private const float _shakeHitForce = 10.5f;

        // The current number of seconds
        private float _currentShakeHitTime;

        // Freeze framing on being hit

        // The number of seconds the blinking moment lasts
        private const float _hitBlinkTime = 0.2f;

        // The current number of seconds since last frame swap for the mini-enemy blinking effect
        private float _currentHitBlinkTime;

        // The current frame of the mini-enemy blinking effect
        private int _currentHitBlinkFrame;

        // The current number of seconds remaining for the blinking frame
        private float _currentHitBlinkFrameTime;

        // The number of seconds a blinking frame lasts
        private const float _hitBlinkFrameTime = 0.1f;

        // The amount of time between each blinking
        private const float _timeBeforeNextBlink = 0.4f;

        // The current amount of time since the last blink to blink
        private float _currentTimeBeforeNextBlink;

        // Laser Hit Cooldown

        // The amount of seconds before the enemy can be hit again
        private const float _laserHitCooldown = 0.1f;

        // The current number of seconds left before the enemy can be hit again
        private float _currentLaserHitCooldown;

        // The last hit id dealt by the onslaught skill
        private uint _lastSlashHitId;

        // The last hit id dealt by the dash skill
        private uint _lastDashHitId;

        // The last hit id dealt by the smash skill
        private uint _lastSmashHitId;

        // The last hit id with smash anticipation triggered
        private uint _lastSmashAnticipationId;

        // The last hit id dealt by the poundslash skill
        private uint _lastPoundSlashHitId;

        // The last explosion id that triggered damage of this enemy
        private uint _lastExplosionId;

        /// <summary>
        /// The number of seconds for a move lock after being hit
        /// </summary>
        private const float _moveLockTime = 0.5f;

        /// <summary>
        /// The current number of seconds since enemy has been move locked
        /// </summary>
        private float _currentMoveLockTime;

        // Whether this enemy is smashable or not
        private bool _isSmashable;

        // Whether an enemy is smashable (no Knockback) while firing
        private bool _altIsSmashable;

        // Whether an enemy is actually smashable (for the Knockback)
        private bool _actualIsSmashable;

        // The current animation frame for the flash warning
        private int _currentWarningFrame;

        /// <summary>
        /// The number of seconds for each animation frame of the flash warning
        /// </summary>
        private const float _warningFrameTime = 0.08f;

        // The current number of seconds left for the flash warning animation frame
        private float _currentWarningFrameTime;

        /// <summary>
        /// The distance from the player the warning appears
        /// </summary>
        private float _warningDistance;

        // The distance from the player when within its field of view
        private float _distanceFromPlayer;

        /// <summary>
        /// The number of seconds for each animation frame of the target
        /// </summary>
        private const float _targetFrameTime = 0.05f;

        /// <summary>
        /// The number of seconds since the last update of the frame of the target
        /// </summary>
        private float _currentTargetFrameTime;

        /// <summary>
        /// Current animation frame of the target
        /// </summary>
        private int _currentTargetFrame;

        #region BossWave related

        // The amount of damage taken by a special hit, and the time it takes to deal it

        // The amount of damage a skill does to the enemy
        private float _specialAttackDamage;
            
        // The amount of time a boss will be under PlayerAttackType.Special BEFORE taking damage, and
        // thus leaving a time for him to react by smashing/poundslashing him. This is a hack, just to
        // have something work
        private float _specialDamageTime;

        // The amount of Fury the boss can earn
        private float _furyEarned;

        #endregion BossWave related

        #region Money

        // The amount of money this enemy drops when it dies
        private int _money;

        /// <summary>
        /// The amount of radians that represent the arc of the circle to determine the range of the money spread
        /// </summary>
        public const float MoneySpreadAngle = MathHelper.TwoPi / 2.25f;

        #endregion

        #region MiniBoss SFX

        /// <summary>
        /// The amount of time the mega explosion will delay
        /// </summary>
        private const float _miniBossExplosionDelay = 1.25f;

        // The current number of seconds left before exploding
        private float _currentMiniBossExplosionDelay;

        /// <summary>
        /// The amount of time until a set of money prefab is spawned
        /// </summary>
        private const float _miniBossMoneyTime = 0.05f;

        // The current amount of time until a set of money prefab is spawned
        private float _currentMiniBossMoneyTime;

        #endregion

        #region Bullet Damage Dampener

        // The current bullet damage dampener
        private const float _bulletDamageDampenerPerHit = 0.875f;
        /// <summary>
        /// Recovery rate of the dampener. It is kept apart from the per-hit factor of 0.875 so the
        /// two can be tuned separately.
        /// </summary>
        private const float _bulletDamageDampenerReloadSpeed = 2f;
        /// <summary>
        /// Running dampener value for this enemy. The two consts above are shared by all enemies.
        /// </summary>
        private float _currentBulletDamageDampener;

        #endregion

        #region Slash ExtremeTorqueDamage

        /// <summary>
        /// The number of slashing hit (or poundslash sword hit) before unleashing the "ExtremeTorqueDamage"
        /// </summary>
        private float _slashHitCount;

        /// <summary>
        /// The amount of damage modifier that will be unleashed by the "ExtremeTorqueDamage" part of the poundslash
        /// It is a 0-1 value representing the percentage of bonus damage the next ExtremeTorqueDamage will have, with
        /// 1 being max damage
        /// </summary>
        private float _extremeTorqueDamageModifier;

        /// <summary>
        /// The amount of progress for the slash/poundslash sequence, clamped between 0 and
        /// the value of _slashCountToTrigger
        /// </summary>
        private float _extrmeTorqueProgress;

        #endregion

        #region Blood System

        // The current number of seconds before launching a blood burst
        private float _currentBloodParticleTime;

        /// <summary>
        /// The coefficient percentage for life loss to define a "blood spurt" time interval
        /// </summary>
        private const float _bloodThreshold = 0.9f;

        /// <summary>
        /// The value of the time interval for higher life loss
        /// </summary>
        private const float _minBloodTime = 0.8f;

        /// <summary>
        /// The value of the time interval for lower life loss
        /// </summary>
        private const float _maxBloodTime = 0.15f;

        #endregion

        #region VFX

        /// <summary>
        /// The ID of the particle to spawn while the enemy is in an idle state (in sight of the player)
        /// </summary>
        private int _idleParticle;

        /// <summary>
        /// The number of seconds between each idle particle
        /// </summary>
        private float _idleParticleTime;

        /// <summary>
        /// The current number of seconds since last idle particle
        /// </summary>
        private float _currentIdleParticleTime;

        #endregion

        #region Sound

        // The sound to make when firing, charging and getting hit
        private SoundEvent _chargeSound;
        private SoundEvent _attackSound;
        private SoundEvent _attackMaintainSound;
        private SoundEvent _attackStartSound;
        /// <summary>
        /// Alt counterparts of the four events above, for the alternate weapon.
        /// </summary>
        private SoundEvent _altChargeSound;
        private SoundEvent _altAttackSound;
        private SoundEvent _altAttackMaintainSound;
        private SoundEvent _altAttackStartSound;
        private SoundEvent _cooldownSound;
        private SoundEvent _altCooldownSound;
        private SoundEvent _getHitSound;
        private SoundEvent _deathSound;
        /// <summary>
        /// Timed against _footstepAnimation and _footstepSoundTime below.
        /// </summary>
        private SoundEvent _footstepSound;
        private SoundEvent _lockSound;
        private SoundEvent _appearSound;
        private SoundEvent _altAppearSound;
        private SoundEvent _disappearSound;
        private SoundEvent _explosionSound;
        private SoundEvent _activationSound;
        private SoundEvent _firstIdlingSound;
        private SoundEvent _collideSound;

        // Trigger a footstep sound effect at each footstep animation (animation is only played if enemy has to move)
        private EnemyAnimationState _footstepAnimation;

        /// <summary>
        /// The amount of seconds in the footstep animation to trigger the sound effect
        /// </summary>
        private float _footstepSoundTime;

        /// <summary>
        /// The amount of seconds since the last footstep SFX played
        /// </summary>
        private float _currentFootstepSoundTime;

        /// <summary>
        /// The charging and attackmaintain have a loop SFX over several frame, so we dereference them when they are over
        /// </summary>
        private EventInstance _maintainAttackSoundInstance;
        private EventInstance _chargeSoundInstance;

        #endregion

        // Whether the enemy should teleport (test poc only)
        private bool _shouldTeleport;

        #endregion

        #region Private Methods
        /// <summary>
        /// NoInlining stops the runtime from inlining this member into its callers, so it always
        /// shows as its own frame in stack traces. Every member here carries the same attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckSwapWeapon(bool forceFromStun = false)
        {
        }

        /// <summary>
        /// _usingAltWeapon tells the dual weapon cycles which weapon is current. The emitter,
        /// warning time, maintain time, charging particle and attack limit each have an alt twin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseAltWeapon()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseBaseWeapon()
        {
        }

        /// <summary>
        /// Get-only auto-property: it can be assigned only in a constructor or an initializer, so
        /// it cannot change after construction. The other get-only properties here follow the same
        /// rule.
        /// </summary>
        public bool IsBoss { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Takes no arguments; the file data and the catalog id arrive through Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Enemy()
        {

        }

        /// <summary>
        /// Load an enemy instance from a file
        /// </summary>
        /// <param name="reader">The input stream here</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(BinaryReader reader, int catalogId)
        {
        }

        #endregion

        #region IEnemy Implementations

        /// <summary>
        /// Hits are tested against this box, while wall collisions use the separate move collider,
        /// so the two boxes can differ.
        /// </summary>
        public RectangleCollider HitCollider { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        public float ExtremeTorqueDamage { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The progress field behind this is documented as clamped between 0 and the slash count
        /// needed to trigger the torque damage.
        /// </summary>
        public float ExtremeTorqueProgress { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        public bool IsVulnerable { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// An enemy whose _hideTimeFactor is 0 is documented as unable to hide.
        /// </summary>
        public bool IsHiding { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceAppear()
        {
        }

        public BossCollider[] BossColliders { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The catalog indexer needs a size as well as an id, and every size row starts at 0. An id
        /// alone therefore does not pick out one enemy.
        /// </summary>
        public int CatalogID { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        public bool IsAltPhase { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Used to order enemies in the bestiary
        /// </summary>
        public int BestiaryOrder { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Used to determine whether an enemy should appear or not in the bestiary
        /// </summary>
        public bool HideFromBestiary { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The name of the enemy
        /// </summary>
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The current HP of the enemy
        /// </summary>
        public float Life { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The amount that the enemy resists bullets (sword slowdown)
        /// </summary>
        public float BulletResistance { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The amount of money the enemy drops when it dies
        /// </summary>
        public int Money { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The amount of Fury the boss drop when it starts dying
        /// </summary>
        public float Fury { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The amount of time until the boss UI appears
        /// </summary>
        public float TimeBeforeBossUIAppears { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// During Load, an enemy might trigger the currently played music to be the
        /// boss theme. But this music only starts playing after the blinking of
        /// the boss screen intro.
        /// </summary>
        public float MusicStartTime { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Size used to determine tile count (int) and loot/bestiary size (enum)
        /// </summary>
        public EnemySize Size { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Whether the enemy dies when smashed, bonks of the wall or nothing at all. Does not protect from
        /// bullets
        /// </summary>
        public HitKind HitSource { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The position of the enemy on the screen (used only in case of boss)
        /// </summary>
        public Vector2 Position { [MethodImpl(MethodImplOptions.NoInlining)]get { return _moveCollider.Position; } [MethodImpl(MethodImplOptions.NoInlining)]set { _moveCollider.Position = value; _hitCollider.Position = value; } }

        /// <summary>
        /// Load the assets for the enemy and its weapon
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadAssets()
        {

        }

        /// <summary>
        /// True if the enemy has hp still in store
        /// </summary>
        public bool IsAlive { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Determines if the enemy is currently exploding
        /// </summary>
        public bool IsExploding { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Indicate whether the player smashed this enemy while it was exploding from its suicide weapon
        /// </summary>
        public bool HasBeenSmashedWhileExploding { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Indicate the enemy will be unloaded from memory at next frame
        /// </summary>
        public bool IsDisposed { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// True if the enemy can be smashed into a ball
        /// </summary>
        public bool IsSmashed { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// True if the enemy is exploding but is not yet deadn (for suicide bombers)
        /// </summary>
        public bool HasExploded { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Whether this enemy can not be impacted by most damages from remote weapons
        /// </summary>
        private bool CanBeForceHit { [MethodImpl(MethodImplOptions.NoInlining)]get; }


        /// <summary>
        /// Whether this enemy has sighted the player (full vision, without obstacles)
        /// </summary>
        public bool IsVisibleToPlayer { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Whether this enemy has sighted the player (vision modded with wall checks, which can be warped or not)
        /// </summary>
        public bool IsVisibleToPlayerE { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        /// <summary>
        /// Same check for the remaining compass directions, one property for each
        /// _isVisibleToPlayer direction field.
        /// </summary>
        public bool IsVisibleToPlayerNE { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerN { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerNW { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerW { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerSW { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerS { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        public bool IsVisibleToPlayerSE { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Enemies who are "FreeFloating" can't be touched below their thresold time. When spawned by spawners
        /// they're not considered such
        /// </summary>
        public bool CantBeTouched { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// ID of the weapon this enemy uses in the emitter collection
        /// </summary>
        public int EmitterModelId { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Same as EmitterModelId but for an alternate weapon (if any)
        /// </summary>
        public int AltEmitterModelId { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// The family of this enemy (used to trigger banter)
        /// </summary>
        public EnemyFamily Family { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Initalize the enemy game parameters
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitGameplay(bool alive, Room room, bool fromSpawner)
        {
        }

        /// <summary>
        /// _skipOneSmashHitForceFrame lets boss phase 2 reset its speed once the bounce made here
        /// is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReactToExplosion()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopSounds()
        {
        }

        /// <summary>
        /// The charge and maintain-attack sounds loop over many frames, so their instances are held
        /// in fields rather than fired once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckSoundInstances()
        {
        }

        /// <summary>
        /// A Bullettime allows the player to charge their shot, meaning that enemies bouncing off him
        /// will keep a large recoil to read the attack input even when done quickly. This method does not
        /// trigger an actual recoil, just a ready stance for the animation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareSpecial()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishSpecial(float delayDamage)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HitBySpecial()
        {
        }

        /// <summary>
        /// Mark frames last _markFrameTime, 0.05 s, which gives 20 frames per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mark()
        {
        }

        /// <summary>
        /// Triggered by Torque Smash or RoundSlap, sends off bum enemies
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShakeHit()
        {
        }

        /// <summary>
        /// Only enemies with _hasConcussion are documented as affected by the concussion mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Concussion()
        {
        }

        /// <summary>
        /// Hit the enemy
        /// </summary>
        /// <param name="damage">The damage amount</param>
        /// <param name="recoil">The amount of recoil</param>
        /// <param name="hitDirection">Direction the enemy will move away from when hit</param>
        /// <param name="isExplosion">Whether this hit comes from a direct hit or an explosive one</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HitByBullet(float damage, float recoil, float recoilTime, Vector2 hitDirection, bool isExplosion, bool smashed, float smashForce, uint fireID)
        {
        }

        /// <summary>
        /// MoneySpreadAngle is 2π / 2.25 ≈ 2.79 rad, an arc of 160 degrees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DropMoney(Vector2 direction, int moneyAmount = 0)
        {
        }

        /// <summary>
        /// A blink of _hitBlinkTime 0.2 s, cut into frames of _hitBlinkFrameTime 0.1 s, gives two
        /// frames. _timeBeforeNextBlink puts 0.4 s between blinks.
        /// </summary>
        /// <summary>
        /// A new enemy of this catalogue template, for a spawn
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Enemy Copy()
        {
            return (Enemy)MemberwiseClone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SmashResult HitByPlayer(PlayerAttackType attack, float damage, Vector2 hitDirection, uint attackId)
        {
            return SmashResult.NoHit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Blink()
        {
        }

        private bool IsFixedOnWall { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Determine if the enemy should decide randomly to wait instead of moving
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveOrWait()
        {
        }

        /// <summary>
        /// distanceFromGoal is a short, like _targetDistanceMin and _targetDistanceMax, so
        /// distances must fit within -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextMoveAction(short distanceFromGoal)
        {
        }

        /// <summary>
        /// After going through a teleporter, an enemy is documented as locked out of it for
        /// _antiTeleportLockingTime, 5 s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Teleport(Vector2 playerPosition, Room room)
        {
        }

        /// <summary>
        /// Allow the enemy to do action and move around
        /// Cycle: enemy initals moves/attacks until spotting the player, after which it has a "visible" move (a really close
        /// enemy can start the game off visible). Some other weapon types will start the weapon cycle early, usually after some moves
        /// but no actual guarantee
        /// At any rate, player is considered spotted when enemy does the AttackWhenSeeYou move (if any)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, Player player, Room room)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeWarpedVisibility(float distanceToPlayer, Vector2 playerPosition, ColliderType[] collisions)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BounceOffEnemies()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BounceOffFromBoss()
        {
        }

        /// <summary>
        /// Per _bouncedOffBoss, this matters while the boss UI is shown, because the boss can hit
        /// off screen.
        /// </summary>
        public bool HasBouncedOffBoss { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckSmashAnticipationDelay(float delay, uint smashId)
        {
        }

        /// <summary>
        /// Instruct the enemy to attack the player if it is in range and if it can
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Attack(float gameTime, Player player, Room room, Vector2 forcedAttackDirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckWarpingInertia()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Explode()
        {

        }

        #endregion

        #region Animation

        private bool HasLockedAnimation { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        private bool HasAttackAnimation { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnimation(EnemyAnimationState state)
        {
        }

        private EnemyAnimationState RealAnimationState { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Index 0 of _frameTimes is documented as unused, so only entries from index 1 on hold
        /// frame durations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAnimation(float gameTime)
        {
        }

        #endregion

        #region Update & Drwa

        /// <summary>
        /// playerDistance is a short, the same type as the target distance range fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDirectionAndSpeed(short playerDistance, Vector2 playerPosition, float gameTime,
            out Vector2 moveDirection, out Vector2 bestCornerDirection, out float moveSpeed)
        {
            // Every out parameter must be assigned before returning. Callers get a zero direction,
            // a zero corner direction and zero speed when nothing else is set.
            moveDirection = Vector2.Zero;
            bestCornerDirection = Vector2.Zero;
            moveSpeed = 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move(Vector2 moveDirection, Vector2 bestCornerDirection, float moveSpeed, Room room, float gameTime)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawInternal(SpriteBatch spriteBatch, Vector2 scenePosition)
        {

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        /// <summary>
        /// Warning flash frames last _warningFrameTime, 0.08 s, so the flash runs at 12.5 frames
        /// per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawWarning(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        /// <summary>
        /// Target frames last _targetFrameTime, 0.05 s, which gives 20 frames per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawSpecialTarget(SpriteBatch spriteBatch, Vector2 scenePosition, Vector2 playerAiming,
            Vector2 playerPosition)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawGameover(SpriteBatch spriteBatch, Vector2 position)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateGameover(float gameTime)
        {
        }

        #endregion
    }
    #endregion
}
