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
            _texts = new[] { DialogsString.Intro_1, DialogsString.Intro_2, DialogsString.Intro_3, DialogsString.Intro_4, DialogsString.Intro_5, DialogsString.Intro_6 };
            _textAlignment = new[] { TextAlignment.Centered, TextAlignment.Centered, TextAlignment.Centered, TextAlignment.Centered, TextAlignment.Centered, TextAlignment.Centered };
            _textColor = Color.White;
        }

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _currentScene = 0;
            HasFinished = false;
            SetState(IntroState.Appearing);
            PlayAmbiance();
        }

        /// <summary>
        /// Enters a state of the current scene
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetState(IntroState state)
        {
            _state = state;
            _currentStateTime = 0f;
            _currentSoundCharTime = 0f;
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
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            private set;
        }

        /// <summary>
        /// Proceeds to the next step
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Proceed()
        {
            // The text shows at once, then a second proceed leaves the scene
            if (_state == IntroState.Prompting)
                SetState(IntroState.Disappearing);
            else if (_state != IntroState.Disappearing && _state != IntroState.None)
                SetState(IntroState.Prompting);
        }

        /// <summary>
        /// Text of the current scene
        /// </summary>
        string CurrentText
        {
            get { return LanguageManager.Instance.Get(_texts[_currentScene]); }
        }

        /// <summary>
        /// Part of the text typed out so far
        /// </summary>
        internal string DisplayedText
        {
            get
            {
                if (_state == IntroState.Appearing || _state == IntroState.Waiting || HasFinished)
                    return string.Empty;
                string text = CurrentText;
                return _state == IntroState.Writing ? text.Substring(0, System.Math.Min(text.Length, (int)(_currentStateTime / _soundCharTime))) : text;
            }
        }

        /// <summary>
        /// Updates the intro
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            _currentStateTime += gameTime;
            switch (_state)
            {
                case IntroState.Appearing:
                    if (_currentStateTime >= _appearTime)
                        SetState(IntroState.Waiting);
                    break;
                case IntroState.Waiting:
                    if (_currentStateTime >= _waitTime)
                        SetState(IntroState.Writing);
                    break;
                case IntroState.Writing:
                    // One character each _soundCharTime, each with its sound
                    _currentSoundCharTime += gameTime;
                    while (_currentSoundCharTime >= _soundCharTime)
                    {
                        _currentSoundCharTime -= _soundCharTime;
                        SoundManager.PlayLevelSound(SoundEvent.IntroText);
                    }
                    if (_currentStateTime >= CurrentText.Length * _soundCharTime)
                        SetState(IntroState.Prompting);
                    break;
                case IntroState.Prompting:
                    if (_currentStateTime >= _autoSkipTime)
                        SetState(IntroState.Disappearing);
                    break;
                case IntroState.Disappearing:
                    if (_currentStateTime < _disappearTime)
                        break;
                    if (++_currentScene < _texts.Length)
                    {
                        SetState(IntroState.Appearing);
                        PlayAmbiance();
                    }
                    else
                    {
                        SetState(IntroState.None);
                        _ambianceInstance.stop(STOP_MODE.ALLOWFADEOUT);
                        HasFinished = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the intro screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            if (HasFinished)
                return;
            float alpha = _state == IntroState.Appearing ? _currentStateTime / _appearTime
                : _state == IntroState.Disappearing ? 1f - _currentStateTime / _disappearTime : 1f;
            DrawScene(spriteBatch, TextureManager.Instance[TextureId, TextureType.Common], _currentScene, alpha);

            var font = TextureManager.Instance.Font;
            font.DrawString(spriteBatch, DisplayedText, new Vector2(GameMain.SceneWidth / 2, 170), _textColor * alpha, _textAlignment[_currentScene]);
            if (_state == IntroState.Prompting)
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(DialogsString.Intro_PROCEED), new Vector2(GameMain.SceneWidth / 2, 240),
                    TextureManager.Instance.PromptColor, TextAlignment.Centered);
        }

        /// <summary>
        /// Size of a scene picture: the texture holds them one under the other
        /// </summary>
        static readonly Point SceneSize = new Point(48, 27);

        /// <summary>
        /// Draws a scene picture of a texture, four times its size above the text
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawScene(SpriteBatch spriteBatch, Texture2D texture, int scene, float alpha, int column = 0)
        {
            spriteBatch.Draw(texture, new Rectangle(GameMain.SceneWidth / 2 - SceneSize.X * 2, 40, SceneSize.X * 4, SceneSize.Y * 4),
                new Rectangle(column * SceneSize.X, scene * SceneSize.Y, SceneSize.X, SceneSize.Y), Color.White * alpha);
        }
    }
}
