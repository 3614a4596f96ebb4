using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// One bullet in flight, following its model's actions
    /// </summary>
    sealed class Bullet
    {
        // Bullets are drawn from the effects sheet (Common 6), row SheetRow + Sprite, 16 px frames
        public const int TextureId = 6;
        public const int SheetRow = 4;
        private const int _frameSize = 16;
        private const int _frameCount = 4;
        private const float _frameTime = 0.05f;
        private const float _tintTime = 0.2f;
        private const float _maxLaserLength = Room.MaxRoomTraversalLength * 2;

        private static uint _nextFireId;

        public BulletProperties Properties;
        public BulletModel Model;
        public HitSource Source;
        public Vector2 Position;
        public Vector2 Direction;
        public float Speed;
        public float Acceleration;
        public float AngularSpeed;
        // A laser's length up to the walls
        public float Length;
        // Sent back by the player's smash
        public bool Smashed;
        public uint FireId;

        private float _speedFactor;
        private float _time;
        private float _actionTime;
        private float _tint;
        private int _nextAction;

        public void Init(BulletProperties properties, HitSource source, Vector2 position, float rotation, float speedFactor)
        {
            Properties = properties;
            Model = BulletPatternsFactory.Instance.Models[properties.ModelId];
            Source = source;
            Position = position;
            Direction = new Vector2(MathF.Cos(rotation), MathF.Sin(rotation));
            Speed = properties.Speed;
            Acceleration = 0;
            AngularSpeed = 0;
            Length = 0;
            Smashed = false;
            FireId = _nextFireId++;
            _speedFactor = speedFactor;
            _time = 0;
            _actionTime = 0;
            _tint = 0;
            _nextAction = 0;
        }

        public bool StopsOnWalls => Properties.Contact == BulletContactType.Wall || Properties.Contact == BulletContactType.Special;

        public bool StopsOnTargets => Properties.Contact == BulletContactType.Wall || Properties.Contact == BulletContactType.Enemy;

        /// <summary>
        /// An Instant laser hurts in its first frame only
        /// </summary>
        public bool CanHit(float gameTime) => Properties.Laser != LaserType.Instant || _time <= gameTime;

        public void Tint() => _tint = _tintTime;

        /// <summary>
        /// Moves the bullet and runs its next action when due; false once it is gone
        /// </summary>
        public bool Update(float gameTime, Room room, Player player)
        {
            _time += gameTime;
            _tint -= gameTime;
            if (_time >= Model.TTL)
                return false;
            _actionTime += gameTime;
            if (!Smashed && _nextAction < Model.Actions.Length && _actionTime >= Model.Actions[_nextAction].ActivationTime)
            {
                BulletAction action = Model.Actions[_nextAction];
                _actionTime = 0;
                _nextAction = action.GoToAction >= 0 ? action.GoToAction : _nextAction + 1;
                action.Execute(this, player);
            }
            Speed += Acceleration * gameTime;
            if (AngularSpeed != 0)
                Direction = Vector2.Transform(Direction, Matrix.CreateRotationZ(AngularSpeed * gameTime));
            if (Properties.Laser != LaserType.None)
            {
                Length = RectangleCollider.Raycast(room?.Collisions, Position, Direction, _maxLaserLength).Distance;
                return true;
            }
            Vector2 previous = Position;
            Position += Direction * Speed * _speedFactor * gameTime;
            if (!new Rectangle(0, 0, Room.RoomColliderWidth * Room.ColliderSize, Room.RoomColliderHeight * Room.ColliderSize).Contains(Position))
                return false;
            if (!StopsOnWalls || !Enemy.IsWall(room?.Collisions, Position.X, Position.Y))
                return true;
            // A drone bullet (no source) with Bouncing turns back off the wall's side it met
            if (Source.Type == HitSourceType.None && HasMod(PlayerWeaponMod.Bouncing))
            {
                Direction = Enemy.IsWall(room?.Collisions, previous.X, Position.Y) ? new Vector2(Direction.X, -Direction.Y) : new Vector2(-Direction.X, Direction.Y);
                Position = previous;
                return true;
            }
            Stop(BulletContactType.Wall);
            return false;
        }

        /// <summary>
        /// Whether the player's weapon holds a mod; as it acts, its slot (1 to 3) bumps on the HUD
        /// </summary>
        public static bool HasMod(PlayerWeaponMod mod)
        {
            GameStates states = GameStates.Instance;
            int slot = states.PlayerWeaponMod1 == mod ? 1 : states.PlayerWeaponMod2 == mod ? 2 : states.PlayerWeaponMod3 == mod ? 3 : 0;
            UIManager.Instance.BumpWeaponMod(slot);
            return slot > 0;
        }

        /// <summary>
        /// A drone bullet's hit through the player's weapon mods: Stunning hits a stunned target
        /// 4/3 as hard; Unsettling 3 times as hard one time in three, else half as hard; the mod
        /// of the target's family hurts it on for its time (DamageOverTime), Tranquilizing slows
        /// it for its time; a boss's times are cut to WeaponModBossModifier
        /// </summary>
        public static float HitWithMods(float damage, bool stunned, EnemyFamily family, bool boss, ref float damageOverTimeLeft, ref float tranquilizedTimeLeft)
        {
            float factor = boss ? GameSettings.WeaponModBossModifier : 1;
            if (stunned && HasMod(PlayerWeaponMod.Stunning))
                damage *= GameSettings.WeaponModStunningModifier;
            if (HasMod(PlayerWeaponMod.Unsettling))
                damage *= Randomizer.Instance.Main.NextFloat() < GameSettings.WeaponModUnsettlingChance ? GameSettings.WeaponModUnsettlingBonus : GameSettings.WeaponModUnsettlingMalus;
            float time = DamageOverTime(family).Time;
            if (time > 0)
                damageOverTimeLeft = time * factor;
            if (HasMod(PlayerWeaponMod.Tranquilizing))
                tranquilizedTimeLeft = GameSettings.WeaponModTranquilizingTime * factor;
            return damage;
        }

        /// <summary>
        /// The damage a second, and its time, of the weapon's mod that hurts a family over time:
        /// Bleeding creatures, Phasing constructs, Banishing devils, and a boss, of no family, the
        /// first of them held; 0 when none
        /// </summary>
        public static (float Damage, float Time) DamageOverTime(EnemyFamily family)
        {
            bool any = family == EnemyFamily.None;
            return (any || family == EnemyFamily.Creature) && HasMod(PlayerWeaponMod.Bleeding) ? (GameSettings.WeaponModBleedingDmg, GameSettings.WeaponModBleedingTime)
                : (any || family == EnemyFamily.Construct) && HasMod(PlayerWeaponMod.Phasing) ? (GameSettings.WeaponModPhasingDmg, GameSettings.WeaponModPhasingTime)
                : (any || family == EnemyFamily.Devil) && HasMod(PlayerWeaponMod.Banishing) ? (GameSettings.WeaponModBanishDmg, GameSettings.WeaponModBanishTime) : (0f, 0f);
        }

        /// <summary>
        /// A target's mod damage over time as it runs: the damage due this frame, a bit every
        /// tickTime, with the mod's particle
        /// </summary>
        public static float DamageOverTimeTick(float gameTime, EnemyFamily family, Vector2 position, float tickTime, ref float timeLeft, ref float currentTickTime)
        {
            if (timeLeft <= 0 || (currentTickTime -= gameTime) > 0)
                return 0;
            currentTickTime = tickTime;
            timeLeft -= tickTime;
            Level.SpawnParticle((int)ParticleType.WeaponModEffect, position);
            return DamageOverTime(family).Damage * tickTime;
        }

        /// <summary>
        /// A tranquilized target lives at WeaponModTranquilizingModifier of its speed: true on the
        /// frames it skips, its slowed time not yet a frame's
        /// </summary>
        public static bool SkipsTranquilizedFrame(float gameTime, ref float timeLeft, ref float slowedTime)
        {
            if ((timeLeft -= gameTime) <= 0)
                return false;
            slowedTime += gameTime * GameSettings.WeaponModTranquilizingModifier;
            if (slowedTime < gameTime)
                return true;
            slowedTime -= gameTime;
            return false;
        }

        /// <summary>
        /// Ends the bullet with its impact particle, none in the air
        /// </summary>
        public void Stop(BulletContactType contact)
        {
            if (contact != BulletContactType.Air && Properties.ImpactParticle >= 0)
                Level.SpawnParticle(Properties.ImpactParticle, Position);
        }

        /// <summary>
        /// Whether the bullet, or the laser along its length, touches a box
        /// </summary>
        public bool Touches(Rectangle box)
        {
            Vector2 segment = Direction * Length;
            Vector2 center = box.Center.ToVector2();
            float t = Length > 0 ? Math.Clamp(Vector2.Dot(center - Position, segment) / segment.LengthSquared(), 0, 1) : 0;
            Vector2 point = Position + segment * t;
            float dx = Math.Max(box.Left - point.X, Math.Max(0, point.X - box.Right));
            float dy = Math.Max(box.Top - point.Y, Math.Max(0, point.Y - box.Bottom));
            return dx * dx + dy * dy <= Properties.Radius * Properties.Radius;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition, Color color)
        {
            int frame = (int)(_time / _frameTime) % _frameCount;
            var source = new Rectangle(frame * _frameSize, (SheetRow + Properties.Sprite) * _frameSize, _frameSize, _frameSize);
            float rotation = MathF.Atan2(Direction.Y, Direction.X);
            float size = Math.Max(1, Properties.Radius * 2) / _frameSize;
            spriteBatch.Draw(TextureManager.Instance[TextureId, TextureType.Common], Position - scenePosition, source, _tint > 0 ? Color.Red : color, rotation,
                Length > 0 ? new Vector2(0, _frameSize / 2) : new Vector2(_frameSize / 2), Length > 0 ? new Vector2(Length / _frameSize, size) : new Vector2(size), SpriteEffects.None, 0);
        }
    }

    /// <summary>
    /// The bullets of one side: the player's hit the room's enemies, the enemies' hit the player
    /// </summary>
    sealed class BulletPool
    {
        private const int _maxBullets = 512;
        private static readonly BulletPool[] _pools = { new BulletPool(BulletPoolType.Player), new BulletPool(BulletPoolType.Enemy) };

        private readonly BulletPoolType _type;
        private readonly Bullet[] _bullets = new Bullet[_maxBullets];
        private int _activeBullets;

        private BulletPool(BulletPoolType type)
        {
            _type = type;
        }

        public static BulletPool Get(BulletPoolType type) => _pools[(int)type];

        public static void UpdateAll(float gameTime, Room room, Player player)
        {
            foreach (BulletPool pool in _pools)
                pool.Update(gameTime, room, player);
        }

        public static void DrawAll(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            foreach (BulletPool pool in _pools)
                pool.Draw(spriteBatch, scenePosition);
        }

        public static void CleanAll()
        {
            foreach (BulletPool pool in _pools)
                pool._activeBullets = 0;
        }

        /// <summary>
        /// A new bullet; enemy bullets fly at the BulletsSpeed preference (10 is 100 %). When the
        /// pool is full the last one is reused.
        /// </summary>
        public Bullet Add(BulletProperties properties, HitSource source, Vector2 position, float rotation)
        {
            int index = _activeBullets < _maxBullets ? _activeBullets++ : _maxBullets - 1;
            Bullet bullet = _bullets[index] ??= new Bullet();
            bullet.Init(properties, source, position, rotation, _type == BulletPoolType.Enemy ? UserPreferences.Instance.BulletsSpeed / 10f : 1f);
            return bullet;
        }

        private void Remove(int index)
        {
            _activeBullets--;
            (_bullets[index], _bullets[_activeBullets]) = (_bullets[_activeBullets], _bullets[index]);
        }

        public void Update(float gameTime, Room room, Player player)
        {
            for (int i = 0; i < _activeBullets; i++)
            {
                Bullet bullet = _bullets[i];
                bool gone = !bullet.Update(gameTime, room, player);
                if (!gone && bullet.CanHit(gameTime) && HitsTarget(bullet, room, player) && bullet.StopsOnTargets)
                {
                    bullet.Stop(BulletContactType.Enemy);
                    gone = true;
                }
                if (gone)
                    Remove(i--);
            }
        }

        /// <summary>
        /// Enemy bullets hit the player, player bullets the first enemy they touch
        /// </summary>
        private bool HitsTarget(Bullet bullet, Room room, Player player)
        {
            if (_type == BulletPoolType.Enemy)
                return player != null && bullet.Touches(player.Collider.Bounds) && player.Hit(bullet.Source, bullet.Direction);
            if (room != null)
                foreach (IEnemy enemy in room.Enemies)
                    if (enemy.IsAlive && !enemy.CantBeTouched && bullet.Touches(enemy.HitCollider.Bounds))
                    {
                        enemy.HitByBullet(bullet.Properties.Damage, bullet.Properties.Recoil, bullet.Properties.RecoilTime, bullet.Direction, false, bullet.Smashed, bullet.Smashed ? bullet.Speed : 0, bullet.FireId);
                        return true;
                    }
            return false;
        }

        /// <summary>
        /// A melee attack of the player on the bullets around it: a smash cancels or sends back
        /// bullets as their smash type says, the other attacks as their auto-smash type says.
        /// The strongest result is returned.
        /// </summary>
        public BulletSmashResult Smash(Vector2 position, float radius, Vector2 direction, PlayerAttackType attack)
        {
            var result = BulletSmashResult.None;
            for (int i = 0; i < _activeBullets; i++)
            {
                Bullet bullet = _bullets[i];
                if (Vector2.Distance(bullet.Position, position) > radius + bullet.Properties.Radius)
                    continue;
                BulletSmashResult smash = attack == PlayerAttackType.Smash || attack == PlayerAttackType.SmashDash ? (BulletSmashResult)bullet.Properties.Smash
                    : bullet.Properties.AutoSmash == BulletAutoSmashType.Auto ? BulletSmashResult.Smash : BulletSmashResult.None;
                if (bullet.Properties.AutoSmash == BulletAutoSmashType.TintOnly)
                    bullet.Tint();
                if (smash == BulletSmashResult.None)
                    continue;
                if (smash == BulletSmashResult.Smash)
                {
                    Bullet back = Get(BulletPoolType.Player).Add(bullet.Properties, bullet.Source, bullet.Position, MathF.Atan2(direction.Y, direction.X));
                    back.Smashed = true;
                    SoundManager.PlayLevelSound(SoundEvent.PlayerReflectBullet);
                }
                else
                    bullet.Stop(BulletContactType.Special);
                Remove(i--);
                if (smash > result)
                    result = smash;
            }
            return result;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            for (int i = 0; i < _activeBullets; i++)
                _bullets[i].Draw(spriteBatch, scenePosition, _type == BulletPoolType.Enemy ? Color.Orange : Color.LightSkyBlue);
        }
    }
}
