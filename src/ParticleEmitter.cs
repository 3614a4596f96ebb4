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
        /// <summary>
        /// Write-only; both the boss and the part are set from outside and never read back through
        /// these.
        /// </summary>
        public Boss AttachBoss { set { } }
        private BossPart _attachBossPart;
        public BossPart AttachBossPart { set { } }

        /// <summary>
        /// Running timer for this emitter.
        /// </summary>
        private float _currentParticleTime;

        /// <summary>
        /// Takes the screen shake settings together with the particle settings, so a single emitter
        /// can drive both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParticleEmitter(int emitterModelId, float particleTime, int particleCount, Vector2 relativePosition, float randomness, float relativeRotation,
            Vector2 shakeDirection, ScreenShakeForce shakeForce, ScreenShakeDuration shakeDuration, string name)
        {
        }

        public void Update(bool emitting, float gameTime, Vector2 position)
        {
        }

        public bool HasId => Name != null;

        public bool IsEmitting { get; set; }

        public void Clear()
        {
        }
    }
}
