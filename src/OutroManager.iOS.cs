using FMOD.Studio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages outro screen
    /// </summary>
    sealed class OutroManager
    {
        #region singleton

        /// <summary>
        /// Texture ID of the outro texture
        /// </summary>
        public const int TextureId = 13;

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
        const float _autoSkipTime = 10f;

        /// <summary>
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static OutroManager _instance;

        /// <summary>
        /// Jagged array: each inner array has its own length, so an index that is valid in one row
        /// need not be valid in another.
        /// </summary>
        DialogsString[][] _texts;
        TextAlignment[][] _textAlignment;
        Color _textColor;
        /// <summary>
        /// Ending passed to Reset.
        /// </summary>
        EndingType _ending;
        int _currentScene;
        OutroState _state;
        /// <summary>
        /// Time spent in the current state. With the constants above, appear, wait and disappear
        /// add up to 4 + 0.25 + 0.75 = 5 seconds, half of the 10-second auto-skip.
        /// </summary>
        float _currentStateTime;
        /// <summary>
        /// Counts toward the next character sound. At 0.025 s per sound, that is at most 40 sounds
        /// per second.
        /// </summary>
        float _currentSoundCharTime;

        /// <summary>
        /// Time between two character sounds
        /// </summary>
        const float _soundCharTime = 0.025f;

        EventInstance _ambianceInstance;

        /// <summary>
        /// Private, so Instance is the only way to get an OutroManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        OutroManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of outro manager
        /// </summary>
        public static OutroManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
                if (_instance == null)
                    _instance = new OutroManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Loads the outro
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
        }

        /// <summary>
        /// Resets to original state for the given ending
        /// </summary>
        /// <param name="ending">Ending to show</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(EndingType ending)
        {
        }

        /// <summary>
        /// The outro has finished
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
        /// Updates the outro
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, bool isGameActive)
        {
        }

        /// <summary>
        /// Draws the outro screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
