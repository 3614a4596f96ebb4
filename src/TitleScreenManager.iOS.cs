using FMOD.Studio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages title screen UI
    /// </summary>
    sealed class TitleScreenManager
    {
        #region singleton

        /// <summary>
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static TitleScreenManager _instance;
        Exception _threadingExpcetion;

        /// <summary>
        /// Texture ID of the title screen texture
        /// </summary>
        const int _textureId = 2;

        /// <summary>
        /// Layout of the title texture: space frames of 16x16 at y 0, _spacePerLine to a line on two lines;
        /// kyhra frames of 32x32 at y 32; drone frames of 16x16 at y 64; laser frames of 16x8 at y 80;
        /// entry frames of 16x8 at y 88; the StaticTextType words, one a line, at x 128
        /// </summary>
        const int _spaceFrameCount = 16;
        const int _kyhraFrameCount = 4;
        const int _droneFrameCount = 8;
        const int _laserFrameCount = 8;
        const int _entryFrameCount = 8;
        const int _staticTextX = 128;
        const int _staticTextWidth = 64;
        const int _staticTextHeight = 8;

        /// <summary>
        /// Position of the first menu entry and space between two entries
        /// </summary>
        const int _menuX = 40;
        const int _menuY = 150;
        const int _menuSpacing = 16;

        /// <summary>
        /// Largest credits rock amplitude, in pixels
        /// </summary>
        const float _rockMaxAmplitude = 2f;

        /// <summary>
        /// Link opened by the Discord entry
        /// </summary>
        const string _discordUrl = "https://discord.com/";

        /// <summary>
        /// No credits text exists: the key name stands in, as it does for every text
        /// </summary>
        static readonly string _creditsText = StaticTextType.Credits.ToString();

        /// <summary>
        /// Mouse position on the last frame, so that only a moving mouse changes the selection
        /// </summary>
        Point? _previousMousePosition;

        /// <summary>
        /// Current state of title screen
        /// </summary>
        TitleScreenState _state;

        /// <summary>
        /// Requested state of title screen in near future
        /// </summary>
        TitleScreenState _requestedState;

        /// <summary>
        /// Request a new game */
        /// </summary>
        bool _requestNewGame;

        /// <summary>
        /// The selected option of the main menu
        /// </summary>
        MainMenuInput _selectedMenuItem;

        /// <summary>
        /// The last frame selected option of the main menu
        /// </summary>
        MainMenuInput _previousSelectedMenuItem;

        /// <summary>
        /// Switching save is highlighted
        /// </summary>
        bool _isPofileSwitchHighlighted;

        /// <summary>
        /// Color used to display the version text drop shadow
        /// </summary>
        Color _engagementShadowColor;

        /// <summary>
        /// Time until the color of the engagement text updates
        /// </summary>
        const float _engagementTickTime = 0.5f;

        /// <summary>
        /// Time since the engagement text last updated
        /// </summary>
        float _currentEngagementTickTime;

        /// <summary>
        /// The color choice of the current engagement tick: true = pink, false = white
        /// </summary>
        bool _currentEngagementTick;

        /// <summary>
        /// Time until the character changes during kyhra animation
        /// </summary>
        const float _kyhraFrameTime = 0.1f;

        /// <summary>
        /// Elapsed time since the last kyhra animation character change
        /// </summary>
        float _currentKyhraFrameTime;

        /// <summary>
        /// Current kyhra animation frame
        /// </summary>
        int _currentKyhraFrame;

        #region drone frame

        /// <summary>
        /// Time until the character changes during drone animation
        /// </summary>
        const float _droneFrameTime = 0.1f;

        /// <summary>
        /// Elapsed time since the last drone animation character change
        /// </summary>
        float _currentDroneFrameTime;

        /// <summary>
        /// Current drone animation frame
        /// </summary>
        int _currentDroneFrame;
        #endregion

        #region space frame

        /// <summary>
        /// Time until the character changes during space animation
        /// </summary>
        const float _spaceFrameTime = 0.1f;

        /// <summary>
        /// Number of space animation character per line of single space
        /// </summary>
        const int _spacePerLine = 8;

        /// <summary>
        /// Elapsed time since the last space animation character change
        /// </summary>
        float _currentSpaceFrameTime;

        /// <summary>
        /// Current space animation frame
        /// </summary>
        int _currentSpaceFrame;
        #endregion

        #region laser frame

        /// <summary>
        /// Time until the character changes during laser animation
        /// </summary>
        const float _laserFrameTime = 0.04f;

        /// <summary>
        /// Elapsed time since the last laser animation character change
        /// </summary>
        float _currentLaserFrameTime;

        /// <summary>
        /// Current laser animation frame
        /// </summary>
        int _currentLaserFrame;
        #endregion

        /// <summary>
        /// Track each character rock offset when showing credits
        /// </summary>
        float[] _rockOffsets;

        /// <summary>
        /// Track each character rock amplitude when showing credits
        /// </summary>
        float[] _currentRockAmplitudes;

        /// <summary>
        /// Speed that increases rock amplitude
        /// </summary>
        const float _rockAmplitudeSpeed = MathHelper.PiOver2;

        /// <summary>
        /// Time for the entry animation frame change
        /// </summary>
        const float _entryAnimationTime = 0.05f;

        /// <summary>
        /// Time elapsed since last frame change
        /// </summary>
        float _currentEntryAnimationTime;

        /// <summary>
        /// The current entry animation frame
        /// </summary>
        int _currentEntryAnimationFrame;

        /// <summary>
        /// Highlight color of a selected item
        /// </summary>
        Color _highlightColor;

        /// <summary>
        /// Color of the selected item that is highlighted
        /// </summary>
        Color _selectedColor;

        /// <summary>
        /// Color of the selected item that is voting
        /// </summary>
        Color _socialColor;

        /// <summary>
        /// Xbox sign in option is highlighted
        /// </summary>
        bool _xboxSignInHighlighted;

        /// <summary>
        /// Xbox continue option is highlighted
        /// </summary>
        bool _xboxContinueHighlighted;

        /// <summary>
        /// Player is currently in options menu
        /// </summary>
        bool _inOptions;

        /// <summary>
        /// Player is currently in credits menu
        /// </summary>
        bool _inCredits;

        /// <summary>
        /// Player is currently in exit menu
        /// </summary>
        bool _inExit;

        /// <summary>
        /// Selection in the exit confirmation
        /// </summary>
        bool _exitConfirmationSelection;

        /// <summary>
        /// Game is outdated
        /// </summary>
        bool _isOutdated;

        /// <summary>
        /// Update button is highlighted
        /// </summary>
        bool _isOutdatedSelectHighlighted;

        /// <summary>
        /// Cancel button is highlighted
        /// </summary>
        bool _isOutdatedCancelHighlighted;

        /// <summary>
        /// Player is using a difficult save
        /// </summary>
        bool _isDifficult;

        #region music transition
        /// <summary>
        /// Current, target and speed for the menu music. Each of the three transitions has its own
        /// set, so menu, exit and credits music can each move at their own pace.
        /// </summary>
        float _currentMusicMenu;
        /// <summary>
        /// Destination recorded by SetMusicMenu. The current value moves toward it over time in
        /// UpdateMusicTransition instead of jumping.
        /// </summary>
        float _targetMusicMenu;
        float _musicMenuSpeed;

        /// <summary>
        /// Exit screen music transition. It is kept apart from the menu one so both can be in
        /// motion at the same time.
        /// </summary>
        float _currentMusicExit;
        /// <summary>
        /// Destination recorded by SetMusicExit.
        /// </summary>
        float _targetMusicExit;
        float _musicExitSpeed;

        /// <summary>
        /// Credits screen music transition, with its own current value, target and speed.
        /// </summary>
        float _currentMusicCredits;
        /// <summary>
        /// Destination recorded by SetMusicCredits.
        /// </summary>
        float _targetMusicCredits;
        float _musicCreditsSpeed;

        /// <summary>
        /// Time a music transition takes to reach its target
        /// </summary>
        const float _musicTransitionTime = 1f;
        #endregion

        /// <summary>
        /// Private, so Instance is the only way to get a TitleScreenManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TitleScreenManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of title screen manager
        /// </summary>
        public static TitleScreenManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
                if (_instance == null)
                    _instance = new TitleScreenManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Player is selecting sign in
        /// </summary>
        public bool SignInHighlighted
        {
            // There is no setter, so only this class changes the highlight. Callers only read it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _xboxSignInHighlighted; }
        }

        /// <summary>
        /// Player is selecting continue
        /// </summary>
        public bool ContinueHighlighted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _xboxContinueHighlighted; }
        }

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _state = _requestedState = TitleScreenState.Engagement;
            _selectedMenuItem = _previousSelectedMenuItem = MainMenuInput.NewGame;
            _inOptions = _inCredits = _inExit = _isDifficult = false;
            _requestNewGame = false;
            // A save of another format asks before it is replaced
            _isOutdated = GameStates.Instance.IsOutdated;
            _isOutdatedSelectHighlighted = true;
            _isOutdatedCancelHighlighted = false;
            SetMusicMenu(0f);
            SetMusicExit(0f);
            SetMusicCredits(0f);
        }

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuperReset()
        {
            Reset();
        }

        /// <summary>
        /// Player is in the options menu
        /// </summary>
        public bool InOptions
        {
            // Options, credits and exit are three separate flags. This type exposes no single
            // combined value, so callers have to test each one.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _inOptions; }
        }
        /// <summary>
        /// Player is in the credits menu
        /// </summary>
        public bool InCredits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _inCredits; }
        }

        /// <summary>
        /// Player is in the exit menu
        /// </summary>
        public bool InExit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _inExit; }
        }

        /// <summary>
        /// Player wants a new game
        /// </summary>
        public bool ResquestNewGame
        {
            // Read-only view of _requestNewGame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _requestNewGame; }
        }

        /// <summary>
        /// Loads the title screen
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            _engagementShadowColor = new Color(40, 24, 48);
            _highlightColor = new Color(255, 90, 160);
            _selectedColor = Color.White;
            _socialColor = new Color(110, 130, 240);
        }

        /// <summary>
        /// Sets the music target transition of main menu
        /// </summary>
        /// <param name="target">Music target transition</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetMusicMenu(float target)
        {
            _targetMusicMenu = target;
            _musicMenuSpeed = Math.Abs(target - _currentMusicMenu) / _musicTransitionTime;
        }

        /// <summary>
        /// Sets the music target transition of exit screen
        /// </summary>
        /// <param name="target">Music target transition</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetMusicExit(float target)
        {
            _targetMusicExit = target;
            _musicExitSpeed = Math.Abs(target - _currentMusicExit) / _musicTransitionTime;
        }

        /// <summary>
        /// Sets the music target transition of credits screen
        /// </summary>
        /// <param name="target">Music target transition</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetMusicCredits(float target)
        {
            _targetMusicCredits = target;
            _musicCreditsSpeed = Math.Abs(target - _currentMusicCredits) / _musicTransitionTime;
        }

        /// <summary>
        /// Updates the music of the title screen
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateMusicTransition(float gameTime)
        {
            // Each value drives the parameter of the same name of the title music
            _currentMusicMenu += Math.Clamp(_targetMusicMenu - _currentMusicMenu, -_musicMenuSpeed * gameTime, _musicMenuSpeed * gameTime);
            _currentMusicExit += Math.Clamp(_targetMusicExit - _currentMusicExit, -_musicExitSpeed * gameTime, _musicExitSpeed * gameTime);
            _currentMusicCredits += Math.Clamp(_targetMusicCredits - _currentMusicCredits, -_musicCreditsSpeed * gameTime, _musicCreditsSpeed * gameTime);
            SoundManager.MusicInstance.setParameterByName("Menu", _currentMusicMenu);
            SoundManager.MusicInstance.setParameterByName("Exit", _currentMusicExit);
            SoundManager.MusicInstance.setParameterByName("Credits", _currentMusicCredits);
        }

        /// <summary>
        /// Updates the menu entries
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, bool isGameActive)
        {
            _state = _requestedState;
            UpdateMusicTransition(gameTime);

            // Any key, button or click leaves the prompt
            var device = InputManager.Instance.PlayerDevice;
            if (_state == TitleScreenState.Engagement && isGameActive && (device.DetectKeyboardPress(out _, out _, out _) || device.DetectGamepadPress(out _)))
                Engage();

            _currentEngagementTickTime += gameTime;
            if (_currentEngagementTickTime >= _engagementTickTime)
            {
                _currentEngagementTickTime -= _engagementTickTime;
                _currentEngagementTick = !_currentEngagementTick;
            }
            UIManager.Animate(gameTime, _kyhraFrameTime, ref _currentKyhraFrameTime, ref _currentKyhraFrame);
            UIManager.Animate(gameTime, _droneFrameTime, ref _currentDroneFrameTime, ref _currentDroneFrame);
            UIManager.Animate(gameTime, _spaceFrameTime, ref _currentSpaceFrameTime, ref _currentSpaceFrame);
            UIManager.Animate(gameTime, _laserFrameTime, ref _currentLaserFrameTime, ref _currentLaserFrame);

            // The entry animation plays once each time the selection changes
            if (_selectedMenuItem != _previousSelectedMenuItem)
            {
                SoundManager.PlayLevelSound(SoundEvent.UIScroll);
                _previousSelectedMenuItem = _selectedMenuItem;
                _currentEntryAnimationFrame = 0;
                _currentEntryAnimationTime = 0f;
            }
            if (_currentEntryAnimationFrame < _entryFrameCount - 1)
                UIManager.Animate(gameTime, _entryAnimationTime, ref _currentEntryAnimationTime, ref _currentEntryAnimationFrame);

            if (_inOptions)
                SettingsManager.Instance.Update(gameTime);
            if (_inCredits)
                for (int i = 0; i < _rockOffsets.Length; i++)
                {
                    _rockOffsets[i] = (_rockOffsets[i] + MathHelper.TwoPi * gameTime) % MathHelper.TwoPi;
                    _currentRockAmplitudes[i] = Math.Min(_currentRockAmplitudes[i] + _rockAmplitudeSpeed * gameTime, _rockMaxAmplitude);
                }

            if (_state == TitleScreenState.Introduction)
            {
                IntroManager.Instance.Update(gameTime);
                if (IntroManager.Instance.HasFinished && !_requestNewGame)
                    StartGame();
            }
        }

        /// <summary>
        /// Leaves the engagement prompt for the main menu
        /// </summary>
        /// <returns>The input was used to leave the prompt</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Engage()
        {
            if (_requestedState != TitleScreenState.Engagement)
                return false;
            _requestedState = TitleScreenState.MainMenu;
            SoundManager.PlayLevelSound(SoundEvent.UISelect);
            SetMusicMenu(1f);
            return true;
        }

        /// <summary>
        /// Input received to select something
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputOption()
        {
            if (!Engage() && _inOptions)
                SettingsManager.Instance.InputOption();
        }

        /// <summary>
        /// Starts the game with the selected save
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartGame()
        {
            // Continue resumes the stored run; New game starts one
            if (GameStates.Instance.HasRunState)
                GameStates.Instance.RestoreRunState();
            else
                GameStates.Instance.SetNewGame(false);
            _requestNewGame = true;
        }

        /// <summary>
        /// The first entry chosen: the difficulty notice until read, then the intro as ReplayIntro
        /// says before a new game, or the game at once
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void NewGame()
        {
            if (!GameStates.Instance.HasReadDifficultyNotice)
            {
                _isDifficult = true;
                return;
            }
            if (UserPreferences.Instance.ReplayIntro == ReplayIntroType.Never || GameStates.Instance.HasRunState)
            {
                StartGame();
                return;
            }
            UserPreferences.Instance.ResetReplayIntro();
            UserPreferences.Instance.Save();
            _requestedState = TitleScreenState.Introduction;
            IntroManager.Instance.Reset();
        }

        /// <summary>
        /// Closes the outdated-save prompt: a new save replaces the file, or the old file stays and
        /// this session writes none
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AnswerOutdated(bool newSave)
        {
            _isOutdated = false;
            if (!newSave)
                return;
            GameStates.Instance.WipeSave();
            GameStates.Instance.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        /// <summary>
        /// Input received to select the menu entry
        /// </summary>
        /// <param name="fromMouseClick">Was from mouse click?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputSelect(bool fromMouseClick)
        {
            if (Engage() || _requestNewGame)
                return;
            if (_requestedState == TitleScreenState.Introduction)
                IntroManager.Instance.Proceed();
            else if (_inCredits)
                InputCancel();
            else if (_inExit)
            {
                if (fromMouseClick && !IsMouseOver(ExitChoiceBounds(_exitConfirmationSelection)))
                    return;
                if (_exitConfirmationSelection)
                    GameMain.Instance.Exit();
                else
                    InputCancel();
            }
            else if (_inOptions)
                SettingsManager.Instance.InputRight(fromMouseClick);
            else if (_isOutdated)
            {
                if (!fromMouseClick || IsMouseOver(OutdatedChoiceBounds(_isOutdatedSelectHighlighted)))
                    AnswerOutdated(_isOutdatedSelectHighlighted);
            }
            else if (_isDifficult)
            {
                if (fromMouseClick && !IsMouseOver(DifficultyChoiceBounds))
                    return;
                _isDifficult = false;
                GameStates.Instance.SetHasReadDifficultyNotice();
                GameStates.Instance.SaveStates(false, DataManager.Instance.CanBackupGameState);
                NewGame();
            }
            else if (!fromMouseClick || IsMouseOver(MenuEntryBounds(_selectedMenuItem)))
            {
                SoundManager.PlayLevelSound(_selectedMenuItem == MainMenuInput.NewGame ? SoundEvent.UIStartGame : SoundEvent.UISelect);
                switch (_selectedMenuItem)
                {
                    case MainMenuInput.NewGame:
                        NewGame();
                        break;
                    case MainMenuInput.Settings:
                        _inOptions = true;
                        SettingsManager.Instance.Reset();
                        break;
                    case MainMenuInput.Credits:
                        _inCredits = true;
                        _rockOffsets = new float[_creditsText.Length];
                        _currentRockAmplitudes = new float[_creditsText.Length];
                        for (int i = 0; i < _rockOffsets.Length; i++)
                            _rockOffsets[i] = i * 0.5f;
                        SetMusicCredits(1f);
                        break;
                    case MainMenuInput.Exit:
                        _inExit = true;
                        _exitConfirmationSelection = false;
                        SetMusicExit(1f);
                        break;
                    case MainMenuInput.Discord:
                        SystemHelper.OpenUrl(_discordUrl);
                        break;
                }
            }
        }

        /// <summary>
        /// Input received to move the save cursor to the left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabLeft()
        {
            if (!Engage() && _inOptions)
                SettingsManager.Instance.InputTabLeft();
        }

        /// <summary>
        /// Input received to move the save cursor to the right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabRight()
        {
            if (!Engage() && _inOptions)
                SettingsManager.Instance.InputTabRight();
        }

        /// <summary>
        /// Input receive to cancel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputCancel()
        {
            if (Engage() || _requestNewGame)
                return;
            if (_requestedState == TitleScreenState.Introduction)
            {
                IntroManager.Instance.Proceed();
                return;
            }
            // A key pressed while the settings wait for a new binding is that binding
            if (_inOptions && SettingsManager.Instance.IsWaitingForRemapInput)
                return;
            SoundManager.PlayLevelSound(SoundEvent.UIGoBack);
            if (_inOptions)
                _inOptions = false;
            else if (_isOutdated)
                AnswerOutdated(false);
            else if (_isDifficult)
                _isDifficult = false;
            else if (_inCredits)
            {
                _inCredits = false;
                SetMusicCredits(0f);
            }
            else if (_inExit)
            {
                _inExit = false;
                SetMusicExit(0f);
            }
            else
            {
                _selectedMenuItem = MainMenuInput.Exit;
                InputSelect(false);
            }
        }

        /// <summary>
        /// Input received to move up
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputUp()
        {
            if (Engage())
                return;
            if (_inOptions)
                SettingsManager.Instance.InputUp();
            else if (IsInMainMenu)
                _selectedMenuItem = _selectedMenuItem == MainMenuInput.NewGame ? MainMenuInput.None - 1 : _selectedMenuItem - 1;
        }

        /// <summary>
        /// Input received to move down
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputDown()
        {
            if (Engage())
                return;
            if (_inOptions)
                SettingsManager.Instance.InputDown();
            else if (IsInMainMenu)
                _selectedMenuItem = (MainMenuInput)((int)(_selectedMenuItem + 1) % (int)MainMenuInput.None);
        }

        /// <summary>
        /// Input received to move left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputLeft()
        {
            if (Engage())
                return;
            if (_inOptions)
                SettingsManager.Instance.InputLeft();
            else if (_inExit)
                ToggleExitConfirmation();
            else if (_isOutdated)
                SelectOutdatedChoice(!_isOutdatedSelectHighlighted);
        }

        /// <summary>
        /// Input received to move right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputRight()
        {
            if (Engage())
                return;
            if (_inOptions)
                SettingsManager.Instance.InputRight();
            else if (_inExit)
                ToggleExitConfirmation();
            else if (_isOutdated)
                SelectOutdatedChoice(!_isOutdatedSelectHighlighted);
        }

        /// <summary>
        /// Moves the exit confirmation between yes and no
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ToggleExitConfirmation()
        {
            SoundManager.PlayLevelSound(SoundEvent.UIScroll);
            _exitConfirmationSelection = !_exitConfirmationSelection;
        }

        /// <summary>
        /// Highlights the new save (true) or the cancel (false) choice of the outdated-save prompt
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SelectOutdatedChoice(bool newSave)
        {
            if (newSave != _isOutdatedSelectHighlighted)
                SoundManager.PlayLevelSound(SoundEvent.UIScroll);
            _isOutdatedSelectHighlighted = newSave;
            _isOutdatedCancelHighlighted = !newSave;
        }

        /// <summary>
        /// The main menu has the focus: no sub-menu or prompt is open
        /// </summary>
        bool IsInMainMenu
        {
            get { return _requestedState == TitleScreenState.MainMenu && !_inOptions && !_inCredits && !_inExit && !_isOutdated && !_isDifficult && !_requestNewGame; }
        }

        /// <summary>
        /// Gets the current title screen state
        /// </summary>
        public TitleScreenState State
        {
            // Returns _state, not _requestedState. A requested state is not visible through this
            // property until it has become the current one.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _state; }
        }

        /// <summary>
        /// Draws the title screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            if (_state == TitleScreenState.Introduction)
                return;
            var texture = TextureManager.Instance[_textureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var center = new Vector2(GameMain.SceneWidth / 2, GameMain.SceneHeight / 2);

            // Only a moving mouse selects: a still one leaves the keys and the pad in charge
            Point? mousePosition = null;
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            if (mouse != _previousMousePosition)
                mousePosition = _previousMousePosition = mouse;

            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight),
                new Rectangle(_currentSpaceFrame % _spacePerLine * 16, _currentSpaceFrame % _spaceFrameCount / _spacePerLine * 16, 16, 16),
                TextureManager.Instance.BackgroundColor);
            spriteBatch.Draw(texture, new Vector2(352, 120), new Rectangle(_currentKyhraFrame % _kyhraFrameCount * 32, 32, 32, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(300, 80), new Rectangle(_currentDroneFrame % _droneFrameCount * 16, 64, 16, 16), Color.White);
            spriteBatch.Draw(texture, new Rectangle(316, 84, 36, 8), new Rectangle(_currentLaserFrame % _laserFrameCount * 16, 80, 16, 8), _highlightColor);

            if (_state == TitleScreenState.Engagement)
            {
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.DISCLAIMER_PROCEED), new Vector2(center.X, 200),
                    _currentEngagementTick ? _highlightColor : Color.White, TextAlignment.Centered);
                string version = typeof(TitleScreenManager).Assembly.GetName().Version.ToString();
                font.DrawString(spriteBatch, version, new Vector2(GameMain.SceneWidth - 7, GameMain.SceneHeight - 11), _engagementShadowColor, TextAlignment.Right);
                font.DrawString(spriteBatch, version, new Vector2(GameMain.SceneWidth - 8, GameMain.SceneHeight - 12), Color.White, TextAlignment.Right);
            }
            else if (_inCredits)
            {
                float x = center.X - font.MeasureString(_creditsText).X / 2f;
                for (int i = 0; i < _creditsText.Length; i++)
                {
                    string character = _creditsText[i].ToString();
                    font.DrawString(spriteBatch, character, new Vector2(x, center.Y + (float)Math.Sin(_rockOffsets[i]) * _currentRockAmplitudes[i]), Color.White);
                    x += font.MeasureString(character).X;
                }
            }
            else if (_inExit)
            {
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(GameplayString.Pause_SURE), new Vector2(center.X, 120), Color.White, TextAlignment.Centered);
                foreach (bool choice in new[] { true, false })
                {
                    var bounds = ExitChoiceBounds(choice);
                    if (mousePosition.HasValue && bounds.Contains(mousePosition.Value))
                        _exitConfirmationSelection = choice;
                    font.DrawString(spriteBatch, LanguageManager.Instance.Get(choice ? GameplayString.Pause_YES : GameplayString.Pause_NO),
                        bounds.Location.ToVector2(), choice == _exitConfirmationSelection ? _highlightColor : Color.White);
                }
            }
            else if (_isOutdated)
            {
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.NEW_SAVE), new Vector2(center.X, 120), Color.White, TextAlignment.Centered);
                foreach (bool choice in new[] { true, false })
                {
                    var bounds = OutdatedChoiceBounds(choice);
                    if (mousePosition.HasValue && bounds.Contains(mousePosition.Value))
                        SelectOutdatedChoice(choice);
                    font.DrawString(spriteBatch, LanguageManager.Instance.Get(choice ? PlatformsString.NEW_SAVE_YES : PlatformsString.NEW_SAVE_NO),
                        bounds.Location.ToVector2(), (choice ? _isOutdatedSelectHighlighted : _isOutdatedCancelHighlighted) ? _highlightColor : Color.White);
                }
            }
            else if (_isDifficult)
            {
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(DataManager.Instance.IsFirstRun ? PlatformsString.DIFFICULTY_NEW : PlatformsString.DIFFICULTY_EXISTING),
                    new Vector2(center.X, 120), Color.White, TextAlignment.Centered);
                font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.DIFFICULTY_YES), DifficultyChoiceBounds.Location.ToVector2(), _highlightColor);
            }
            else if (!_inOptions)
                for (var entry = MainMenuInput.NewGame; entry < MainMenuInput.None; entry++)
                    DrawMenuEntry(spriteBatch, texture, _menuY + (int)entry * _menuSpacing, _menuX, entry,
                        entry == MainMenuInput.Discord ? _socialColor : Color.White, mousePosition);
        }

        /// <summary>
        /// The mouse points inside an area of the scene
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMouseOver(Rectangle bounds)
        {
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            return mouse.HasValue && bounds.Contains(mouse.Value);
        }

        /// <summary>
        /// Area of a main menu entry, the one the mouse selects
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Rectangle MenuEntryBounds(MainMenuInput entry)
        {
            int width = entry == MainMenuInput.Discord
                ? (int)TextureManager.Instance.Font.MeasureString(LanguageManager.Instance.Get(StaticString.Title_DISCORD)).X : _staticTextWidth;
            return new Rectangle(_menuX, _menuY + (int)entry * _menuSpacing, width, _staticTextHeight);
        }

        /// <summary>
        /// Area of the yes (true) or no (false) choice of the exit confirmation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Rectangle ExitChoiceBounds(bool choice) => ChoiceBounds(choice ? -40 : 40, LanguageManager.Instance.Get(choice ? GameplayString.Pause_YES : GameplayString.Pause_NO));

        /// <summary>
        /// Area of the new save (true) or cancel (false) choice of the outdated-save prompt
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Rectangle OutdatedChoiceBounds(bool newSave) => ChoiceBounds(newSave ? -40 : 40, LanguageManager.Instance.Get(newSave ? PlatformsString.NEW_SAVE_YES : PlatformsString.NEW_SAVE_NO));

        /// <summary>
        /// Area of the one choice of the difficulty notice
        /// </summary>
        Rectangle DifficultyChoiceBounds { [MethodImpl(MethodImplOptions.NoInlining)] get { return ChoiceBounds(0, LanguageManager.Instance.Get(PlatformsString.DIFFICULTY_YES)); } }

        /// <summary>
        /// Area of a prompt's choice showing a text, centred that far from the scene's middle
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Rectangle ChoiceBounds(int offset, string text)
        {
            var size = TextureManager.Instance.Font.MeasureString(text);
            return new Rectangle(GameMain.SceneWidth / 2 + offset - (int)size.X / 2, 140, (int)size.X, (int)size.Y);
        }

        /// <summary>
        /// Draws one entry of the title menu
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        /// <param name="texture">Texture containing the glyphs</param>
        /// <param name="y">Height used to draw</param>
        /// <param name="x">Width used to draw</param>
        /// <param name="entry">The text entry to draw</param>
        /// <param name="baseColor">Default color used</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawMenuEntry(SpriteBatch spriteBatch, Texture2D texture, int y, int x, MainMenuInput entry, Color baseColor, Point? mousePosition)
        {
            if (mousePosition.HasValue && MenuEntryBounds(entry).Contains(mousePosition.Value))
                _selectedMenuItem = entry;
            var color = entry == _selectedMenuItem ? _highlightColor : baseColor;
            if (entry == _selectedMenuItem)
                spriteBatch.Draw(texture, new Vector2(x - 20, y), new Rectangle(_currentEntryAnimationFrame * 16, 88, 16, 8), _selectedColor);
            if (entry == MainMenuInput.Discord)
                TextureManager.Instance.Font.DrawString(spriteBatch, LanguageManager.Instance.Get(StaticString.Title_DISCORD), new Vector2(x, y), color);
            else
            {
                // New game, or Continue with a stored run, then the StaticTextType words from Settings on, which follow the menu order
                var word = entry == MainMenuInput.NewGame ? (GameStates.Instance.HasRunState ? StaticTextType.Continue : StaticTextType.Newgame) : (StaticTextType)entry + 1;
                spriteBatch.Draw(texture, new Vector2(x, y), new Rectangle(_staticTextX, (int)word * _staticTextHeight, _staticTextWidth, _staticTextHeight), color);
            }
        }

        /// <summary>
        /// Request to the effect manager that it needs to register new active effects.
        /// 
        /// Does not really belong to the title screen manager, but it's a good spot.
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void RequestEffectRegistration ()
		{

		}
    }
}
