using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    /// <summary>
    /// Fires bullets of a bullet model in a pattern
    /// </summary>
    sealed class BulletEmitter
    {
        public int Id;
        public BulletProperties Bullet;
        public BulletPoolType Pool;
        public EmitterFireDirection FireDirection;
        public EmitterRotationType RotationType;
        // Bullets in one volley, spread over Spread radians (a whole turn when omnidirectional)
        public int BulletCount;
        public float Spread;
        // How fast the pattern turns (rad/s)
        public float RotationSpeed;
        // Seconds between volleys while emitting; volleys in a burst, 0 while emitting
        public float FireTime;
        public int BurstCount;
        // How far from the centre bullets start
        public float Offset;
        public SoundEvent FireSound;
        // What its bullets hit as
        public HitSource Source;

        private bool _isEmitting;
        private float _rotation;
        private float _currentFireTime;
        private int _currentBurst;
        private Vector2 _lockedDirection;

        /// <summary>
        /// Setting it starts a burst from its first volley
        /// </summary>
        public bool IsEmitting
        {
            get { return _isEmitting; }
            set
            {
                if (value && !_isEmitting)
                {
                    _currentFireTime = 0;
                    _currentBurst = 0;
                }
                _isEmitting = value;
            }
        }

        /// <summary>
        /// The emitter's sprite animations: a chain of frames from StartAnimation through Next
        /// </summary>
        public EmitterParticleParams EmitterParticleParams { get; private set; } = new EmitterParticleParams();

        /// <summary>
        /// Layout, as ParticleModel.Load (ints as Single, enums as UInt32): BulletProperties, Pool,
        /// FireDirection, RotationType, BulletCount, Spread, RotationSpeed, FireTime, BurstCount,
        /// Offset, FireSound, StartAnimation, animation count, then each animation's Next
        /// </summary>
        public void Load(BinaryReader reader, int id)
        {
            Id = id;
            Bullet.Load(reader);
            Pool = (BulletPoolType)reader.ReadUInt32();
            FireDirection = (EmitterFireDirection)reader.ReadUInt32();
            RotationType = (EmitterRotationType)reader.ReadUInt32();
            BulletCount = (int)reader.ReadSingle();
            Spread = reader.ReadSingle();
            RotationSpeed = reader.ReadSingle();
            FireTime = reader.ReadSingle();
            BurstCount = (int)reader.ReadSingle();
            Offset = reader.ReadSingle();
            FireSound = (SoundEvent)reader.ReadUInt32();
            Source = new HitSource(HitSourceType.SpecialTile, id, null);
            EmitterParticleParams.StartAnimation = (int)reader.ReadSingle();
            EmitterParticleParams.ParticlesAnims.Animations = new ParticleGroup.Animation[(int)reader.ReadSingle()];
            for (int i = 0; i < EmitterParticleParams.ParticlesAnims.Animations.Length; i++)
                EmitterParticleParams.ParticlesAnims.Animations[i].Next = (int)reader.ReadSingle();
        }

        /// <summary>
        /// Turns the pattern and fires a volley every FireTime while emitting: towards the aim,
        /// the aim of the burst's start for ForcedPlayerDirection, or the pattern's own rotation
        /// for the static directions. A burst of BurstCount volleys stops the emitting.
        /// </summary>
        public EmitterResult Update(float gameTime, Vector2 position, Vector2 aimDirection)
        {
            if (!_isEmitting)
                return EmitterResult.NoEvent;
            _rotation = (_rotation + RotationSpeed * gameTime) % MathHelper.TwoPi;
            _currentFireTime -= gameTime;
            if (_currentFireTime > 0)
                return EmitterResult.NoEvent;
            _currentFireTime += FireTime;
            if (_currentBurst == 0)
                _lockedDirection = aimDirection;
            Vector2 aim = FireDirection == EmitterFireDirection.ForcedPlayerDirection ? _lockedDirection : aimDirection;
            bool isStatic = FireDirection == EmitterFireDirection.StaticOmnidirectional || FireDirection == EmitterFireDirection.StaticUnidirectional;
            Fire(position, isStatic && RotationType != EmitterRotationType.FollowPlayer ? 0 : MathF.Atan2(aim.Y, aim.X));
            _currentBurst++;
            if (BurstCount > 0 && _currentBurst >= BurstCount)
            {
                _isEmitting = false;
                return EmitterResult.FinishedBurst;
            }
            return _currentBurst == 1 ? EmitterResult.StartedBurst : EmitterResult.Fired;
        }

        /// <summary>
        /// One volley around a direction, mirrored as the rotation type's symmetry says
        /// </summary>
        public void Fire(Vector2 position, float rotation)
        {
            bool omni = FireDirection == EmitterFireDirection.Omnidirectional || FireDirection == EmitterFireDirection.StaticOmnidirectional;
            float step = omni ? MathHelper.TwoPi / Math.Max(1, BulletCount) : BulletCount > 1 ? Spread / (BulletCount - 1) : 0;
            float start = rotation + (RotationType == EmitterRotationType.FollowPlayer ? 0 : _rotation) - (omni ? 0 : Spread / 2 * Math.Sign(BulletCount - 1));
            BulletPool pool = BulletPool.Get(Pool);
            for (int i = 0; i < BulletCount; i++)
            {
                float angle = start + step * i;
                pool.Add(Bullet, Source, position + new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * Offset, angle);
                if (RotationType == EmitterRotationType.XSymmetry || RotationType == EmitterRotationType.XYSymetry)
                    pool.Add(Bullet, Source, position + new Vector2(MathF.Cos(angle), -MathF.Sin(angle)) * Offset, -angle);
                if (RotationType == EmitterRotationType.YSymmetry || RotationType == EmitterRotationType.XYSymetry)
                    pool.Add(Bullet, Source, position + new Vector2(-MathF.Cos(angle), MathF.Sin(angle)) * Offset, MathHelper.Pi - angle);
                if (RotationType == EmitterRotationType.XYSymetry)
                    pool.Add(Bullet, Source, position - new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * Offset, angle + MathHelper.Pi);
            }
            if (FireSound != SoundEvent.None)
                SoundManager.PlayLevelSound(FireSound);
        }

        /// <summary>
        /// A copy for one owner, its bullets hitting as that owner
        /// </summary>
        public BulletEmitter Copy(HitSource source)
        {
            var emitter = (BulletEmitter)MemberwiseClone();
            emitter.Source = source;
            emitter._isEmitting = false;
            return emitter;
        }
    }

    /// <summary>
    /// The emitters by pattern id
    /// </summary>
    sealed class BulletPatternsFactory
    {
        // The file of the bullet models and emitters
        public const string FileName = "BulletCatalog";
        // The drone gun's emitter of a weapon: FirstWeaponId + (int)DropWeaponType
        public const int FirstWeaponId = 6;

        static BulletPatternsFactory _instance;
        public static BulletPatternsFactory Instance => _instance ??= new BulletPatternsFactory();

        public System.Collections.Generic.Dictionary<int, BulletEmitter> PatternToEmitter { get; } = new System.Collections.Generic.Dictionary<int, BulletEmitter>();

        public BulletModel[] Models { get; private set; }

        // The bullet of BulletPatternType.DummyHostile
        private BulletProperties _dummyHostile;

        /// <summary>
        /// Layout of Content/BulletCatalog.bin: model count (Single), each BulletModel, the dummy
        /// hostile BulletProperties, emitter count (Single), each BulletEmitter (its id is its index)
        /// </summary>
        public void Load()
        {
            using (var reader = new BinaryReader(TitleContainer.OpenStream(Path.Combine("Content", FileName + ".bin"))))
            {
                Models = new BulletModel[(int)reader.ReadSingle()];
                for (int i = 0; i < Models.Length; i++)
                {
                    Models[i] = new BulletModel();
                    Models[i].Load(reader);
                }
                _dummyHostile.Load(reader);
                int count = (int)reader.ReadSingle();
                for (int i = 0; i < count; i++)
                {
                    var emitter = new BulletEmitter();
                    emitter.Load(reader, i);
                    PatternToEmitter[i] = emitter;
                }
            }
        }

        /// <summary>
        /// A fresh emitter of an id for one owner, null for an id with none
        /// </summary>
        public BulletEmitter Create(int id, HitSource source) => PatternToEmitter.TryGetValue(id, out BulletEmitter emitter) ? emitter.Copy(source) : null;

        /// <summary>
        /// A pattern fired without an emitter by a special tile, as an enemy bullet
        /// </summary>
        public void Spawn(BulletPatternType pattern, int id, Vector2 position, float rotation)
        {
            BulletPool.Get(BulletPoolType.Enemy).Add(_dummyHostile, new HitSource(HitSourceType.SpecialTile, id, null), position, rotation);
        }
    }

    /// <summary>
    /// Bullet patterns fired without an emitter
    /// </summary>
    enum BulletPatternType
    {
        DummyHostile
    }

    sealed class EmitterParticleParams
    {
        public int StartAnimation = ParticleGroup.NoAnim;
        public ParticleGroup ParticlesAnims = new ParticleGroup();
    }

    sealed class ParticleGroup
    {
        public const int NoAnim = -1;

        public struct Animation
        {
            public int Next;
        }

        public Animation[] Animations = new Animation[0];
    }
}
