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
        }

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuperReset()
        {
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
        }

        /// <summary>
        /// Input received to select something
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputOption()
        {
        }

        /// <summary>
        /// Starts the game with the selected save
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartGame()
        {
        }

        /// <summary>
        /// Input received to select the menu entry
        /// </summary>
        /// <param name="fromMouseClick">Was from mouse click?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputSelect(bool fromMouseClick)
        {
        }

        /// <summary>
        /// Input received to move the save cursor to the left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabLeft()
        {
        }

        /// <summary>
        /// Input received to move the save cursor to the right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabRight()
        {
        }

        /// <summary>
        /// Input receive to cancel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputCancel()
        {
        }

        /// <summary>
        /// Input received to move up
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputUp()
        {
        }

        /// <summary>
        /// Input received to move down
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputDown()
        {
        }

        /// <summary>
        /// Input received to move left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputLeft()
        {
        }

        /// <summary>
        /// Input received to move right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputRight()
        {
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
