/*
 * Emits bursts of one catalog particle model into the common pool at a set interval, optionally
 * following a boss and shaking the screen with each burst. The owner calls Update every frame with
 * whether to emit. IsEmitting keeps the emitter going on its own, and Clear stops it and resets
 * the timer.
 */
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    sealed class ParticleEmitter
    {
        // Consumed by emitter
        public int EmitterModelId;
        public float ParticleTime;
        public int ParticleCount;

        public string Name;

        public float Randomness;

        public float RelativeRotation;

        public ScreenShakeForce ScreenshakeForce;
        public ScreenShakeDuration ScreenshakeDuration;

        // Attach to a boss or not
        private Boss _attachBoss;
        public Boss AttachBoss { set { _attachBoss = value; } }
        private BossPart _attachBossPart;
        public BossPart AttachBossPart { set { _attachBossPart = value; } }

        private Vector2 _relativePosition;
        private Vector2 _shakeDirection;
        /// <summary>
        /// One generator shared by every emitter.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Time left until the next burst; at zero or below, a burst is due.
        /// </summary>
        private float _currentParticleTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParticleEmitter(int emitterModelId, float particleTime, int particleCount, Vector2 relativePosition, float randomness, float relativeRotation,
            Vector2 shakeDirection, ScreenShakeForce shakeForce, ScreenShakeDuration shakeDuration, string name)
        {
            EmitterModelId = emitterModelId;
            ParticleTime = particleTime;
            ParticleCount = particleCount;
            _relativePosition = relativePosition;
            Randomness = randomness;
            RelativeRotation = relativeRotation;
            _shakeDirection = shakeDirection;
            ScreenshakeForce = shakeForce;
            ScreenshakeDuration = shakeDuration;
            Name = name;
        }

        /// <summary>
        /// While emitting, ParticleCount particles of the model every ParticleTime seconds, spread
        /// by Randomness pixels about the position (the attached boss's when attached), with a
        /// screen shake if it has one
        /// </summary>
        public void Update(bool emitting, float gameTime, Vector2 position)
        {
            // Emits when asked this frame or when IsEmitting is set.
            if (!emitting && !IsEmitting)
                return;
            // An attached boss replaces the given position, and _relativePosition is still added
            // to it.
            if (_attachBoss != null)
                position = _attachBoss.Position;
            _currentParticleTime -= gameTime;
            // The step is at least the frame's time. With ParticleTime 0, bursts come about once a
            // frame; with 0.05 s and 0.016 s frames, about every third frame.
            for (; _currentParticleTime <= 0f; _currentParticleTime += System.Math.Max(ParticleTime, gameTime))
            {
                for (int i = 0; i < ParticleCount; i++)
                {
                    // Each axis is offset uniformly within ±Randomness pixels.
                    var spread = new Vector2(_random.NextFloat() - .5f, _random.NextFloat() - .5f) * Randomness * 2f;
                    ParticleManager.Instance.CommonPool.Spawn(ParticleCatalog.Instance[EmitterModelId], position + _relativePosition + spread, RelativeRotation, Vector2.Zero);
                }
                // One shake per burst, not per particle.
                if (ScreenshakeForce != ScreenShakeForce.None)
                    ScreenShaker.Instance.ShakeScreen(ScreenshakeForce, ScreenshakeDuration, ScreenShakeType.GameplayScene, _shakeDirection);
            }
        }

        public bool HasId => Name != null;

        public bool IsEmitting { get; set; }

        /// <summary>
        /// After Clear the countdown is 0, so the next emitting Update bursts at once.
        /// </summary>
        public void Clear()
        {
            IsEmitting = false;
            _currentParticleTime = 0f;
        }
    }
}
