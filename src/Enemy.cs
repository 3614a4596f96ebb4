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

        // Whether a spawner brought the enemy in (rather than it floating free in the room)
        private bool _fromSpawner;

        // Whether the enemy is done with and can leave the room
        private bool _isDisposed;

        // Whether the enemy blew itself up
        private bool _hasExploded;

        // The direction of the current move action, of the attack, and of the pushes from hits
        private Vector2 _moveDirection;
        private Vector2 _aimDirection;
        private Vector2 _forcedHitDirection;

        // Where the attack is: None (moving, counting down to the next), Charging, ChargeBlinking or Firing
        private EnemyAnimationState _attackState;

        /// <summary>
        /// A random number between min and max
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float Rand(float min, float max)
        {
            return min + (max - min) * Randomizer.Instance.Main.NextFloat();
        }

        /// <summary>
        /// What the enemy hits the player as
        /// </summary>
        private HitSource Source { [MethodImpl(MethodImplOptions.NoInlining)]get { return new HitSource(HitSourceType.SmallEnemy + (int)Size, _catalogId, this); } }

        #endregion

        #region Private Methods
        /// <summary>
        /// NoInlining stops the runtime from inlining this member into its callers, so it always
        /// shows as its own frame in stack traces. Every member here carries the same attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckSwapWeapon(bool forceFromStun = false)
        {
            if (_dualWeaponBehavior == MiniBossBehavior.None || _altWeapon == null)
                return;
            if (!forceFromStun && (_usingAltWeapon ? _currentAltAttackCount < _altAttackLimit : _currentAttackCount < _attackLimit))
                return;
            _currentAttackCount = 0;
            _currentAltAttackCount = 0;
            if (_dualWeaponDefault == MiniBossWeapon.Random ? Rand(0, 1) < _chanceToUseAltWeapon : !_usingAltWeapon)
                UseAltWeapon();
            else
                UseBaseWeapon();
            // The cycles with a centre go there for the alt weapon
            _isGoingToCenter = _usingAltWeapon && _dualWeaponBehavior != MiniBossBehavior.FreeMoving;
        }

        /// <summary>
        /// _usingAltWeapon tells the dual weapon cycles which weapon is current. The emitter,
        /// warning time, maintain time, charging particle and attack limit each have an alt twin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseAltWeapon()
        {
            _usingAltWeapon = true;
            _actualFireWarningTime = _altFireWarningTime;
            _actualMaintainFireTime = _altMaintainFireTime;
            _actualFiringMoveFactor = _altFiringMoveFactor;
            _actualIsSmashable = _altIsSmashable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseBaseWeapon()
        {
            _usingAltWeapon = false;
            _actualFireWarningTime = _fireWarningTime;
            _actualMaintainFireTime = _maintainFireTime;
            _actualFiringMoveFactor = _firingMoveFactor;
            _actualIsSmashable = _isSmashable;
        }

        /// <summary>
        /// An enemy, mini-bosses included, is no boss (Boss returns true).
        /// </summary>
        public bool IsBoss { [MethodImpl(MethodImplOptions.NoInlining)]get { return false; } }
        #endregion

        #region Public Methods

        /// <summary>
        /// Takes no arguments; the file data and the catalog id arrive through Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Enemy()
        {
            // One frame time for each animation state, from index 1
            _frameTimes = new float[(int)EnemyAnimationState.Count + 1];
            // One for each weapon, base and alt
            _warningLaserLength = new float[2];
        }

        /// <summary>
        /// Load an enemy instance from a file
        /// </summary>
        /// <param name="reader">The input stream here</param>
        /// Layout, the configuration fields in declaration order, as ParticleModel.Load: bools as
        /// Boolean, ints and shorts as Single, enums as UInt32; each collider is its width and height,
        /// the frame times one Single per animation state (from index 1)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(BinaryReader reader, int catalogId)
        {
            _catalogId = catalogId;
            _hideFromBestiary = reader.ReadBoolean();
            _moveCollider = new RectangleCollider((int)reader.ReadSingle(), (int)reader.ReadSingle(), CollisionType.Enemy);
            _hitCollider = new RectangleCollider((int)reader.ReadSingle(), (int)reader.ReadSingle(), CollisionType.Enemy);
            _textureId = (int)reader.ReadSingle();
            _spriteSize = (int)reader.ReadSingle();
            _bestiaryOrder = (int)reader.ReadSingle();
            for (int i = 1; i < _frameTimes.Length; i++)
                _frameTimes[i] = reader.ReadSingle();
            _moveSpeed = reader.ReadSingle();
            _floattingSpeed = reader.ReadSingle();
            _initialHP = reader.ReadSingle();
            _stunDamageModifier = reader.ReadSingle();
            _aiMoveType = (AIMoveType)reader.ReadUInt32();
            _minTimeBeforeActiavation = reader.ReadSingle();
            _maxTimeBeforeActivation = reader.ReadSingle();
            _minMoveActionTime = reader.ReadSingle();
            _maxMoveActionTime = reader.ReadSingle();
            _chanceToWait = reader.ReadSingle();
            _firingMoveFactor = reader.ReadSingle();
            _altFiringMoveFactor = reader.ReadSingle();
            _hitOnFiring = reader.ReadBoolean();
            _hitOnAltFiring = reader.ReadBoolean();
            _family = (EnemyFamily)reader.ReadUInt32();
            _teleportMidLife = reader.ReadBoolean();
            _hideTimeFactor = reader.ReadSingle();
            _defaultAnimation = (EnemyAnimationState)reader.ReadUInt32();
            _activationAnimation = (EnemyAnimationState)reader.ReadUInt32();
            _gameoverAnimation = (EnemyAnimationState)reader.ReadUInt32();
            _targetDistanceMin = (short)reader.ReadSingle();
            _targetDistanceMax = (short)reader.ReadSingle();
            _chanceToIdleWhileFollowing = reader.ReadSingle();
            _fleeDistance = reader.ReadSingle();
            _steerDistance = reader.ReadSingle();
            _followedWall = (FollowedWall)reader.ReadUInt32();
            _followsPlayer = reader.ReadBoolean();
            _borderAvoid = (int)reader.ReadSingle();
            _warpBounce = reader.ReadBoolean();
            _borderFireAvoid = (int)reader.ReadSingle();
            _isFlippable = (FlippableType)reader.ReadUInt32();
            _aiAttackType = (AIAttackType)reader.ReadUInt32();
            _emitterModelId = (int)reader.ReadSingle();
            _altEmitterModelId = (int)reader.ReadSingle();
            _fireWarningTime = reader.ReadSingle();
            _altFireWarningTime = reader.ReadSingle();
            _maintainFireTime = reader.ReadSingle();
            _altMaintainFireTime = reader.ReadSingle();
            _dualWeaponBehavior = (MiniBossBehavior)reader.ReadUInt32();
            _dualWeaponDefault = (MiniBossWeapon)reader.ReadUInt32();
            _chanceToUseAltWeapon = reader.ReadSingle();
            _weaponExplosion = reader.ReadBoolean();
            _stopBeforeExplosionTime = reader.ReadSingle();
            _goingToCenterTotalTime = reader.ReadSingle();
            _chargingParticle = (int)reader.ReadSingle();
            _altChargingParticle = (int)reader.ReadSingle();
            _lockAimOnChargeTime = reader.ReadSingle();
            _lockAimWhileFiring = reader.ReadBoolean();
            _altAttackLimit = (int)reader.ReadSingle();
            _attackLimit = (int)reader.ReadSingle();
            _minReinforcementsTime = reader.ReadSingle();
            _maxReinforcementsTime = reader.ReadSingle();
            _minReinforcementsWave = (int)reader.ReadSingle();
            _maxReinforcementsWave = (int)reader.ReadSingle();
            _reinforcementsSpawnWhenAttacking = reader.ReadBoolean();
            _initialReinforcementsTime = reader.ReadSingle();
            _alertDamageThreshold = reader.ReadSingle();
            _minAlertWave = (int)reader.ReadSingle();
            _maxAlertWave = (int)reader.ReadSingle();
            _bestiaryOffsetX = (int)reader.ReadSingle();
            _bestiaryOffsetY = (int)reader.ReadSingle();
            _hasWarpVision = reader.ReadBoolean();
            _minAttackActionTime = reader.ReadSingle();
            _maxAttackActionTime = reader.ReadSingle();
            _mustSeePlayerToAttack = reader.ReadBoolean();
            _respondToAttack = (AttackResponseType)reader.ReadUInt32();
            _explosionParticle = (int)reader.ReadSingle();
            _contactExplosionParticle = (int)reader.ReadSingle();
            _contactRange = reader.ReadSingle();
            _explosionRange = reader.ReadSingle();
            _stunDelay = reader.ReadSingle();
            _bulletRecoilResistance = reader.ReadSingle();
            _smashResist = reader.ReadBoolean();
            _weaponRecoilTime = reader.ReadSingle();
            _weaponRecoilSpeedThreshold = reader.ReadSingle();
            _weaponRecoilTimeThreshold = reader.ReadSingle();
            _weaponRecoilReboundFactor = reader.ReadSingle();
            _bulletRecoilTime = reader.ReadSingle();
            _bulletRecoilSpeedThreshold = reader.ReadSingle();
            _bulletRecoilTimeThreshold = reader.ReadSingle();
            _bulletRecoilReboundFactor = reader.ReadSingle();
            _bulletResistance = reader.ReadSingle();
            _hasConcussion = reader.ReadBoolean();
            _hasRoundSlap = reader.ReadBoolean();
            _firingSmashResist = reader.ReadBoolean();
            _altFiringSmashResist = reader.ReadBoolean();
            _cantBeMoved = reader.ReadBoolean();
            _isSmashable = reader.ReadBoolean();
            _altIsSmashable = reader.ReadBoolean();
            _warningDistance = reader.ReadSingle();
            _furyEarned = reader.ReadSingle();
            _money = (int)reader.ReadSingle();
            _idleParticle = (int)reader.ReadSingle();
            _idleParticleTime = reader.ReadSingle();
            _chargeSound = (SoundEvent)reader.ReadUInt32();
            _attackSound = (SoundEvent)reader.ReadUInt32();
            _attackMaintainSound = (SoundEvent)reader.ReadUInt32();
            _attackStartSound = (SoundEvent)reader.ReadUInt32();
            _altChargeSound = (SoundEvent)reader.ReadUInt32();
            _altAttackSound = (SoundEvent)reader.ReadUInt32();
            _altAttackMaintainSound = (SoundEvent)reader.ReadUInt32();
            _altAttackStartSound = (SoundEvent)reader.ReadUInt32();
            _cooldownSound = (SoundEvent)reader.ReadUInt32();
            _altCooldownSound = (SoundEvent)reader.ReadUInt32();
            _getHitSound = (SoundEvent)reader.ReadUInt32();
            _deathSound = (SoundEvent)reader.ReadUInt32();
            _footstepSound = (SoundEvent)reader.ReadUInt32();
            _lockSound = (SoundEvent)reader.ReadUInt32();
            _appearSound = (SoundEvent)reader.ReadUInt32();
            _altAppearSound = (SoundEvent)reader.ReadUInt32();
            _disappearSound = (SoundEvent)reader.ReadUInt32();
            _explosionSound = (SoundEvent)reader.ReadUInt32();
            _activationSound = (SoundEvent)reader.ReadUInt32();
            _firstIdlingSound = (SoundEvent)reader.ReadUInt32();
            _collideSound = (SoundEvent)reader.ReadUInt32();
            _footstepAnimation = (EnemyAnimationState)reader.ReadUInt32();
            _footstepSoundTime = reader.ReadSingle();
        }

        #endregion

        #region IEnemy Implementations

        /// <summary>
        /// Hits are tested against this box, while wall collisions use the separate move collider,
        /// so the two boxes can differ.
        /// </summary>
        public RectangleCollider HitCollider { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hitCollider; } }

        public float ExtremeTorqueDamage { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hp; } }

        /// <summary>
        /// The progress field behind this is documented as clamped between 0 and the slash count
        /// needed to trigger the torque damage.
        /// </summary>
        public float ExtremeTorqueProgress { [MethodImpl(MethodImplOptions.NoInlining)]get { return _extrmeTorqueProgress; } }

        public bool IsVulnerable { [MethodImpl(MethodImplOptions.NoInlining)]get { return IsAlive && _aiMoveState != AIMoveState.Disappearing; } }

        /// <summary>
        /// An enemy whose _hideTimeFactor is 0 is documented as unable to hide.
        /// </summary>
        public bool IsHiding { [MethodImpl(MethodImplOptions.NoInlining)]get { return _aiMoveState == AIMoveState.Hiding; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceAppear()
        {
            _currentAIMoveActionTime = 0;
            if (_aiMoveState == AIMoveState.Disappearing || _aiMoveState == AIMoveState.Hiding)
                _aiMoveState = AIMoveState.Waiting;
        }

        public BossCollider[] BossColliders { [MethodImpl(MethodImplOptions.NoInlining)]get { return null; } }

        /// <summary>
        /// The catalog indexer needs a size as well as an id, and every size row starts at 0. An id
        /// alone therefore does not pick out one enemy.
        /// </summary>
        public int CatalogID { [MethodImpl(MethodImplOptions.NoInlining)]get { return _catalogId; } }

        public bool IsAltPhase { [MethodImpl(MethodImplOptions.NoInlining)]get { return _usingAltWeapon; } }

        /// <summary>
        /// Used to order enemies in the bestiary
        /// </summary>
        public int BestiaryOrder { [MethodImpl(MethodImplOptions.NoInlining)]get { return _bestiaryOrder; } }

        /// <summary>
        /// Used to determine whether an enemy should appear or not in the bestiary
        /// </summary>
        public bool HideFromBestiary { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hideFromBestiary; } }

        /// <summary>
        /// The name of the enemy
        /// </summary>
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)]get { return LanguageManager.Instance[StringType.GAMEPLAY, (int)(Size == EnemySize.Small ? GameplayString.SmallEnemy1_NAME : Size == EnemySize.Medium ? GameplayString.MediumEnemy1_NAME : GameplayString.LargeEnemy1_NAME) + 2 * _catalogId]; } }

        /// <summary>
        /// The current HP of the enemy
        /// </summary>
        public float Life { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hp; } }

        /// <summary>
        /// The amount that the enemy resists bullets (sword slowdown)
        /// </summary>
        public float BulletResistance { [MethodImpl(MethodImplOptions.NoInlining)]get { return _bulletResistance; } }

        /// <summary>
        /// The amount of money the enemy drops when it dies
        /// </summary>
        public int Money { [MethodImpl(MethodImplOptions.NoInlining)]get { return _money; } }

        /// <summary>
        /// The amount of Fury the boss drop when it starts dying
        /// </summary>
        public float Fury { [MethodImpl(MethodImplOptions.NoInlining)]get { return _furyEarned; } }

        /// <summary>
        /// The amount of time until the boss UI appears
        /// </summary>
        public float TimeBeforeBossUIAppears { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// During Load, an enemy might trigger the currently played music to be the
        /// boss theme. But this music only starts playing after the blinking of
        /// the boss screen intro.
        /// </summary>
        public float MusicStartTime { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// Size used to determine tile count (int) and loot/bestiary size (enum)
        /// </summary>
        public EnemySize Size { [MethodImpl(MethodImplOptions.NoInlining)]get { return _spriteSize == LargeSize ? EnemySize.Large : _spriteSize == MediumSize ? EnemySize.Medium : EnemySize.Small; } }

        /// <summary>
        /// Whether the enemy dies when smashed, bonks of the wall or nothing at all. Does not protect from
        /// bullets
        /// </summary>
        public HitKind HitSource { [MethodImpl(MethodImplOptions.NoInlining)]get { return _forceHitFromSmash ? HitKind.Player : HitKind.Normal; } }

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
            TextureManager.Instance.LoadTexture(_textureId, TextureType.Enemies);
            _weapon = BulletPatternsFactory.Instance.Create(_emitterModelId, Source);
            _altWeapon = BulletPatternsFactory.Instance.Create(_altEmitterModelId, Source);
            // The warning laser reaches as far as the weapon's bullets fly
            BulletEmitter[] weapons = { _weapon, _altWeapon };
            for (int i = 0; i < weapons.Length; i++)
                if (weapons[i] != null)
                    _warningLaserLength[i] = Math.Max(_warningLaserMinLength, weapons[i].Bullet.Speed * BulletPatternsFactory.Instance.Models[weapons[i].Bullet.ModelId].TTL);
        }

        /// <summary>
        /// True if the enemy has hp still in store
        /// </summary>
        public bool IsAlive { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hp > 0; } }

        /// <summary>
        /// Determines if the enemy is currently exploding
        /// </summary>
        public bool IsExploding { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isExplodingFromWeapon; } }

        /// <summary>
        /// Indicate whether the player smashed this enemy while it was exploding from its suicide weapon
        /// </summary>
        public bool HasBeenSmashedWhileExploding { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hasBeenSmashedWhileExploding; } }

        /// <summary>
        /// Indicate the enemy will be unloaded from memory at next frame
        /// </summary>
        public bool IsDisposed { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isDisposed; } }

        /// <summary>
        /// True if the enemy can be smashed into a ball
        /// </summary>
        public bool IsSmashed { [MethodImpl(MethodImplOptions.NoInlining)]get { return _actualIsSmashable; } }

        /// <summary>
        /// True if the enemy is exploding but is not yet deadn (for suicide bombers)
        /// </summary>
        public bool HasExploded { [MethodImpl(MethodImplOptions.NoInlining)]get { return _hasExploded; } }

        /// <summary>
        /// Whether this enemy can not be impacted by most damages from remote weapons
        /// </summary>
        private bool CanBeForceHit { [MethodImpl(MethodImplOptions.NoInlining)]get { return !_cantBeMoved && !(_attackState != EnemyAnimationState.None && (_usingAltWeapon ? _altFiringSmashResist : _firingSmashResist)); } }


        /// <summary>
        /// Whether this enemy has sighted the player (full vision, without obstacles)
        /// </summary>
        public bool IsVisibleToPlayer { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayer; } }

        /// <summary>
        /// Whether this enemy has sighted the player (vision modded with wall checks, which can be warped or not)
        /// </summary>
        public bool IsVisibleToPlayerE { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerE; } }
        /// <summary>
        /// Same check for the remaining compass directions, one property for each
        /// _isVisibleToPlayer direction field.
        /// </summary>
        public bool IsVisibleToPlayerNE { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerNE; } }
        public bool IsVisibleToPlayerN { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerN; } }
        public bool IsVisibleToPlayerNW { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerNW; } }
        public bool IsVisibleToPlayerW { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerW; } }
        public bool IsVisibleToPlayerSW { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerSW; } }
        public bool IsVisibleToPlayerS { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerS; } }
        public bool IsVisibleToPlayerSE { [MethodImpl(MethodImplOptions.NoInlining)]get { return _isVisibleToPlayerSE; } }

        /// <summary>
        /// Enemies who are "FreeFloating" can't be touched below their thresold time. When spawned by spawners
        /// they're not considered such
        /// </summary>
        public bool CantBeTouched { [MethodImpl(MethodImplOptions.NoInlining)]get { return !_fromSpawner && !_hasActivated; } }

        /// <summary>
        /// ID of the weapon this enemy uses in the emitter collection
        /// </summary>
        public int EmitterModelId { [MethodImpl(MethodImplOptions.NoInlining)]get { return _emitterModelId; } }

        /// <summary>
        /// Same as EmitterModelId but for an alternate weapon (if any)
        /// </summary>
        public int AltEmitterModelId { [MethodImpl(MethodImplOptions.NoInlining)]get { return _altEmitterModelId; } }

        /// <summary>
        /// The family of this enemy (used to trigger banter)
        /// </summary>
        public EnemyFamily Family { [MethodImpl(MethodImplOptions.NoInlining)]get { return _family; } }

        /// <summary>
        /// Initalize the enemy game parameters
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitGameplay(bool alive, Room room, bool fromSpawner)
        {
            _hp = alive ? _initialHP * GameSettings.Instance.HPModifier : 0;
            _isDisposed = !alive;
            _hasExploded = false;
            _fromSpawner = fromSpawner;
            _moveCollider.Collisions = room?.Collisions;
            _hasActivated = false;
            _currentAIMoveActionTime = Rand(_minTimeBeforeActiavation, _maxTimeBeforeActivation);
            _aiMoveState = AIMoveState.Waiting;
            _attackState = EnemyAnimationState.None;
            _animationState = EnemyAnimationState.None;
            SetAnimation(_activationAnimation);
            if (_dualWeaponDefault == MiniBossWeapon.Alt)
                UseAltWeapon();
            else
                UseBaseWeapon();
            _isGoingToCenter = false;
            _currentAttackCount = 0;
            _currentAltAttackCount = 0;
            _isExplodingFromWeapon = false;
            _hasBeenSmashedWhileExploding = false;
            _shouldTeleport = false;
            _isSeeingPlayer = false;
            _isVisibleToPlayer = false;
            _currentSeeingPlayerTime = 0;
            // uint.MaxValue is the no-hit-yet value for each last-hit id
            _lastSlashHitId = uint.MaxValue;
            _lastDashHitId = uint.MaxValue;
            _lastSmashHitId = uint.MaxValue;
            _lastSmashAnticipationId = uint.MaxValue;
            _lastPoundSlashHitId = uint.MaxValue;
            _lastExplosionId = uint.MaxValue;
            _currentStunDelay = 0;
            _currentMarkTime = 0;
            _currentShakeHitTime = 0;
            _currentHitBlinkTime = 0;
            _currentTimeBeforeNextBlink = 0;
            _currentLaserHitCooldown = 0;
            _currentMoveLockTime = 0;
            _currentIgnoreFlockingTime = 0;
            _currentAntiTeleportLockingTime = 0;
            _currentForcedHitPlayerTime = 0;
            _currentForcedHitWeaponTime = 0;
            _currentForcedHitBulletTime = 0;
            _remainingSmashTime = 0;
            _forceHitFromSmash = false;
            _skipOneSmashHitForceFrame = false;
            _bouncedOffBoss = false;
            _currentBulletDamageDampener = 0;
            _currentSwordDamageModTime = 0;
            _currentTranquilizingTime = 0;
            _specialAttackDamage = 0;
            _specialDamageTime = 0;
            _slashHitCount = 0;
            _extremeTorqueDamageModifier = 0;
            _extrmeTorqueProgress = 0;
            _damageTakenSinceLastAttack = 0;
            _currentReinforcementsTime = _initialReinforcementsTime;
            _currentMiniBossExplosionDelay = 0;
            _currentBloodParticleTime = 0;
            _currentIdleParticleTime = _idleParticleTime;
            _currentFootstepSoundTime = 0;
            _rotation = 0;
            _orientation = SpriteEffects.None;
        }

        /// <summary>
        /// _skipOneSmashHitForceFrame lets boss phase 2 reset its speed once the bounce made here
        /// is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReactToExplosion()
        {
            // A smashed enemy caught in an explosion bounces back, skipping one frame of its push
            if (_remainingSmashTime > 0)
            {
                _forcedHitDirection = -_forcedHitDirection;
                _skipOneSmashHitForceFrame = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopSounds()
        {
            _maintainAttackSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            _maintainAttackSoundInstance.release();
            _maintainAttackSoundInstance = default;
            _chargeSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            _chargeSoundInstance.release();
            _chargeSoundInstance = default;
        }

        /// <summary>
        /// The charge and maintain-attack sounds loop over many frames, so their instances are held
        /// in fields rather than fired once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckSoundInstances()
        {
            _maintainAttackSoundInstance.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE maintain);
            if (maintain == FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
                _maintainAttackSoundInstance.release();
                _maintainAttackSoundInstance = default;
            }
            _chargeSoundInstance.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE charge);
            if (charge == FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
                _chargeSoundInstance.release();
                _chargeSoundInstance = default;
            }
        }

        /// <summary>
        /// A Bullettime allows the player to charge their shot, meaning that enemies bouncing off him
        /// will keep a large recoil to read the attack input even when done quickly. This method does not
        /// trigger an actual recoil, just a ready stance for the animation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareSpecial()
        {
            StopAttack();
            _specialAttackDamage = 0;
            _specialDamageTime = 0;
        }

        /// <summary>
        /// The damage of the special's slashes comes all at once, delayDamage seconds later
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishSpecial(float delayDamage)
        {
            _specialDamageTime = Math.Max(delayDamage, float.Epsilon);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HitBySpecial()
        {
            _specialAttackDamage += Player.SpecialDamage;
            _currentForcedHitPlayerTime = _forcedHitTimeSlash;
            _forcedHitPlayerSpeed = _forcedHitSpeedSlash;
            Blink();
        }

        /// <summary>
        /// Mark frames last _markFrameTime, 0.05 s, which gives 20 frames per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mark()
        {
            _currentMarkTime = 1.0f;
            _currentMarkFrame = 0;
            _currentMarkFrameTime = 0;
        }

        /// <summary>
        /// Triggered by Torque Smash or RoundSlap, sends off bum enemies
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShakeHit()
        {
            _currentShakeHitTime = _shakeHitTime;
        }

        /// <summary>
        /// Only enemies with _hasConcussion are documented as affected by the concussion mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Concussion()
        {
            if (!_hasConcussion)
                return;
            StopAttack();
            _currentStunDelay = _stunDelay;
            CheckSwapWeapon(true);
            SoundManager.PlayLevelSound(SoundEvent.EnemyStun);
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
            if (!IsVulnerable || CantBeTouched)
                return;
            if (isExplosion)
            {
                if (_lastExplosionId == fireID)
                    return;
                _lastExplosionId = fireID;
            }
            else
            {
                // A laser or a bullet going through hits once every _laserHitCooldown
                if (_currentLaserHitCooldown > 0)
                    return;
                _currentLaserHitCooldown = _laserHitCooldown;
                if (!smashed)
                    damage = Bullet.HitWithMods(damage, _currentStunDelay > 0, _family, false, ref _currentSwordDamageModTime, ref _currentTranquilizingTime);
                // Each bullet hit deals 0.875 of the one before, recovering at _bulletDamageDampenerReloadSpeed a second
                damage *= (1 - _currentBulletDamageDampener) * (1 - _bulletResistance);
                _currentBulletDamageDampener = 1 - (1 - _currentBulletDamageDampener) * _bulletDamageDampenerPerHit;
            }
            if (smashed && _actualIsSmashable)
                KnockOut(hitDirection, smashForce);
            else if (CanBeForceHit)
            {
                _forcedHitDirection = hitDirection;
                _currentForcedHitBulletTime = Math.Min(_currentForcedHitBulletTime + (recoilTime > 0 ? recoilTime : _bulletRecoilTime), _bulletRecoilTimeThreshold);
                _forcedHitBulletSpeed = Math.Max(recoil, _bulletRecoilSpeedThreshold) * (1 - _bulletRecoilResistance);
            }
            TakeDamage(damage, hitDirection, PlayerAttackType.Blast);
        }

        /// <summary>
        /// A smash sends the enemy flying as a ball, stunned for its stun delay
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KnockOut(Vector2 direction, float speed)
        {
            StopAttack();
            if (_isExplodingFromWeapon)
            {
                _isExplodingFromWeapon = false;
                _hasBeenSmashedWhileExploding = true;
            }
            _forceHitFromSmash = true;
            _forcedHitDirection = direction;
            _forcedHitSpeedSmash = Math.Max(speed, GameSettings.ConcussionSpeedThreshold);
            _forcedHitTimeSmash = _remainingSmashTime = Math.Min(_stunDelay, _moveLockTime);
            _currentStunDelay = _stunDelay;
            // A stunned mini-boss comes back with its other weapon
            CheckSwapWeapon(true);
            SetAnimation(EnemyAnimationState.Smashed);
            SoundManager.PlayLevelSound(SoundEvent.EnemyStun);
        }

        /// <summary>
        /// Damage from any hit: a stunned enemy takes more; the stats count it; the enemy answers,
        /// hides, teleports or calls reinforcements as its data says, and dies at 0 HP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TakeDamage(float damage, Vector2 direction, PlayerAttackType attack)
        {
            if (_currentStunDelay > 0)
                damage *= 1 + _stunDamageModifier;
            float previousHP = _hp;
            _hp -= damage;
            GameStates.Instance.DealDamage(damage);
            if (_currentTimeBeforeNextBlink <= 0)
                Blink();
            SoundManager.PlayLevelSound(_getHitSound);
            // It answers an attack of its response type (or any, for All) by attacking at once
            if (attack < PlayerAttackType.BaseAttackCount && (_respondToAttack == AttackResponseType.All || (int)_respondToAttack == (int)attack))
                _currentTimeUntilFire = 0;
            if (_hideTimeFactor > 0)
            {
                _aiMoveState = AIMoveState.Hiding;
                _currentAIMoveActionTime = _hideTimeFactor * _maxMoveActionTime;
            }
            if (_teleportMidLife && previousHP > _initialHP / 2 && _hp <= _initialHP / 2)
                _shouldTeleport = true;
            _damageTakenSinceLastAttack += damage;
            Room room = Level.CurrentRoom;
            if (_maxAlertWave > 0 && _attackState == EnemyAnimationState.None && _damageTakenSinceLastAttack >= _alertDamageThreshold * _initialHP && room != null && Player.Instance != null)
            {
                _damageTakenSinceLastAttack = 0;
                room.InitReinforcementsWave((int)Rand(_minAlertWave, _maxAlertWave + 0.99f), Player.Instance.Position);
            }
            if (_hp > 0 || previousHP <= 0)
                return;
            StopAttack();
            SoundManager.PlayLevelSound(_deathSound);
            Level.SpawnParticle(_explosionParticle >= 0 ? _explosionParticle : (int)ParticleType.EnemyExplosion, Position);
            DropMoney(direction);
            GameStates.Instance.AddFury(_furyEarned);
            GameStates.Instance.BeatEnemy();
            GameStates.Instance.RegisterToBestiary(Size, _catalogId, BestiaryState.Full);
            // A mini-boss blows up for a while before it goes
            if (_dualWeaponBehavior != MiniBossBehavior.None)
                _currentMiniBossExplosionDelay = _miniBossExplosionDelay;
            else
                _isDisposed = true;
        }

        /// <summary>
        /// Ends the attack under way and waits for the next one
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopAttack()
        {
            if (_weapon != null)
                _weapon.IsEmitting = false;
            if (_altWeapon != null)
                _altWeapon.IsEmitting = false;
            _attackState = EnemyAnimationState.None;
            _currentTimeUntilFire = Rand(_minAttackActionTime, _maxAttackActionTime);
            StopSounds();
        }

        /// <summary>
        /// MoneySpreadAngle is 2π / 2.25 ≈ 2.79 rad, an arc of 160 degrees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DropMoney(Vector2 direction, int moneyAmount = 0)
        {
            int amount = moneyAmount > 0 ? moneyAmount : _money;
            float angle = direction == Vector2.Zero ? -MathHelper.PiOver2 : (float)Math.Atan2(direction.Y, direction.X);
            // The biggest coins first, each thrown within the spread around the direction
            MoneyManager.Instance.Pool.Add(amount, 0, Position, angle, MoneySpreadAngle);
        }

        /// <summary>
        /// A new enemy of this catalogue template, for a spawn
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Enemy Copy()
        {
            var enemy = (Enemy)MemberwiseClone();
            enemy._moveCollider = new RectangleCollider(_moveCollider.Width, _moveCollider.Height, CollisionType.Enemy);
            enemy._hitCollider = new RectangleCollider(_hitCollider.Width, _hitCollider.Height, CollisionType.Enemy);
            enemy._frameTimes = (float[])_frameTimes.Clone();
            enemy._warningLaserLength = (float[])_warningLaserLength.Clone();
            enemy._weapon = _weapon?.Copy(enemy.Source);
            enemy._altWeapon = _altWeapon?.Copy(enemy.Source);
            return enemy;
        }

        /// <summary>
        /// Each attack id hits once; a smash knocks a smashable enemy out (PerfectHit) unless it
        /// resists (ResistHit), other attacks push it back
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SmashResult HitByPlayer(PlayerAttackType attack, float damage, Vector2 hitDirection, uint attackId)
        {
            if (!IsVulnerable || CantBeTouched)
                return SmashResult.NoHit;
            switch (attack)
            {
                case PlayerAttackType.Dash:
                    if (_lastDashHitId == attackId)
                        return SmashResult.NoHit;
                    _lastDashHitId = attackId;
                    break;
                case PlayerAttackType.Smash:
                case PlayerAttackType.SmashDash:
                    if (_lastSmashHitId == attackId)
                        return SmashResult.NoHit;
                    _lastSmashHitId = attackId;
                    break;
                case PlayerAttackType.PoundSlash:
                    if (_lastPoundSlashHitId == attackId)
                        return SmashResult.NoHit;
                    _lastPoundSlashHitId = attackId;
                    break;
                default:
                    if (_lastSlashHitId == attackId)
                        return SmashResult.NoHit;
                    _lastSlashHitId = attackId;
                    break;
            }
            var result = SmashResult.NormalHit;
            if (attack == PlayerAttackType.Smash || attack == PlayerAttackType.SmashDash)
            {
                if (!_actualIsSmashable || _smashResist || !CanBeForceHit)
                {
                    ShakeHit();
                    result = SmashResult.ResistHit;
                }
                else
                {
                    KnockOut(hitDirection, 0);
                    result = SmashResult.PerfectHit;
                }
            }
            else if (CanBeForceHit)
            {
                _forcedHitDirection = hitDirection;
                _currentForcedHitWeaponTime = _weaponRecoilTime;
                _forcedHitWeaponSpeed = _weaponRecoilSpeedThreshold;
            }
            _currentIgnoreFlockingTime = _ignoreFlockingTime;
            _currentMoveLockTime = _moveLockTime;
            TakeDamage(attack == PlayerAttackType.ForceDestroy ? _hp : damage, hitDirection, attack);
            return result;
        }

        /// <summary>
        /// A blink of _hitBlinkTime 0.2 s, cut into frames of _hitBlinkFrameTime 0.1 s, gives two
        /// frames. _timeBeforeNextBlink puts 0.4 s between blinks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Blink()
        {
            _currentTimeBeforeNextBlink = _timeBeforeNextBlink - _hitBlinkFrameTime;
            _currentHitBlinkFrameTime = 0;
            _currentHitBlinkTime = _hitBlinkTime - _hitBlinkFrameTime;
            _currentHitBlinkFrame = 0;
        }

        private bool IsFixedOnWall { [MethodImpl(MethodImplOptions.NoInlining)]get { return _followedWall != FollowedWall.None; } }

        /// <summary>
        /// Determine if the enemy should decide randomly to wait instead of moving
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveOrWait()
        {
            _currentAIMoveActionTime = Rand(_minMoveActionTime, _maxMoveActionTime);
            // A disappeared enemy teleports (in Update) and appears
            if (_aiMoveState == AIMoveState.Disappearing)
                _shouldTeleport = true;
            else if (_isGoingToCenter)
            {
                _aiMoveState = AIMoveState.MovingToCenter;
                _currentAIMoveActionTime = _goingToCenterTotalTime;
            }
            else if (Rand(0, 1) < _chanceToWait)
                _aiMoveState = AIMoveState.Waiting;
            else
                NextMoveAction((short)_distanceFromPlayer);
        }

        /// <summary>
        /// distanceFromGoal is a short, like _targetDistanceMin and _targetDistanceMax, so
        /// distances must fit within -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextMoveAction(short distanceFromGoal)
        {
            float angle = Rand(0, MathHelper.TwoPi);
            switch (_aiMoveType)
            {
                case AIMoveType.NotMoving:
                    _aiMoveState = AIMoveState.Waiting;
                    break;
                case AIMoveType.Teleporting:
                    _aiMoveState = _currentAntiTeleportLockingTime > 0 ? AIMoveState.Waiting : AIMoveState.Disappearing;
                    if (_aiMoveState == AIMoveState.Disappearing)
                    {
                        SetAnimation(EnemyAnimationState.Disappearing);
                        SoundManager.PlayLevelSound(_disappearSound);
                    }
                    break;
                case AIMoveType.FollowingPlayer:
                case AIMoveType.FollowingEnemy:
                    // Closer to its goal than its range it backs away, further it follows, within it
                    // it idles or wanders
                    _aiMoveState = distanceFromGoal > _targetDistanceMax ? AIMoveState.Following
                        : distanceFromGoal < _targetDistanceMin ? AIMoveState.Avoiding
                        : Rand(0, 1) < _chanceToIdleWhileFollowing ? AIMoveState.Waiting : AIMoveState.Moving;
                    _moveDirection = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                    break;
                case AIMoveType.RandomlyMoving:
                    _aiMoveState = AIMoveState.Moving;
                    _moveDirection = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                    break;
                default:
                    // Bouncing, staying on a wall and following the walls keep their direction
                    _aiMoveState = AIMoveState.Moving;
                    break;
            }
        }

        /// <summary>
        /// After going through a teleporter, an enemy is documented as locked out of it for
        /// _antiTeleportLockingTime, 5 s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Teleport(Vector2 playerPosition, Room room)
        {
            // A free spot within the target distances of the player, if one of a few tries finds it
            for (int i = 0; i < 16; i++)
            {
                float angle = Rand(0, MathHelper.TwoPi);
                Vector2 spot = playerPosition + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * Rand(_targetDistanceMin, _targetDistanceMax);
                var bounds = new Rectangle((int)spot.X - _moveCollider.Width / 2, (int)spot.Y - _moveCollider.Height / 2, _moveCollider.Width, _moveCollider.Height);
                if (bounds.Left < 0 || bounds.Top < 0 || bounds.Right > Room.RoomTileWidth * Room.TileSize || bounds.Bottom > Room.RoomTileHeight * Room.TileSize
                    || IsWall(room.Collisions, bounds.Left, bounds.Top) || IsWall(room.Collisions, bounds.Right - 1, bounds.Top)
                    || IsWall(room.Collisions, bounds.Left, bounds.Bottom - 1) || IsWall(room.Collisions, bounds.Right - 1, bounds.Bottom - 1))
                    continue;
                Position = spot;
                break;
            }
            _currentAntiTeleportLockingTime = _antiTeleportLockingTime;
            _aiMoveState = AIMoveState.Appearing;
            SetAnimation(EnemyAnimationState.Appearing);
            SoundManager.PlayLevelSound(_usingAltWeapon ? _altAppearSound : _appearSound);
        }

        /// <summary>
        /// Whether the collision cell under a point stops the enemy
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsWall(ColliderType[] collisions, float x, float y)
        {
            ColliderType cell = RectangleCollider.Cell(collisions, (int)Math.Floor(x / Room.ColliderSize), (int)Math.Floor(y / Room.ColliderSize));
            return cell == ColliderType.Wall || cell == ColliderType.SoftWall;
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
            if (_isDisposed || Bullet.SkipsTranquilizedFrame(gameTime, ref _currentTranquilizingTime, ref _currentTranquilizedFrameTime))
                return;
            UpdateAnimation(gameTime);
            CheckSoundInstances();
            if (!IsAlive)
            {
                // A mini-boss blows up for a while before it goes
                _currentMiniBossExplosionDelay -= gameTime;
                _currentMiniBossMoneyTime -= gameTime;
                if (_currentMiniBossMoneyTime <= 0)
                {
                    _currentMiniBossMoneyTime = _miniBossMoneyTime;
                    Level.SpawnParticle((int)ParticleType.MiniBossExplosionSmall, Position + new Vector2(Rand(-1, 1), Rand(-1, 1)) * _spriteSize / 2);
                }
                _isDisposed = _currentMiniBossExplosionDelay <= 0;
                return;
            }
            // The tutorial's enemies wait for their lesson
            if (!TutorialManager.Instance.CanEnemiesMove)
                return;

            Vector2 toPlayer = player.Position - Position;
            _distanceFromPlayer = toPlayer.Length();
            _isSeeingPlayer = RectangleCollider.Raycast(room.Collisions, Position, toPlayer, _distanceFromPlayer).Distance >= _distanceFromPlayer;
            _currentSeeingPlayerTime = _isSeeingPlayer ? (_dualWeaponBehavior != MiniBossBehavior.None ? _seeingPlayerMiniBossTime : _seeingPlayerTime) : _currentSeeingPlayerTime - gameTime;
            ComputeWarpedVisibility(_distanceFromPlayer, player.Position, room.Collisions);
            _isVisibleToPlayer = _currentSeeingPlayerTime > 0 || _isVisibleToPlayerN || _isVisibleToPlayerNE || _isVisibleToPlayerE || _isVisibleToPlayerSE
                || _isVisibleToPlayerS || _isVisibleToPlayerSW || _isVisibleToPlayerW || _isVisibleToPlayerNW;
            if (toPlayer != Vector2.Zero)
                toPlayer.Normalize();
            // The drone's mod that hurts it over time, a bit at a time
            float modDamage = Bullet.DamageOverTimeTick(gameTime, _family, Position, _modParticleTime, ref _currentSwordDamageModTime, ref _currentModParticleTime);
            if (modDamage > 0)
                TakeDamage(modDamage, -toPlayer, PlayerAttackType.BlastDelay);

            // Activation: the enemy waits its time, then takes its wall if it has one
            if (!_hasActivated)
            {
                _currentAIMoveActionTime -= gameTime;
                if (_currentAIMoveActionTime > 0)
                    return;
                _hasActivated = true;
                SoundManager.PlayLevelSound(_activationSound);
                SetAnimation(_defaultAnimation);
                Vector2 wall = _followedWall == FollowedWall.North ? -Vector2.UnitY : _followedWall == FollowedWall.East ? Vector2.UnitX
                    : _followedWall == FollowedWall.South ? Vector2.UnitY : _followedWall == FollowedWall.West ? -Vector2.UnitX : Vector2.Zero;
                _moveCollider.MoveX(wall.X * Room.MaxRoomTraversalLength);
                _moveCollider.MoveY(wall.Y * Room.MaxRoomTraversalLength);
                _hitCollider.Position = _moveCollider.Position;
                // Along its wall, or diagonally for a bouncer
                _moveDirection = wall != Vector2.Zero ? new Vector2(-wall.Y, wall.X) : _aiMoveType == AIMoveType.Bouncing ? Vector2.Normalize(Vector2.One) : Vector2.UnitX;
                _currentTimeUntilFire = Rand(_minAttackActionTime, _maxAttackActionTime);
                MoveOrWait();
                return;
            }

            _currentIgnoreFlockingTime -= gameTime;
            _currentMoveLockTime -= gameTime;
            _currentAntiTeleportLockingTime -= gameTime;
            _currentLaserHitCooldown -= gameTime;
            _currentBulletDamageDampener = Math.Max(0, _currentBulletDamageDampener - _bulletDamageDampenerReloadSpeed * gameTime);
            if (_specialDamageTime > 0)
            {
                _specialDamageTime -= gameTime;
                if (_specialDamageTime <= 0)
                    TakeDamage(_specialAttackDamage, -toPlayer, PlayerAttackType.Special);
            }
            if (_shouldTeleport)
            {
                _shouldTeleport = false;
                Teleport(player.Position, room);
            }

            // Reinforcements come every while, while it attacks only if its data says so
            if (_maxReinforcementsWave > 0 && (_reinforcementsSpawnWhenAttacking || _attackState == EnemyAnimationState.None))
            {
                _currentReinforcementsTime -= gameTime;
                if (_currentReinforcementsTime <= 0)
                {
                    _currentReinforcementsTime = Rand(_minReinforcementsTime, _maxReinforcementsTime);
                    room.InitReinforcementsWave((int)Rand(_minReinforcementsWave, _maxReinforcementsWave + 0.99f), player.Position);
                }
            }

            // Stunned, it only flies from the smash
            if (_currentStunDelay > 0)
            {
                _currentStunDelay -= gameTime;
                Move(Vector2.Zero, Vector2.Zero, 0, room, gameTime);
                if (_currentStunDelay <= 0)
                {
                    _forceHitFromSmash = false;
                    SetAnimation(_defaultAnimation);
                    SoundManager.PlayLevelSound(SoundEvent.EnemyUnstun);
                }
                return;
            }

            // A suicide bomber stops a moment, then blows up
            if (_isExplodingFromWeapon)
            {
                _currentMaintainFireTime -= gameTime;
                Move(Vector2.Zero, Vector2.Zero, 0, room, gameTime);
                if (_currentMaintainFireTime <= 0)
                    Explode();
                return;
            }
            if (_aiAttackType == AIAttackType.ExplodingOnContact && _distanceFromPlayer < _contactRange)
            {
                _isExplodingFromWeapon = true;
                _currentMaintainFireTime = _stopBeforeExplosionTime;
                SetAnimation(EnemyAnimationState.Charging);
                SoundManager.PlayLevelSound(_chargeSound);
                return;
            }

            // Touching the player hurts it, while firing only if its data says so
            if (_hitCollider.Intersects(player.Collider) && !HasLockedAnimation && (_attackState == EnemyAnimationState.None || (_usingAltWeapon ? _hitOnAltFiring : _hitOnFiring)))
                player.Hit(Source, toPlayer);

            _currentAIMoveActionTime -= gameTime;
            if (_currentAIMoveActionTime <= 0)
                MoveOrWait();
            GetDirectionAndSpeed((short)Math.Min(_distanceFromPlayer, short.MaxValue), player.Position, gameTime, out Vector2 moveDirection, out Vector2 bestCornerDirection, out float moveSpeed);
            Move(moveDirection, bestCornerDirection, moveSpeed, room, gameTime);
            BounceOffEnemies();
            CheckWarpingInertia();
            Attack(gameTime, player, room, Vector2.Zero);

            if (_idleParticle >= 0 && _isVisibleToPlayer)
            {
                _currentIdleParticleTime -= gameTime;
                if (_currentIdleParticleTime <= 0)
                {
                    _currentIdleParticleTime = _idleParticleTime;
                    Level.SpawnParticle(_idleParticle, Position);
                }
            }
            // Blood spurts come faster the more life it lost
            if (_hp < _initialHP * _bloodThreshold)
            {
                _currentBloodParticleTime -= gameTime;
                if (_currentBloodParticleTime <= 0)
                {
                    _currentBloodParticleTime = MathHelper.Lerp(_maxBloodTime, _minBloodTime, _hp / _initialHP);
                    Level.SpawnParticle((int)ParticleType.SlashThroughBlood, Position);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeWarpedVisibility(float distanceToPlayer, Vector2 playerPosition, ColliderType[] collisions)
        {
            // The player as seen through each side of the room, warped a room away that way
            var room = new Vector2(Room.RoomTileWidth * Room.TileSize, Room.RoomTileHeight * Room.TileSize);
            bool Sees(int x, int y)
            {
                Vector2 toPlayer = playerPosition + new Vector2(x, y) * room - Position;
                float distance = toPlayer.Length();
                return _hasWarpVision && RectangleCollider.Raycast(collisions, Position, toPlayer, distance).Distance >= distance;
            }
            _isVisibleToPlayerN = Sees(0, -1);
            _isVisibleToPlayerNE = Sees(1, -1);
            _isVisibleToPlayerE = Sees(1, 0);
            _isVisibleToPlayerSE = Sees(1, 1);
            _isVisibleToPlayerS = Sees(0, 1);
            _isVisibleToPlayerSW = Sees(-1, 1);
            _isVisibleToPlayerW = Sees(-1, 0);
            _isVisibleToPlayerNW = Sees(-1, -1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BounceOffEnemies()
        {
            // The enemies of its family closer than its flee distance push it away
            if (_currentIgnoreFlockingTime > 0 || _fleeDistance <= 0 || Level.CurrentRoom == null)
                return;
            foreach (IEnemy other in Level.CurrentRoom.Enemies)
            {
                Vector2 away = Position - other.Position;
                float distance = away.Length();
                if (other == this || !other.IsAlive || other.Family != _family || distance <= 0 || distance >= _fleeDistance)
                    continue;
                away *= (_fleeDistance - distance) / distance / 2;
                _moveCollider.MoveX(away.X);
                _moveCollider.MoveY(away.Y);
            }
            _hitCollider.Position = _moveCollider.Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BounceOffFromBoss()
        {
            _bouncedOffBoss = true;
            _forcedHitDirection = -_forcedHitDirection;
        }

        /// <summary>
        /// Per _bouncedOffBoss, this matters while the boss UI is shown, because the boss can hit
        /// off screen.
        /// </summary>
        public bool HasBouncedOffBoss { [MethodImpl(MethodImplOptions.NoInlining)]get { return _bouncedOffBoss; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckSmashAnticipationDelay(float delay, uint smashId)
        {
            if (_lastSmashHitId == smashId)
            {
                _lastSmashAnticipationId = smashId;
                _forcedHitTimeSmash += delay;
                _remainingSmashTime += delay;
                _skipOneSmashHitForceFrame = true;
            }
        }

        /// <summary>
        /// Instruct the enemy to attack the player if it is in range and if it can
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Attack(float gameTime, Player player, Room room, Vector2 forcedAttackDirection)
        {
            if (_aiAttackType != AIAttackType.FiringRandomly && _aiAttackType != AIAttackType.FiringOnSight && _aiAttackType != AIAttackType.ExplodingOnSight)
                return;
            BulletEmitter weapon = _usingAltWeapon ? _altWeapon : _weapon;
            Vector2 aim = forcedAttackDirection != Vector2.Zero ? forcedAttackDirection : player.Position - Position;
            if (aim != Vector2.Zero)
                aim.Normalize();
            _currentTimeUntilFire -= gameTime;
            switch (_attackState)
            {
                case EnemyAnimationState.None:
                    // Warning: the enemy charges for its warning time
                    if (_currentTimeUntilFire > 0 || (_aiAttackType != AIAttackType.FiringRandomly || _mustSeePlayerToAttack) && !_isSeeingPlayer)
                        return;
                    _attackState = EnemyAnimationState.Charging;
                    SetAnimation(EnemyAnimationState.Charging);
                    _currentTimeUntilFire = _actualFireWarningTime;
                    _currentWarningLaserTime = 0;
                    _aimDirection = aim;
                    _damageTakenSinceLastAttack = 0;
                    int particle = _usingAltWeapon ? _altChargingParticle : _chargingParticle;
                    if (particle >= 0)
                        Level.SpawnParticle(particle, Position);
                    _chargeSoundInstance = SoundManager.PlayLevelSoundInstance(_usingAltWeapon ? _altChargeSound : _chargeSound);
                    break;
                case EnemyAnimationState.Charging:
                case EnemyAnimationState.ChargeBlinking:
                    // The aim locks for the last moments, the warning laser blinks at the end
                    if (_currentTimeUntilFire > _lockAimOnChargeTime)
                        _aimDirection = aim;
                    _currentWarningLaserTime += gameTime;
                    _currentWarningLaserBlinkingTime += gameTime;
                    if (_currentWarningLaserBlinkingTime >= _warningLaserBlinkingTime)
                    {
                        _currentWarningLaserBlinkingTime = 0;
                        _currentWarningLaserBlinking = !_currentWarningLaserBlinking;
                    }
                    if (_attackState == EnemyAnimationState.Charging && _currentTimeUntilFire <= _warningLaserTotalBlinkingTime)
                    {
                        _attackState = EnemyAnimationState.ChargeBlinking;
                        SetAnimation(EnemyAnimationState.ChargeBlinking);
                    }
                    if (_currentTimeUntilFire > 0)
                        return;
                    StopSounds();
                    if (_aiAttackType == AIAttackType.ExplodingOnSight || weapon == null && _weaponExplosion)
                    {
                        Explode();
                        return;
                    }
                    // Fire: the weapon emits for the maintain time
                    _attackState = EnemyAnimationState.Firing;
                    SetAnimation(EnemyAnimationState.Firing);
                    _currentMaintainFireTime = _actualMaintainFireTime;
                    if (weapon != null)
                        weapon.IsEmitting = true;
                    SoundManager.PlayLevelSound(_usingAltWeapon ? _altAttackStartSound : _attackStartSound);
                    _maintainAttackSoundInstance = SoundManager.PlayLevelSoundInstance(_usingAltWeapon ? _altAttackMaintainSound : _attackMaintainSound);
                    if (_usingAltWeapon)
                        _currentAltAttackCount++;
                    else
                        _currentAttackCount++;
                    goto case EnemyAnimationState.Firing;
                case EnemyAnimationState.Firing:
                    if (!_lockAimWhileFiring)
                        _aimDirection = aim;
                    if (weapon != null && weapon.Update(gameTime, Position, _aimDirection).Type != EmitterResultType.NoEvent)
                        SoundManager.PlayLevelSound(_usingAltWeapon ? _altAttackSound : _attackSound);
                    _currentMaintainFireTime -= gameTime;
                    if (_currentMaintainFireTime > 0)
                        return;
                    // Cooldown: free to move until the next attack time
                    StopAttack();
                    SetAnimation(EnemyAnimationState.StoppingFire);
                    SoundManager.PlayLevelSound(_usingAltWeapon ? _altCooldownSound : _cooldownSound);
                    CheckSwapWeapon();
                    break;
            }
        }

        /// <summary>
        /// An enemy pushed out through a side of the room comes in through the other side, still
        /// pushed when it went fast; a slow one bounces back in
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckWarpingInertia()
        {
            var room = new Vector2(Room.RoomTileWidth * Room.TileSize, Room.RoomTileHeight * Room.TileSize);
            Vector2 position = Position;
            if (position.X >= 0 && position.Y >= 0 && position.X < room.X && position.Y < room.Y)
                return;
            float speed = Math.Max(Math.Max(_forcedHitPlayerSpeed * Math.Sign(_currentForcedHitPlayerTime), _forcedHitWeaponSpeed * Math.Sign(_currentForcedHitWeaponTime)),
                Math.Max(_forcedHitBulletSpeed * Math.Sign(_currentForcedHitBulletTime), _forcedHitSpeedSmash * Math.Sign(_remainingSmashTime)));
            if (speed > _warpInertiaTrigger)
            {
                Position = new Vector2((position.X + room.X) % room.X, (position.Y + room.Y) % room.Y);
                _currentForcedHitWeaponTime = _warpInertiaDuration;
                _forcedHitWeaponSpeed = _warpInertiaForce;
            }
            else
            {
                Position = Vector2.Clamp(position, Vector2.Zero, room - Vector2.One);
                _forcedHitDirection *= -_warpInertiaRebound;
            }
        }

        /// <summary>
        /// Blows up, hurting the player within its explosion range; the enemy is gone
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Explode()
        {
            StopAttack();
            _isExplodingFromWeapon = false;
            _hasExploded = true;
            int particle = _aiAttackType == AIAttackType.ExplodingOnContact ? _contactExplosionParticle : _explosionParticle;
            if (particle >= 0)
                Level.SpawnParticle(particle, Position);
            SoundManager.PlayLevelSound(_explosionSound);
            ScreenShaker.Instance.ShakeScreen(ScreenShakeForce.SmallForce, ScreenShakeDuration.ShortDuration, ScreenShakeType.GameplayScene, Vector2.Zero);
            Player player = Player.Instance;
            Vector2 toPlayer = player != null ? player.Position - Position : Vector2.Zero;
            if (player != null && toPlayer.Length() < _explosionRange)
                player.Hit(Source, toPlayer == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(toPlayer));
            _hp = 0;
            _isDisposed = true;
        }

        #endregion

        #region Animation

        private bool HasLockedAnimation { [MethodImpl(MethodImplOptions.NoInlining)]get { return _animationState == EnemyAnimationState.LockedAnimation || _animationState == EnemyAnimationState.Appearing || _animationState == EnemyAnimationState.Disappearing; } }

        private bool HasAttackAnimation { [MethodImpl(MethodImplOptions.NoInlining)]get { return _animationState >= EnemyAnimationState.Charging && _animationState <= EnemyAnimationState.AltWallStoppingFire; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnimation(EnemyAnimationState state)
        {
            if (_animationState == state)
                return;
            _animationState = state;
            _currentFrame = 0;
            _currentFrameTime = 0;
        }

        private EnemyAnimationState RealAnimationState { [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                // Attack states come in blocks of base, Alt, Wall, AltWall; the others that have a
                // wall twin come in pairs
                if (HasAttackAnimation)
                    return _animationState + (_usingAltWeapon ? 1 : 0) + (IsFixedOnWall ? 2 : 0);
                bool paired = _animationState <= EnemyAnimationState.WallTurning || _animationState == EnemyAnimationState.Smashed;
                return _animationState + (paired && IsFixedOnWall && (int)_animationState % 2 == 0 ? 1 : 0);
            }
        }

        /// <summary>
        /// Index 0 of _frameTimes is documented as unused, so only entries from index 1 on hold
        /// frame durations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAnimation(float gameTime)
        {
            // The sheet has as many frames a row as its width holds; locked animations stay on their
            // last, the end of firing goes back to the default one
            Texture2D texture = TextureManager.Instance[_textureId, TextureType.Enemies];
            int frames = Math.Max(1, texture.Width / _spriteSize);
            float frameTime = _frameTimes[(int)RealAnimationState + 1];
            _currentFrameTime += gameTime;
            if (frameTime > 0 && _currentFrameTime >= frameTime)
            {
                _currentFrameTime -= frameTime;
                if (_currentFrame + 1 < frames)
                    _currentFrame++;
                else if (_animationState == EnemyAnimationState.StoppingFire)
                    SetAnimation(_defaultAnimation);
                else if (!HasLockedAnimation)
                    _currentFrame = 0;
            }
            _currentTimeBeforeNextBlink -= gameTime;
            if (_currentHitBlinkTime > 0)
            {
                _currentHitBlinkTime -= gameTime;
                _currentHitBlinkFrameTime += gameTime;
                if (_currentHitBlinkFrameTime >= _hitBlinkFrameTime)
                {
                    _currentHitBlinkFrameTime = 0;
                    _currentHitBlinkFrame = 1 - _currentHitBlinkFrame;
                }
            }
            _currentShakeHitTime -= gameTime;
            _currentMarkTime -= gameTime;
            _currentMarkFrameTime += gameTime;
            if (_currentMarkFrameTime >= _markFrameTime)
            {
                _currentMarkFrameTime = 0;
                _currentMarkFrame = (_currentMarkFrame + 1) % TextureManager.MarkFrameCount;
            }
            _currentStunFrameTime += gameTime;
            if (_currentStunFrameTime >= _stunFrameTime)
            {
                _currentStunFrameTime = 0;
                _currentStunFrame = (_currentStunFrame + 1) % TextureManager.StunEffectFrameCount;
            }
            _currentWarningFrameTime += gameTime;
            if (_currentWarningFrameTime >= _warningFrameTime)
            {
                _currentWarningFrameTime = 0;
                _currentWarningFrame = (_currentWarningFrame + 1) % TextureManager.WarningFrameCount;
            }
            _currentTargetFrameTime += gameTime;
            if (_currentTargetFrameTime >= _targetFrameTime)
            {
                _currentTargetFrameTime = 0;
                _currentTargetFrame = (_currentTargetFrame + 1) % TextureManager.TargetFrameCount;
            }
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
            moveSpeed = _moveSpeed * (_attackState != EnemyAnimationState.None ? _actualFiringMoveFactor : 1);
            ColliderType[] collisions = _moveCollider.Collisions;
            switch (_aiMoveState)
            {
                case AIMoveState.Following:
                    // Over the flow field to the player, or to the nearest other enemy for a follower of enemies
                    IEnemy leader = null;
                    if (_aiMoveType == AIMoveType.FollowingEnemy && Level.CurrentRoom != null)
                        foreach (IEnemy other in Level.CurrentRoom.Enemies)
                            if (other != this && other.IsAlive && Vector2.Distance(other.Position, Position) > _steerDistance
                                && (leader == null || Vector2.Distance(other.Position, Position) < Vector2.Distance(leader.Position, Position)))
                                leader = other;
                    if (leader != null)
                        moveDirection = Vector2.Normalize(leader.Position - Position);
                    else if (playerDistance > _targetDistanceMin)
                        PlayerDistanceManager.Instance.GetDirection(Position, _moveCollider, out moveDirection, out bestCornerDirection);
                    break;
                case AIMoveState.Avoiding:
                case AIMoveState.Hiding:
                    PlayerDistanceManager.Instance.GetAntiDirection(Position, _moveCollider, out moveDirection, out bestCornerDirection);
                    break;
                case AIMoveState.MovingToCenter:
                    Vector2 toCenter = new Vector2(Room.RoomTileWidth * Room.TileSize, Room.RoomTileHeight * Room.TileSize) / 2 - Position;
                    if (toCenter.Length() > moveSpeed * gameTime)
                        moveDirection = Vector2.Normalize(toCenter);
                    else
                        _isGoingToCenter = false;
                    break;
                case AIMoveState.Moving:
                    float reach = Math.Max(_moveCollider.Width, _moveCollider.Height) / 2f + 1;
                    Vector2 side = new Vector2(-_moveDirection.Y, _moveDirection.X);
                    if (_aiMoveType == AIMoveType.StayingOnWall && _followsPlayer)
                        _moveDirection *= Math.Sign(Vector2.Dot(playerPosition - Position, _moveDirection)) == -1 ? -1 : 1;
                    else if (_aiMoveType == AIMoveType.FollowingAllWalls)
                    {
                        // A wall ahead turns it away from its side; past an outer corner it turns round it
                        if (IsWall(collisions, Position.X + _moveDirection.X * reach, Position.Y + _moveDirection.Y * reach))
                            _moveDirection = -side;
                        else if (!IsWall(collisions, Position.X + side.X * reach, Position.Y + side.Y * reach)
                            && IsWall(collisions, Position.X + (side.X - _moveDirection.X) * reach, Position.Y + (side.Y - _moveDirection.Y) * reach))
                            _moveDirection = side;
                    }
                    moveDirection = _moveDirection;
                    break;
            }
            if (moveDirection == Vector2.Zero || _currentMoveLockTime > 0 && _aiMoveState != AIMoveState.Hiding)
                moveSpeed = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move(Vector2 moveDirection, Vector2 bestCornerDirection, float moveSpeed, Room room, float gameTime)
        {
            // Its own move, plus the pushes of the hits it took
            Vector2 velocity = moveDirection * moveSpeed;
            Vector2 push = Vector2.Zero;
            if (_currentForcedHitPlayerTime > 0)
                push += _forcedHitDirection * _forcedHitPlayerSpeed;
            if (_currentForcedHitWeaponTime > 0)
                push += _forcedHitDirection * _forcedHitWeaponSpeed;
            if (_currentForcedHitBulletTime > 0)
                push += _forcedHitDirection * _forcedHitBulletSpeed;
            if (_remainingSmashTime > 0 && !_skipOneSmashHitForceFrame)
                push += _forcedHitDirection * _forcedHitSpeedSmash * _remainingSmashTime / _forcedHitTimeSmash;
            _skipOneSmashHitForceFrame = false;
            _currentForcedHitPlayerTime -= gameTime;
            _currentForcedHitWeaponTime -= gameTime;
            _currentForcedHitBulletTime -= gameTime;
            _remainingSmashTime -= gameTime;
            // Near a border, slashes push it half as far, so it is no easy target there
            var size = new Vector2(Room.RoomTileWidth * Room.TileSize, Room.RoomTileHeight * Room.TileSize);
            if (Position.X < _antiSlashBorderDistance || Position.Y < _antiSlashBorderDistance || Position.X > size.X - _antiSlashBorderDistance || Position.Y > size.Y - _antiSlashBorderDistance)
                push *= _antiSlashBorderRatio;
            if (!_cantBeMoved)
                velocity += push;
            // It keeps its border distance, a firing one its firing border distance
            int avoid = _attackState != EnemyAnimationState.None ? _borderFireAvoid : _borderAvoid;
            if (Position.X < avoid && velocity.X < 0 || Position.X > size.X - avoid && velocity.X > 0)
                velocity.X = 0;
            if (Position.Y < avoid && velocity.Y < 0 || Position.Y > size.Y - avoid && velocity.Y > 0)
                velocity.Y = 0;
            bool blockedX = _moveCollider.MoveX(velocity.X * gameTime);
            bool blockedY = _moveCollider.MoveY(velocity.Y * gameTime);
            // Stopped by a wall's end, it slides past it; by a flat wall, it goes round the corner the flow field gives
            Rectangle bounds = _moveCollider.Bounds;
            float aheadX = velocity.X > 0 ? bounds.Right : bounds.Left - 1, aheadY = velocity.Y > 0 ? bounds.Bottom : bounds.Top - 1;
            bool wallTop = IsWall(room.Collisions, aheadX, bounds.Top), wallBottom = IsWall(room.Collisions, aheadX, bounds.Bottom - 1);
            bool wallLeft = IsWall(room.Collisions, bounds.Left, aheadY), wallRight = IsWall(room.Collisions, bounds.Right - 1, aheadY);
            if (blockedX && moveSpeed > 0 && wallTop != wallBottom)
                _moveCollider.MoveY((wallTop ? 1 : -1) * moveSpeed * gameTime);
            else if (blockedY && moveSpeed > 0 && wallLeft != wallRight)
                _moveCollider.MoveX((wallLeft ? 1 : -1) * moveSpeed * gameTime);
            else if ((blockedX || blockedY) && bestCornerDirection != Vector2.Zero)
            {
                _moveCollider.MoveX(bestCornerDirection.X * moveSpeed * gameTime);
                _moveCollider.MoveY(bestCornerDirection.Y * moveSpeed * gameTime);
            }
            _hitCollider.Position = _moveCollider.Position;
            if (blockedX || blockedY)
            {
                // Bouncers and the pushed bounce off walls; a smashed one bonks
                if (_aiMoveType == AIMoveType.Bouncing)
                {
                    _moveDirection = new Vector2(blockedX ? -_moveDirection.X : _moveDirection.X, blockedY ? -_moveDirection.Y : _moveDirection.Y);
                    SoundManager.PlayLevelSound(_collideSound);
                }
                if (push != Vector2.Zero)
                {
                    _forcedHitDirection = new Vector2(blockedX ? -_forcedHitDirection.X : _forcedHitDirection.X, blockedY ? -_forcedHitDirection.Y : _forcedHitDirection.Y);
                    _forcedHitBulletSpeed *= _bulletRecoilReboundFactor;
                    _forcedHitWeaponSpeed *= _weaponRecoilReboundFactor;
                }
                if (_remainingSmashTime > 0 && _forcedHitSpeedSmash > _smashSpeedThreshold)
                {
                    _forcedHitSpeedSmash *= _forceHitReboundFactorSmash;
                    SoundManager.PlayLevelSound(SoundEvent.EnemyWallBounce);
                }
            }
            if (_isFlippable == FlippableType.MoveDirection && velocity.X != 0 || _isFlippable == FlippableType.AttackDirection && HasAttackAnimation && _aimDirection.X != 0)
                _orientation = (_isFlippable == FlippableType.MoveDirection ? velocity.X : _aimDirection.X) < 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            // The sprite leans with its speed
            _rotation = _moveSpeed > 0 ? Math.Clamp(velocity.X / _moveSpeed, -1, 1) * 0.1f : 0;
            if (HasLockedAnimation && _aiMoveState != AIMoveState.Disappearing && _aiMoveState != AIMoveState.Appearing)
                SetAnimation(_defaultAnimation);
            if (!HasAttackAnimation && !HasLockedAnimation && _currentStunDelay <= 0)
                SetAnimation(moveSpeed > 0 ? EnemyAnimationState.Walking : _defaultAnimation);
            if (_animationState == _footstepAnimation)
            {
                _currentFootstepSoundTime += gameTime;
                if (_currentFootstepSoundTime >= _footstepSoundTime)
                {
                    _currentFootstepSoundTime = 0;
                    SoundManager.PlayLevelSound(_footstepSound);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawInternal(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // One row per animation state, shaken when hit, red on blink frames
            Vector2 shake = _currentShakeHitTime > 0 ? new Vector2((float)Math.Sin(_currentShakeHitTime * 60) * _shakeHitForce * _currentShakeHitTime / _shakeHitTime, 0) : Vector2.Zero;
            Color color = _currentHitBlinkTime > 0 && _currentHitBlinkFrame == 0 ? Color.Red : Color.White;
            spriteBatch.Draw(TextureManager.Instance[_textureId, TextureType.Enemies], Position - scenePosition + shake,
                new Rectangle(_currentFrame * _spriteSize, (int)RealAnimationState * _spriteSize, _spriteSize, _spriteSize), color, _rotation,
                new Vector2(_spriteSize / 2f), 1, _orientation, 0);
        }

        /// <summary>
        /// The enemy, its warning laser while it charges, and its stun and mark effects (effects
        /// sheet Common 6, 16 px frames: row 0 stun, row 1 mark, row 2 target)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            if (_isDisposed)
                return;
            Texture2D effects = TextureManager.Instance[Bullet.TextureId, TextureType.Common];
            if ((_attackState == EnemyAnimationState.Charging || _attackState == EnemyAnimationState.ChargeBlinking) && _aiAttackType != AIAttackType.ExplodingOnSight
                && (_attackState == EnemyAnimationState.Charging || _currentWarningLaserBlinking))
            {
                float length = RectangleCollider.Raycast(_moveCollider.Collisions, Position, _aimDirection,
                    _warningLaserLength[_usingAltWeapon ? 1 : 0] * Math.Min(1, _currentWarningLaserTime / _warningLaserFadeInTime)).Distance;
                spriteBatch.Draw(effects, Position - scenePosition, new Rectangle(0, 0, 1, 1), Color.Red * 0.5f, (float)Math.Atan2(_aimDirection.Y, _aimDirection.X),
                    new Vector2(0, 0.5f), new Vector2(length, _warningLaserColliderRadius / 2), SpriteEffects.None, 0);
            }
            DrawInternal(spriteBatch, scenePosition);
            Vector2 above = Position - scenePosition - new Vector2(8, _spriteSize / 2 + 16);
            if (_currentStunDelay > 0)
                spriteBatch.Draw(effects, above, new Rectangle(_currentStunFrame * 16, 0, 16, 16), Color.Yellow);
            if (_currentMarkTime > 0)
                spriteBatch.Draw(effects, above, new Rectangle(_currentMarkFrame * 16, 16, 16, 16), Color.Magenta);
        }

        /// <summary>
        /// Warning flash frames last _warningFrameTime, 0.08 s, so the flash runs at 12.5 frames
        /// per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawWarning(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // Over an enemy that charges close to the player
            if (_isDisposed || _attackState != EnemyAnimationState.Charging && _attackState != EnemyAnimationState.ChargeBlinking || _distanceFromPlayer > _warningDistance)
                return;
            spriteBatch.Draw(TextureManager.Instance[TextureManager.WarningSpecialTextureId, TextureType.Common], Position - scenePosition - new Vector2(8, _spriteSize / 2 + 16),
                new Rectangle(_currentWarningFrame * 16, 0, 16, 16), Color.OrangeRed);
        }

        /// <summary>
        /// Target frames last _targetFrameTime, 0.05 s, which gives 20 frames per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawSpecialTarget(SpriteBatch spriteBatch, Vector2 scenePosition, Vector2 playerAiming,
            Vector2 playerPosition)
        {
            // The target turns with the player's aim
            spriteBatch.Draw(TextureManager.Instance[Bullet.TextureId, TextureType.Common], Position - scenePosition, new Rectangle(_currentTargetFrame * 16, 32, 16, 16),
                Color.Red, (float)Math.Atan2(playerAiming.Y, playerAiming.X), new Vector2(8), Math.Max(1, _spriteSize / 16f), SpriteEffects.None, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawGameover(SpriteBatch spriteBatch, Vector2 position)
        {
            spriteBatch.Draw(TextureManager.Instance[_textureId, TextureType.Enemies], position,
                new Rectangle(_currentFrame * _spriteSize, (int)_gameoverAnimation * _spriteSize, _spriteSize, _spriteSize), Color.White);
        }

        /// <summary>
        /// The gameover screen shows the enemy that killed the player in its gameover animation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateGameover(float gameTime)
        {
            SetAnimation(_gameoverAnimation);
            UpdateAnimation(gameTime);
        }

        #endregion
    }
    #endregion
}
