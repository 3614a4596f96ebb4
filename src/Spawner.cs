using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    #region Spawner Class
    /// <summary>
    /// A spawner that activates enemies
    /// </summary>
    internal sealed class Spawner
    {
        #region Private Fields

        #region Constants

        /// <summary>
        /// Amount of time before during which the spawner blinks before spawning
        /// </summary>
        private const float _timeBeforeSpawn = 1f;

        /// <summary>
        /// Number of seconds for an animation frame
        /// </summary>
        private const float _frameTime = 0.08f;

        /// <summary>
        /// Squared distance between the player and the spawner above which the spawner will disappear completely
        /// (squared so as to avoid computing a square root)
        /// </summary>
        private const float _distanceTimeSq = 18063.361f;

        #endregion

        // The enemy spawned by the spawner
        private IEnemy _enemy;

        // The number of seconds since the spawner has been triggered
        private float _currentTimeBeforeSpawn;

        // The number of seconds since last animation frame
        private float _currentFrameTime;
        
        // The current frame of the animation
        private int _currentFrame;

        // The sound to play before spawning
        private FMOD.Studio.EventInstance _spawnLoopSound;
        // The player position, which fades the spawner out with distance
        private Vector2 _playerPosition;
        // Size of an animation frame in the spawner texture, frames side by side
        private const int _frameSize = 32;

        #endregion


        #region Constructor
        /// <summary>
        /// Takes no arguments; the enemy to spawn and the player position arrive through Init.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Spawner()
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// _timeBeforeSpawn of 1 s at a _frameTime of 0.08 s gives 12.5 animation frames of
        /// blinking before the spawn. _distanceTimeSq is 134.4 squared, so the spawner disappears
        /// beyond about 134.4 units from the player. Compare it only against squared lengths, such
        /// as Vector2.DistanceSquared, never plain distances.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Init(IEnemy enemy, Vector2 playerPosition)
        {
            _enemy = enemy;
            _playerPosition = playerPosition;
            _currentTimeBeforeSpawn = 0f;
            _currentFrameTime = 0f;
            _currentFrame = 0;
            _spawnLoopSound = SoundManager.PlayLevelSoundInstance(SoundEvent.SpawnLoop);
            SoundManager.PlayLevelSound(SoundEvent.SpawnSwirl);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Interupt()
        {
            StopSounds();
            _enemy = null;
        }

        /// <summary>
        /// Blinks and turns until the spawn time, then lets the enemy in
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Update(float gameTime, Vector2 playerPosition)
        {
            if (!IsAlive)
                return;
            _playerPosition = playerPosition;
            _currentTimeBeforeSpawn += gameTime;
            for (_currentFrameTime += gameTime; _currentFrameTime >= _frameTime; _currentFrameTime -= _frameTime)
                _currentFrame++;
            if (IsAlive)
                return;
            StopSounds();
            SoundManager.PlayLevelSound(SoundEvent.Spawn);
        }

        /// <summary>
        /// _spawnLoopSound plays before spawning and is held in a field across frames, so it is
        /// this instance that must be stopped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopSounds()
        {
            if (_spawnLoopSound.isValid())
            {
                _spawnLoopSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _spawnLoopSound.release();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckSoundInstance()
        {
            // The loop sound lasts only while the spawner does
            if (!IsAlive)
                StopSounds();
        }

        /// <summary>
        /// True if the spawner has still an enemy to spawn. False otherwise
        /// </summary>
        public bool IsAlive { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _enemy != null && _currentTimeBeforeSpawn < _timeBeforeSpawn; } }

        /// <summary>
        /// Draw the spawner on screen
        /// </summary>
        /// <param name="spriteBatch">A transient SpriteBatch instance</param>
        /// <param name="scenePosition">The position of the scene relative to its wnidow top left corner</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            if (!IsAlive)
                return;
            // The turning frames loop until the charge frames, which end on the spawn.
            int loopFrames = TextureManager.SpawnerFramesCount - TextureManager.SpawnerChargeFramesCount;
            int chargeFrame = (int)((_currentTimeBeforeSpawn - _timeBeforeSpawn) / _frameTime) + TextureManager.SpawnerChargeFramesCount;
            int frame = chargeFrame >= 0 ? loopFrames + chargeFrame : _currentFrame % loopFrames;
            float alpha = 1f - System.Math.Min(1f, Vector2.DistanceSquared(_enemy.Position, _playerPosition) / _distanceTimeSq);
            spriteBatch.Draw(TextureManager.Instance[TextureManager.SpawnerTextureId, TextureType.Common], _enemy.Position - scenePosition,
                new Rectangle(frame * _frameSize, 0, _frameSize, _frameSize), Color.White * alpha, 0f, new Vector2(_frameSize / 2), 1f, SpriteEffects.None, 0f);
        }

        #endregion
    }
    #endregion
}
