using FMOD.Studio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Describes the tutorial manager that permits to control every tutorial options
    /// </summary>
    sealed class TutorialManager
    {
        #region singleton

        /// <summary>
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static TutorialManager _instance;

        /// <summary>
        /// Player is in tutorial mode
        /// </summary>
        TutorialState _state;

        /// <summary>
        /// Elapsed time in the current tutorial state
        /// </summary>
        float _currentStateTime;

        /// <summary>
        /// Waiting time until popup displays after arrival blinking
        /// </summary>
        const float _arrivalWaitingTime = 0.1f;

        /// <summary>
        /// Waiting time until popup displays
        /// </summary>
        const float _entranceWaitingTime = 2.0f;

        /// <summary>
        /// Waiting time after first action until popup displays
        /// </summary>
        const float _slashingWaitingTime = 1.0f;

        /// <summary>
        /// Waiting time after first action until popup displays
        /// </summary>
        const float _dashingWaitingTime = 1.0f;

        /// <summary>
        /// Waiting time after second action until popup displays
        /// </summary>
        const float _dashingWaitingMoreTime = 1.5f;

        /// <summary>
        /// Waiting time after first action until popup displays
        /// </summary>
        const float _smashingWaitingTime = 1f;

        /// <summary>
        /// Waiting time after first action until popup displays
        /// </summary>
        const float _blastingWaitingTime = 1.0f;

        /// <summary>
        /// Panel shown in blue
        /// </summary>
        TutorialPanel _panel;

        /// <summary>
        /// Current panel state
        /// </summary>
        TutorialPanelState _panelState;

        /// <summary>
        /// Options needed to show the appropriate panel
        /// </summary>
        OptionEntry[][] _panelPrompts;

        /// <summary>
        /// Current smash warning frame
        /// </summary>
        int _currentSmashWarning;

        /// <summary>
        /// Time between each smash warning rotation
        /// </summary>
        const float _smashWarningTime = 0.08f;

        /// <summary>
        /// Time elapsed since last smash warning rotation
        /// </summary>
        float _currentSmashWarningTime;

        /// <summary>
        /// Time elapsed since the last prompt blinked
        /// </summary>
        float _currentPanelPromptBlinkTime;

        /// <summary>
        /// Current prompt blinking frame
        /// </summary>
        int _currentPanelPromptBlink;

        /// <summary>
        /// Time before a prompt blink
        /// </summary>
        const float _panelPromptBlinkTime = 0.15f;

        /// <summary>
        /// Time between two different prompts
        /// </summary>
        const float _panelPromptBetweenBlinkTime = 0.5f;

        /// <summary>
        /// Time between between to prompts blinking
        /// </summary>
        const float _panelPromptBlinkWaitTime = 1f;

        /// <summary>
        /// Time elapsed since the panel is fully visible
        /// </summary>
        float _currentPanelTime;

        /// <summary>
        /// Panel shown in red during reload
        /// </summary>
        TutorialPanelState _reloadPanelState;

        /// <summary>
        /// Time elapsed since the panel is fully visible in reload mode
        /// </summary>
        float _currentReloadPanelTime;

        /// <summary>
        /// Time before showing the panel
        /// </summary>
        const float _panelAppearTime = 0.3f;

        /// <summary>
        /// Time before hiding the panel
        /// </summary>
        const float _panelDisappearTime = 0.3f;

        /// <summary>
        /// The player has finished the room
        /// </summary>
        bool _roomFinished;

        /// <summary>
        /// The player is in a jumping room
        /// </summary>
        bool _isInJumpingRoom;

        #region arrival animation

        /// <summary>
        /// Current frame of arrival animation
        /// </summary>
        int _arrivalFrame;

        /// <summary>
        /// Elapsed time since the last frame change of arrival animation
        /// </summary>
        float _currentArrivalFrameTime;

        /// <summary>
        /// Hatching appearance frame change time
        /// </summary>
        const float _arrivalFrameTime = 0.08f;

        /// <summary>
        /// Frame that will be replaced with a white flash
        /// </summary>
        const int _arrivalFlashFrame = 53;
        #endregion

        #region dash animation

        /// <summary>
        /// Frame index of the touch dash animation
        /// </summary>
        int _touchDashFrame;

        /// <summary>
        /// Time elapsed since last frame change of touch dash animation
        /// </summary>
        float _currentTouchDashFrameTime;

        /// <summary>
        /// Time between frame changes of touch dash animation
        /// </summary>
        const float _touchDashFrameTime = 0.06f;

        /// <summary>
        /// Time the first frame show until the animation start playing
        /// </summary>
        const float _firstTouchDashFrameTime = 1.0f;
        #endregion

        /// <summary>
        /// Critical invulnerability time
        /// </summary>
        public const float CriticalInvulnerabilityTime = 1.5f;

        /// <summary>
        /// Threshold before the tutorial informs player to eat a sandwich
        /// </summary>
        public const int CriticalHPThreshold = 4;

        /// <summary>
        /// Private, so Instance is the only way to get a TutorialManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TutorialManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of tutorial manager
        /// </summary>
        public static TutorialManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
                if (_instance == null)
                    _instance = new TutorialManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        /// <summary>
        /// The player has finished the room
        /// </summary>
        public bool RoomFinished
        {
            // Get-only auto-property with its own hidden backing field. Writing _roomFinished does
            // not change what this returns.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player can move
        /// </summary>
        public bool CanMove
        {
            // Get-only auto-property: it can only be assigned in the constructor or in an
            // initializer. The same holds for every Can property below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player can slash
        /// </summary>
        public bool CanSlash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player can smash
        /// </summary>
        public bool CanSmash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player can dash
        /// </summary>
        public bool CanDash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Hair particles can be shown
        /// </summary>
        public bool CanHairParticle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The map can be displayed
        /// </summary>
        public bool CanDisplayMap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The money can be displayed
        /// </summary>
        public bool CanDisplayMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The HP can be displayed
        /// </summary>
        public bool CanDisplayHP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The weapon can be displayed
        /// </summary>
        public bool CanDisplayWeapon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player can exit
        /// </summary>
        public bool CanExit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The enemies can move
        /// </summary>
        public bool CanEnemiesMove
        {
            // Unlike the Can properties above, this one concerns enemies rather than the player or
            // the interface.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Gets the current tutorial state
        /// </summary>
        public TutorialState State
        {
            // Backed by its own hidden field, separate from _state. TitleScreenManager.State, by
            // contrast, returns _state directly.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The player enters the upper room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterUpperRoom()
        {
        }

        /// <summary>
        /// The player enters the right room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterRightRoom()
        {
        }

        /// <summary>
        /// The player enters the lower right room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterLowerRightRoom()
        {
        }

        /// <summary>
        /// The player enters a room
        /// </summary>
        /// <param name="roomX">Room X coordinate</param>
        /// <param name="roomY">Room Y coordinate</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterRoom(int roomX, int roomY)
        {
        }

        /// <summary>
        /// The player finished a wave
        /// </summary>
        /// <param name="wave">Finished wave</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishWave(int wave)
        {
        }

        /// <summary>
        /// Shows a panel
        /// </summary>
        /// <param name="panel">Panel to show</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowPanel(TutorialPanel panel)
        {
        }

        /// <summary>
        /// Hides the panel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HidePanel()
        {
        }

        /// <summary>
        /// Hides the reload panel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HideReloadPanel()
        {
        }

        /// <summary>
        /// Updates the touch dash animation
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TouchDashAnimation(float gameTime)
        {
        }

        /// <summary>
        /// Updates the tutorial
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
        }

        /// <summary>
        /// Draws the tutorial underlay
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        /// <param name="scenePosition">Position of the scene</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawUnderlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        /// <summary>
        /// Gets the current flash amount
        /// </summary>
        public float FlashAmount
        {
            // Get-only auto-property: it can only be assigned in the constructor or in an
            // initializer.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Draws the tutorial
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        /// <param name="scenePosition">Position of the scene</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }
    }
}
