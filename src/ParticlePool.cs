namespace ScourgeBringer {
    using System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents basic data of a particle model object
    /// </summary>
    internal sealed class ParticleModel {
        /// <summary>
        /// For random usage; number of variants
        /// </summary>
        public int Variants;

        /// <summary>
        /// Time that this particle's frame will be lasting
        /// </summary>
        public float FrameTime;

        /// <summary>
        /// The texture id of this particle texture in the texture manager
        /// </summary>
        public int TextureId;

        /// <summary>
        /// Should die automatically based on the number of frames?
        /// </summary>
        public bool AutoTTL;

        /// <summary>
        /// Does it rotate or not?
        /// </summary>
        public RotationType RotationType;

        /// <summary>
        /// The loop index, when this particle has just a few loop frames and the
        /// let frames are a out start (could be used as destruction)
        /// </summary>
        public int LoopFrame;

        /// <summary>
        /// Minimum delay
        /// </summary>
        public float MinDelay;

        /// <summary>
        /// Maximum delay
        /// </summary>
        public float MaxDelay;

        /// <summary>
        /// Does the fade in effect?
        /// </summary>
        public float FadeInTime;

        /// <summary>
        /// Does the fade off effect?
        /// </summary>
        public float FadeOffTime;

        /// <summary>
        /// Does the scale in effect?
        /// </summary>
        public float ScaleInTime;

        /// <summary>
        /// Does the scale off effect?
        /// </summary>
        public float ScaleOffTime;

        /// <summary>
        /// Rotation randomness
        /// </summary>
        public float RotationRandomness;

        /// <summary>
        /// Does this particle has a collider?
        /// </summary>
        public bool IsColliding;

        /// <summary>
        /// Particle collider radius
        /// </summary>
        public float ColliderRadius;

        /// <summary>
        /// Defines if the particle will die after hitting some object
        /// </summary>
        public int DestroyParticle;

        /// <summary>
        /// Destruction sound
        /// </summary>
        public SoundEvent DestroySound;

        /// <summary>
        /// Loads a particle description
        /// </summary>
        /// <param name="reader">A buffer to read from</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(System.IO.BinaryReader reader) {
            // Fields are read in a fixed binary order that must match the writer exactly, or every
            // later field shifts. Integer fields are stored as 4-byte floats and truncated toward
            // zero, e.g. 2.9 becomes 2.
            Variants = (int)reader.ReadSingle();
            FrameTime = reader.ReadSingle();
            TextureId = (int)reader.ReadSingle();
            // ReadBoolean consumes one byte, unlike the 4-byte fields around it.
            AutoTTL = reader.ReadBoolean();
            // The enum comes from a 4-byte unsigned int with no range check, so an unknown value
            // becomes an undefined RotationType.
            RotationType = (RotationType)reader.ReadUInt32();
            LoopFrame = (int)reader.ReadSingle();
            MinDelay = reader.ReadSingle();
            MaxDelay = reader.ReadSingle();
            FadeInTime = reader.ReadSingle();
            FadeOffTime = reader.ReadSingle();
            ScaleInTime = reader.ReadSingle();
            ScaleOffTime = reader.ReadSingle();
            RotationRandomness = reader.ReadSingle();
            IsColliding = reader.ReadBoolean();
            ColliderRadius = reader.ReadSingle();
            // Also a float truncated to int, like Variants and LoopFrame.
            DestroyParticle = (int)reader.ReadSingle();
            // Same unchecked cast as RotationType, so an unknown value becomes an undefined
            // SoundEvent.
            DestroySound = (SoundEvent)reader.ReadUInt32();
        }

        /// <summary>
        /// Frames of the animation: the texture holds a row of square frames per variant
        /// </summary>
        public int FrameCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return TextureManager.Instance[TextureId, TextureType.Common].Width / FrameSize;
            }
        }

        public int FrameSize {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TextureManager.Instance[TextureId, TextureType.Common].Height / System.Math.Max(1, Variants); }
        }

        /// <summary>
        /// Gets the planned TTL
        /// </summary>
        public float PlannedTTL { [MethodImpl(MethodImplOptions.NoInlining)] get { return FrameCount * FrameTime; } }
    }

    /// <summary>
    /// Represents a single particle object
    /// </summary>
    internal sealed class Particle {
        /// <summary>
        /// Reference to the particle model
        /// </summary>
        public ParticleModel Model;

        /// <summary>
        /// Starting TTL value
        /// </summary>
        public float StartingTTL;

        /// <summary>
        /// Current TTL
        /// </summary>
        public float CurrentTTL;

        /// <summary>
        /// Current frame of the animation
        /// </summary>
        public int CurrentFrame;

        /// <summary>
        /// Local frame time of the animation
        /// </summary>
        public float LocalFrameTime;

        /// <summary>
        /// Current frame time for animation
        /// </summary>
        public float CurrentFrameTime;

        /// <summary>
        /// Rotation of the particle
        /// </summary>
        public float CurrentRotation;

        /// <summary>
        /// Variant of the particle
        /// </summary>
        public int CurrentVariant;

        /// <summary>
        /// Order inside the particle pool
        /// </summary>
        public int CurrentFrameCount;

        /// <summary>
        /// Effect to be used
        /// </summary>
        public SpriteEffects SpriteEffects;

        /// <summary>
        /// In pit motion flag
        /// </summary>
        public bool Smashed;

        /// <summary>
        /// Cached explosion range
        /// </summary>
        public int CurrentExplosionRange;

        /// <summary>
        /// Current particle scale
        /// </summary>
        public float Scale;

        /// <summary>
        /// Position in the room, and the motion per second
        /// </summary>
        public Vector2 Position;
        public Vector2 Velocity;

        /// <summary>
        /// Current position hook
        /// </summary>
        public IAttachable Hook;

        /// <summary>
        /// Should this particle be destroyed right away?
        /// </summary>
        public bool ShouldDestroy;

        /// <summary>
        /// Should this particle stop it TTL?
        /// </summary>
        public bool ShouldFinish;

        /// <summary>
        /// Current delay timer
        /// </summary>
        public float Delay;

        /// <summary>
        /// Pixels to be cropped if the particle is out of range
        /// </summary>
        public int LeftCrop;

        /// <summary>
        /// Pixels to be cropped if the particle is out of range
        /// </summary>
        public int RightCrop;

        /// <summary>
        /// Calculates a pixel crop to make sure that the particle stays
        /// inside the range defined on level design
        /// </summary>
        /// <param name="leftLimit">Where the left world starts</param>
        /// <param name="rightLimit">Where the right world starts</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CropSides(int leftLimit, int rightLimit) {
            float half = Model.FrameSize * Scale / 2f;
            LeftCrop = (int)System.Math.Max(0f, leftLimit - (Position.X - half));
            RightCrop = (int)System.Math.Max(0f, Position.X + half - rightLimit);
        }
    }

    /// <summary>
    /// A generic particle pool
    /// </summary>
    internal sealed class ParticlePool {
        /// <summary>
        /// Capacity of the pool
        /// </summary>
        private const int _maxParticles = 350;

        /// <summary>
        /// Particles floating around this room
        /// </summary>
        private Particle[] _particles;

        /// <summary>
        /// Very fast way to know how many particles are active
        /// </summary>
        private int _activeParticles;

        /// <summary>
        /// Above this position the particles are free; start of the pool
        /// </summary>
        private int _startParticle;

        /// <summary>
        /// In smashed particle color
        /// </summary>
        private Color _smashedColor;

        /// <summary>
        /// A generic particle pool
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParticlePool() {
            // The whole pool is allocated once here, so activating a particle during play needs no
            // new allocation.
            _particles = new Particle[_maxParticles];

            for (var i = 0; i < _maxParticles; i++) {
                // Every slot holds an object from the start, so code reading a slot never meets
                // null.
                _particles[i] = new Particle();
            }
            _smashedColor = Color.Red;
        }

        /// <summary>
        /// Clears all particles
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean() {
            // Only the count is zeroed. Old field values stay in each Particle, so activating a
            // slot has to overwrite every field it relies on.
            _activeParticles = 0;
        }

        /// <summary>
        /// Update routine
        /// </summary>
        /// <param name="gameTime">Deltatime in seconds</param>
        /// <param name="room">Room where the pool is located</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, Room room) {
            for (var i = 0; i < _activeParticles; i++) {
                var particle = _particles[i];
                if (particle.Delay > 0f) {
                    particle.Delay -= gameTime;
                    continue;
                }
                var model = particle.Model;
                if (particle.Hook != null) particle.Position = particle.Hook.Position;
                particle.Position += particle.Velocity * gameTime;
                // The animation runs to its last frame, then loops back to LoopFrame if it has one.
                for (particle.CurrentFrameTime += gameTime; particle.CurrentFrameTime >= model.FrameTime && model.FrameTime > 0f; particle.CurrentFrameTime -= model.FrameTime)
                    particle.CurrentFrame = particle.CurrentFrame + 1 < model.FrameCount ? particle.CurrentFrame + 1 : model.LoopFrame > 0 ? model.LoopFrame : particle.CurrentFrame;
                if (!particle.ShouldFinish) particle.CurrentTTL -= gameTime;
                particle.Scale = System.Math.Min(Ramp(particle.StartingTTL - particle.CurrentTTL, model.ScaleInTime), Ramp(particle.CurrentTTL, model.ScaleOffTime));
                if (model.IsColliding && RectangleCollider.Cell(room?.Collisions, (int)System.Math.Floor(particle.Position.X / Room.ColliderSize), (int)System.Math.Floor(particle.Position.Y / Room.ColliderSize)) >= ColliderType.Platform) {
                    particle.ShouldDestroy = true;
                    if (model.DestroyParticle > 0) Level.SpawnParticle(model.DestroyParticle, particle.Position);
                    if (model.DestroySound != SoundEvent.None) SoundManager.PlayLevelSound(model.DestroySound);
                }
                particle.CropSides(0, Room.RoomTileWidth * Room.TileSize);
                if (particle.CurrentTTL > 0f && !particle.ShouldDestroy) continue;
                // The last active particle takes the free slot.
                _particles[i] = _particles[--_activeParticles];
                _particles[_activeParticles] = particle;
                i--;
            }
        }

        /// <summary>
        /// 0 to 1 over a fade or scale time; 1 with none
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static float Ramp(float time, float duration) => duration > 0f ? Microsoft.Xna.Framework.MathHelper.Clamp(time / duration, 0f, 1f) : 1f;

        /// <summary>
        /// A particle of the model, unless the pool is full: it lives its planned TTL (or lifetime
        /// when given), after a delay between the model's bounds
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Particle Spawn(ParticleModel model, Vector2 position, float rotation, Vector2 velocity, float lifetime = 0f) {
            if (_activeParticles == _maxParticles) return null;
            var particle = _particles[_activeParticles++];
            particle.Model = model;
            particle.Position = position;
            particle.Velocity = velocity;
            particle.StartingTTL = particle.CurrentTTL = model.AutoTTL || lifetime <= 0f ? model.PlannedTTL : lifetime;
            particle.CurrentFrame = 0;
            particle.CurrentFrameTime = 0f;
            particle.CurrentVariant = _random.Next(System.Math.Max(1, model.Variants));
            particle.CurrentRotation = model.RotationType == RotationType.Ignore ? 0f : model.RotationType == RotationType.Random ? _random.NextFloat() * MathHelper.TwoPi : rotation + (_random.NextFloat() - .5f) * model.RotationRandomness;
            particle.Delay = MathHelper.Lerp(model.MinDelay, model.MaxDelay, _random.NextFloat());
            particle.Scale = 1f;
            particle.Hook = null;
            particle.ShouldDestroy = particle.ShouldFinish = particle.Smashed = false;
            particle.SpriteEffects = SpriteEffects.None;
            particle.LeftCrop = particle.RightCrop = 0;
            return particle;
        }

        static readonly Random _random = new Random();

        /// <summary>
        /// Draw routine
        /// </summary>
        /// <param name="spriteBatch">Spritebatch to add the ysorted jobs</param>
        /// <param name="scenePosition">World offset camera position</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition) {
            for (var i = 0; i < _activeParticles; i++) {
                var particle = _particles[i];
                var model = particle.Model;
                if (particle.Delay > 0f) continue;
                int size = model.FrameSize;
                var source = new Rectangle(particle.CurrentFrame * size + particle.LeftCrop, particle.CurrentVariant * size, size - particle.LeftCrop - particle.RightCrop, size);
                if (source.Width <= 0) continue;
                float alpha = System.Math.Min(Ramp(particle.StartingTTL - particle.CurrentTTL, model.FadeInTime), Ramp(particle.CurrentTTL, model.FadeOffTime));
                spriteBatch.Draw(TextureManager.Instance[model.TextureId, TextureType.Common], particle.Position - scenePosition, source, (particle.Smashed ? _smashedColor : Color.White) * alpha,
                    particle.CurrentRotation, new Vector2(size / 2f - particle.LeftCrop, size / 2f), particle.Scale, particle.SpriteEffects, 0f);
            }
        }
    }
}
