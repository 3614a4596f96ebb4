using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    /// <summary>
    /// Fires bullets of a bullet model in a pattern
    /// </summary>
    sealed class BulletEmitter
    {
        public bool IsEmitting { get; set; }

        /// <summary>
        /// The emitter's sprite animations: a chain of frames from StartAnimation through Next
        /// </summary>
        public EmitterParticleParams EmitterParticleParams { get; } = new EmitterParticleParams();

        public void Fire(Vector2 position, float rotation)
        {
        }
    }

    /// <summary>
    /// The emitters by pattern id
    /// </summary>
    sealed class BulletPatternsFactory
    {
        static BulletPatternsFactory _instance;
        public static BulletPatternsFactory Instance => _instance ??= new BulletPatternsFactory();

        public System.Collections.Generic.Dictionary<int, BulletEmitter> PatternToEmitter { get; } = new System.Collections.Generic.Dictionary<int, BulletEmitter>();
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
