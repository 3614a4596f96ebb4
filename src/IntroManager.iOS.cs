using FMOD.Studio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages intro screen
    /// </summary>
    sealed class IntroManager
    {
        #region singleton

        /// <summary>
        /// Texture ID of the intro texture
        /// </summary>
        public const int TextureId = 11;

        /// <summary>
        /// Time for a scene to appear
        /// </summary>
        const float _appearTime = 4f;

        /// <summary>
        /// Waiting time between states
        /// </summary>
        const float _waitTime = 0.25f;

        /// <summary>
        /// Time for a scene to disappear
        /// </summary>
        const float _disappearTime = 0.75f;

        /// <summary>
        /// Time before a scene is skipped automatically
        /// </summary>
        const float _autoSkipTime = 6f;

        /// <summary>
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static IntroManager _instance;

        DialogsString[] _texts;
        TextAlignment[] _textAlignment;
        Color _textColor;
        int _currentScene;
        IntroState _state;
        /// <summary>
        /// Time spent in the current state. With the constants above, one appear, wait and
        /// disappear cycle takes 4 + 0.25 + 0.75 = 5 seconds, one second short of the 6-second
        /// auto-skip.
        /// </summary>
        float _currentStateTime;
        /// <summary>
        /// Counts toward the next character sound. At 0.025 s per sound, one second of text allows
        /// at most 40 character sounds.
        /// </summary>
        float _currentSoundCharTime;

        /// <summary>
        /// Time between two character sounds
        /// </summary>
        const float _soundCharTime = 0.025f;

        /// <summary>
        /// FMOD Studio handle for the ambiance sound that PlayAmbiance starts.
        /// </summary>
        EventInstance _ambianceInstance;

        /// <summary>
        /// Prepares the loading of the intro
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareLoading()
        {
        }

        /// <summary>
        /// Private, so Instance is the only way to get an IntroManager. NoInlining stops the
        /// runtime from inlining this method, so it keeps its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IntroManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of intro manager
        /// </summary>
        public static IntroManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
                if (_instance == null)
                    _instance = new IntroManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Loads the intro
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
        }

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        /// <summary>
        /// Plays the ambiance sound
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PlayAmbiance()
        {
            // Each scene has its own ambiance, Intro1 to Intro6
            _ambianceInstance.stop(STOP_MODE.ALLOWFADEOUT);
            _ambianceInstance.release();
            _ambianceInstance = SoundManager.PlayLevelSoundInstance(SoundEvent.Intro1 + _currentScene);
        }

        /// <summary>
        /// The intro has finished
        /// </summary>
        public bool HasFinished
        {
            // Get-only auto-property: it can only be assigned in the constructor or in an
            // initializer.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Proceeds to the next step
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Proceed()
        {
        }

        /// <summary>
        /// Updates the intro
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
        }

        /// <summary>
        /// Draws the intro screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
