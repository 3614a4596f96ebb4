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
            _texts = new[]
            {
                new[] { DialogsString.EndingA_1, DialogsString.EndingA_2 },
                new[] { DialogsString.EndingB_1, DialogsString.EndingB_2 },
                new[] { DialogsString.EndingC_1, DialogsString.EndingC_2 }
            };
            _textAlignment = new[]
            {
                new[] { TextAlignment.Centered, TextAlignment.Centered },
                new[] { TextAlignment.Centered, TextAlignment.Centered },
                new[] { TextAlignment.Centered, TextAlignment.Centered }
            };
            _textColor = Color.White;
        }

        /// <summary>
        /// Resets to original state for the given ending
        /// </summary>
        /// <param name="ending">Ending to show</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(EndingType ending)
        {
            _ending = ending;
            _currentScene = 0;
            HasFinished = false;
            SetState(OutroState.Appearing);
            // OutroContinuum, OutroSacrifice and OutroDestruction follow the endings' order
            SoundManager.PlayMusic(SoundEvent.OutroContinuum + (int)ending);
        }

        /// <summary>
        /// Enters a state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetState(OutroState state)
        {
            _state = state;
            _currentStateTime = 0f;
            _currentSoundCharTime = 0f;
        }

        /// <summary>
        /// Texts of the ending shown
        /// </summary>
        DialogsString[] Texts
        {
            get { return _texts[(int)_ending]; }
        }

        /// <summary>
        /// The scenes are over: the credits show
        /// </summary>
        bool IsInCredits
        {
            get { return _currentScene >= Texts.Length; }
        }

        /// <summary>
        /// Part of the text typed out so far, or the credits once the scenes are over
        /// </summary>
        internal string DisplayedText
        {
            get
            {
                // No credits text exists: the key name stands in, as it does for every text
                if (IsInCredits)
                    return StaticTextType.Credits.ToString();
                if (_state == OutroState.Appearing || _state == OutroState.Waiting)
                    return string.Empty;
                string text = LanguageManager.Instance.Get(Texts[_currentScene]);
                return _state == OutroState.Writing ? text.Substring(0, System.Math.Min(text.Length, (int)(_currentStateTime / _soundCharTime))) : text;
            }
        }

        /// <summary>
        /// The outro has finished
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
            // The text shows at once, then a second proceed leaves the scene or the credits
            if (_state == OutroState.Prompting || _state == OutroState.Credits)
                SetState(OutroState.Disappearing);
            else if (_state == OutroState.Appearing || _state == OutroState.Waiting || _state == OutroState.Writing)
                SetState(OutroState.Prompting);
        }

        /// <summary>
        /// Updates the outro
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, bool isGameActive)
        {
            _currentStateTime += gameTime;
            switch (_state)
            {
                case OutroState.Appearing:
                    if (_currentStateTime >= _appearTime)
                        SetState(OutroState.Waiting);
                    break;
                case OutroState.Waiting:
                    if (_currentStateTime >= _waitTime)
                        SetState(OutroState.Writing);
                    break;
                case OutroState.Writing:
                    // One character each _soundCharTime, each with its sound
                    _currentSoundCharTime += gameTime;
                    while (_currentSoundCharTime >= _soundCharTime)
                    {
                        _currentSoundCharTime -= _soundCharTime;
                        SoundManager.PlayLevelSound(SoundEvent.IntroText);
                    }
                    if (_currentStateTime >= LanguageManager.Instance.Get(Texts[_currentScene]).Length * _soundCharTime)
                        SetState(OutroState.Prompting);
                    break;
                case OutroState.Prompting:
                case OutroState.Credits:
                    if (_currentStateTime >= _autoSkipTime)
                        SetState(OutroState.Disappearing);
                    break;
                case OutroState.FadingToCredits:
                    if (_currentStateTime >= _appearTime)
                        SetState(OutroState.Credits);
                    break;
                case OutroState.Disappearing:
                    if (_currentStateTime < _disappearTime)
                        break;
                    if (IsInCredits)
                    {
                        SetState(OutroState.None);
                        HasFinished = true;
                    }
                    else
                        SetState(++_currentScene < Texts.Length ? OutroState.Appearing : OutroState.FadingToCredits);
                    break;
            }
        }

        /// <summary>
        /// Draws the outro screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            if (HasFinished)
                return;
            float alpha = _state == OutroState.Appearing || _state == OutroState.FadingToCredits ? _currentStateTime / _appearTime
                : _state == OutroState.Disappearing ? 1f - _currentStateTime / _disappearTime : 1f;
            var font = TextureManager.Instance.Font;
            if (IsInCredits)
            {
                font.DrawString(spriteBatch, DisplayedText, new Vector2(GameMain.SceneWidth / 2, GameMain.SceneHeight / 2), Color.White * alpha, TextAlignment.Centered);
                return;
            }
            // The texture holds a column of scenes for each ending
            IntroManager.DrawScene(spriteBatch, TextureManager.Instance[TextureId, TextureType.Common], _currentScene, alpha, (int)_ending);
            font.DrawString(spriteBatch, DisplayedText, new Vector2(GameMain.SceneWidth / 2, 170), _textColor * alpha, _textAlignment[(int)_ending][_currentScene]);
        }
    }
}
