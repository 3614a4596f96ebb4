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

        /// <summary>
        /// The first step of each room, in TutorialRoom order
        /// </summary>
        static readonly TutorialState[] _roomStates = { TutorialState.ArrivalWaiting, TutorialState.JumpingDoubleJump, TutorialState.WallRunning,
            TutorialState.SlashingWaiting, TutorialState.DashingWaiting, TutorialState.SmashingWaiting, TutorialState.BlastingWaiting,
            TutorialState.AltarPickingUp, TutorialState.PortalCombat };

        /// <summary>
        /// Where the panels are in the dialog texture
        /// </summary>
        const int _panelY = 80;
        const int _panelWidth = 96;
        const int _panelHeight = 32;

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

        /// <summary>
        /// Frames of the swipe across the panel
        /// </summary>
        const int _touchDashFrameCount = 8;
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
            // Outside the tutorial every gate is open
            _state = TutorialState.PortalFinished;
            _panelPrompts = new[] { new[] { OptionEntry.Jump }, new[] { OptionEntry.Down, OptionEntry.Jump }, new[] { OptionEntry.Slash },
                new[] { OptionEntry.Up, OptionEntry.Jump }, new[] { OptionEntry.Dash }, new[] { OptionEntry.Dash, OptionEntry.Jump },
                new[] { OptionEntry.Smash }, new[] { OptionEntry.Fire }, new[] { OptionEntry.Slash } };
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
            SetState(TutorialState.ArrivalWaiting);
            _panel = TutorialPanel.None;
            _panelState = _reloadPanelState = TutorialPanelState.Hidden;
            _isInJumpingRoom = false;
            _arrivalFrame = _touchDashFrame = 0;
            _currentArrivalFrameTime = _currentTouchDashFrameTime = 0f;
        }

        /// <summary>
        /// Goes to a state: its time starts, and the room is finished once its last state comes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetState(TutorialState state)
        {
            _state = state;
            _currentStateTime = 0f;
            _roomFinished = state == TutorialState.EntranceFinished || state == TutorialState.JumpingFinished || state == TutorialState.SlashingFinished
                || state == TutorialState.DashingFinished || state == TutorialState.SmashingFinish || state == TutorialState.BlastingFinished
                || state == TutorialState.AltarFinished || state == TutorialState.PortalFinished;
            if (_roomFinished)
                Level.CurrentRoom.UnlockDoors();
        }

        /// <summary>
        /// A dialog state opens its conversation; the state after it comes once the dialog is closed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Talk(TutorialState state, DialogConversation conversation)
        {
            SetState(state);
            DialogManager.Instance.Open(conversation);
        }

        /// <summary>
        /// The tutorial is played: its level on the gameplay screen
        /// </summary>
        static bool IsPlayed { [MethodImpl(MethodImplOptions.NoInlining)] get { return Level.Tileset == GameSettings.TutorialTileset && GameMain.Instance?.CurrentScreen == ScreenType.Gameplay; } }

        /// <summary>
        /// The step is reached, or the tutorial is not played
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Reached(TutorialState state) => !IsPlayed || _state >= state;

        /// <summary>
        /// The player has finished the room: its lesson, or the room lies behind the one whose lesson runs
        /// </summary>
        public bool RoomFinished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !IsPlayed || _roomFinished || Level.RoomX + 1 < _roomStates.Length && _roomStates[Level.RoomX + 1] <= _state; }
        }

        /// <summary>
        /// The player can move
        /// </summary>
        public bool CanMove
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.EntranceWaiting); }
        }

        /// <summary>
        /// The player can slash
        /// </summary>
        public bool CanSlash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.SlashingDialog); }
        }

        /// <summary>
        /// The player can smash
        /// </summary>
        public bool CanSmash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.SmashingDialog); }
        }

        /// <summary>
        /// The player can dash
        /// </summary>
        public bool CanDash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.DashingDialog); }
        }

        /// <summary>
        /// Hair particles can be shown
        /// </summary>
        public bool CanHairParticle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.EntranceWaiting); }
        }

        /// <summary>
        /// The map can be displayed
        /// </summary>
        public bool CanDisplayMap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.AltarPickingUp); }
        }

        /// <summary>
        /// The money can be displayed
        /// </summary>
        public bool CanDisplayMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.SlashingFinished); }
        }

        /// <summary>
        /// The HP can be displayed
        /// </summary>
        public bool CanDisplayHP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.SlashingWaiting); }
        }

        /// <summary>
        /// The weapon can be displayed
        /// </summary>
        public bool CanDisplayWeapon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.BlastingDialog); }
        }

        /// <summary>
        /// The player can exit
        /// </summary>
        public bool CanExit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Reached(TutorialState.PortalFinished); }
        }

        /// <summary>
        /// The enemies can move
        /// </summary>
        public bool CanEnemiesMove
        {
            // Only in the tutorial's fights
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return !IsPlayed || _state == TutorialState.DashingCombat || _state == TutorialState.SmashingDialog
                    || _state == TutorialState.BlastingCombat || _state == TutorialState.PortalCombat;
            }
        }

        /// <summary>
        /// Gets the current tutorial state
        /// </summary>
        public TutorialState State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _state; }
        }

        /// <summary>
        /// The player enters the upper room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterUpperRoom()
        {
            if (_state != TutorialState.JumpingDoubleJump)
                return;
            SetState(TutorialState.JumpingTransition);
            HidePanel();
        }

        /// <summary>
        /// The player enters the right room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterRightRoom()
        {
            if (_state != TutorialState.WallRunning || _roomFinished)
                return;
            _roomFinished = true;
            Level.CurrentRoom.UnlockDoors();
            HidePanel();
        }

        /// <summary>
        /// The player enters the lower right room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterLowerRightRoom()
        {
            if (_state != TutorialState.JumpingTransition && _state != TutorialState.JumpingJumpDown)
                return;
            SetState(TutorialState.JumpingFinished);
            HidePanel();
        }

        /// <summary>
        /// The player enters a room
        /// </summary>
        /// <param name="roomX">Room X coordinate</param>
        /// <param name="roomY">Room Y coordinate</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterRoom(int roomX, int roomY)
        {
            // The rooms lie west to east in TutorialRoom order; a room not reached yet starts its steps
            var room = (TutorialRoom)roomX;
            _isInJumpingRoom = room == TutorialRoom.Jumping;
            HideReloadPanel();
            if (_roomStates[roomX] <= _state)
                return;
            SetState(_roomStates[roomX]);
            HidePanel();
            if (room == TutorialRoom.Jumping)
                ShowPanel(TutorialPanel.Jump);
            else if (room == TutorialRoom.WallJumping)
                ShowPanel(TutorialPanel.WallRun);
        }

        /// <summary>
        /// The player finished a wave
        /// </summary>
        /// <param name="wave">Finished wave</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishWave(int wave)
        {
            if (Level.Tileset != GameSettings.TutorialTileset)
                return;
            switch (_state)
            {
                case TutorialState.SlashingDialog:
                    SetState(TutorialState.SlashingFinished);
                    HidePanel();
                    break;
                case TutorialState.DashingCombat:
                    SetState(TutorialState.DashingWaitingMore);
                    HidePanel();
                    break;
                case TutorialState.SmashingDialog:
                    SetState(TutorialState.SmashingFinish);
                    HidePanel();
                    break;
                case TutorialState.BlastingCombat:
                    HidePanel();
                    HideReloadPanel();
                    Talk(TutorialState.BlastingDialogMore, DialogConversation.TutorialBlastingReload);
                    break;
                case TutorialState.PortalCombat:
                    SetState(TutorialState.PortalOpening);
                    Level.CurrentRoom.OpenPortal();
                    break;
            }
        }

        /// <summary>
        /// Shows a panel
        /// </summary>
        /// <param name="panel">Panel to show</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowPanel(TutorialPanel panel)
        {
            if (_panel == panel && _panelState != TutorialPanelState.Disappearing)
                return;
            _panel = panel;
            _panelState = TutorialPanelState.Appearing;
            _currentPanelTime = _currentPanelPromptBlinkTime = 0f;
        }

        /// <summary>
        /// Hides the panel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HidePanel()
        {
            if (_panelState == TutorialPanelState.Hidden || _panelState == TutorialPanelState.Disappearing)
                return;
            _panelState = TutorialPanelState.Disappearing;
            _currentPanelTime = 0f;
        }

        /// <summary>
        /// Hides the reload panel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HideReloadPanel()
        {
            if (_reloadPanelState == TutorialPanelState.Hidden || _reloadPanelState == TutorialPanelState.Disappearing)
                return;
            _reloadPanelState = TutorialPanelState.Disappearing;
            _currentReloadPanelTime = 0f;
        }

        /// <summary>
        /// Updates the touch dash animation
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TouchDashAnimation(float gameTime)
        {
            // The first frame holds, then the finger swipes across the panel
            _currentTouchDashFrameTime += gameTime;
            float frameTime = _touchDashFrame == 0 ? _firstTouchDashFrameTime : _touchDashFrameTime;
            if (_currentTouchDashFrameTime < frameTime)
                return;
            _currentTouchDashFrameTime -= frameTime;
            _touchDashFrame = (_touchDashFrame + 1) % _touchDashFrameCount;
        }

        /// <summary>
        /// Updates the tutorial
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            if (Level.Tileset != GameSettings.TutorialTileset)
                return;
            _currentStateTime += gameTime;
            UpdatePanel(gameTime, ref _panelState, ref _currentPanelTime);
            UpdatePanel(gameTime, ref _reloadPanelState, ref _currentReloadPanelTime);
            if (_panelState == TutorialPanelState.Hidden)
                _panel = TutorialPanel.None;
            // The prompts blink one after the other, then wait
            int prompts = _panel == TutorialPanel.None ? 0 : _panelPrompts[(int)_panel].Length;
            if ((_currentPanelPromptBlinkTime += gameTime) >= _panelPromptBlinkWaitTime + prompts * _panelPromptBetweenBlinkTime)
                _currentPanelPromptBlinkTime = 0f;
            float blink = _currentPanelPromptBlinkTime - _panelPromptBlinkWaitTime;
            _currentPanelPromptBlink = blink >= 0f && blink % _panelPromptBetweenBlinkTime < _panelPromptBlinkTime ? (int)(blink / _panelPromptBetweenBlinkTime) : -1;
            for (_currentSmashWarningTime += gameTime; _currentSmashWarningTime >= _smashWarningTime; _currentSmashWarningTime -= _smashWarningTime)
                _currentSmashWarning = (_currentSmashWarning + 1) % 8;
            if (_panel == TutorialPanel.Dash && InputManager.Instance.IsTouch)
                TouchDashAnimation(gameTime);

            bool talking = DialogManager.Instance.IsOpen;
            switch (_state)
            {
                case TutorialState.ArrivalWaiting:
                    if (_currentStateTime < _arrivalWaitingTime)
                        break;
                    SetState(TutorialState.Arrival);
                    SoundManager.PlayLevelSound(SoundEvent.TutorialArrival);
                    break;
                case TutorialState.Arrival:
                    for (_currentArrivalFrameTime += gameTime; _currentArrivalFrameTime >= _arrivalFrameTime; _currentArrivalFrameTime -= _arrivalFrameTime)
                        _arrivalFrame++;
                    if (_arrivalFrame <= _arrivalFlashFrame)
                        break;
                    SetState(TutorialState.EntranceWaiting);
                    Level.PlayMusic(SoundEvent.MusicTutorial);
                    break;
                case TutorialState.EntranceWaiting:
                    if (_currentStateTime >= _entranceWaitingTime)
                        Talk(TutorialState.EntranceDialog, DialogConversation.TutorialEntrance);
                    break;
                case TutorialState.EntranceDialog:
                    if (talking)
                        break;
                    SetState(TutorialState.EntranceFinished);
                    ShowPanel(TutorialPanel.Jump);
                    break;
                case TutorialState.JumpingTransition:
                    if (_panelState != TutorialPanelState.Hidden)
                        break;
                    SetState(TutorialState.JumpingJumpDown);
                    ShowPanel(TutorialPanel.JumpDown);
                    break;
                case TutorialState.SlashingWaiting:
                    if (_currentStateTime >= _slashingWaitingTime)
                        Talk(TutorialState.SlashingDialog, DialogConversation.TutorialSlashing);
                    break;
                case TutorialState.SlashingDialog:
                    if (!talking)
                        ShowPanel(TutorialPanel.Slash);
                    break;
                case TutorialState.DashingWaiting:
                    if (_currentStateTime >= _dashingWaitingTime)
                        Talk(TutorialState.DashingDialog, DialogConversation.TutorialDashing);
                    break;
                case TutorialState.DashingDialog:
                    if (talking)
                        break;
                    SetState(TutorialState.DashingCombat);
                    ShowPanel(TutorialPanel.Dash);
                    break;
                case TutorialState.DashingWaitingMore:
                    if (_currentStateTime >= _dashingWaitingMoreTime)
                        Talk(TutorialState.DashingDialogMore, DialogConversation.TutorialDashingMore);
                    break;
                case TutorialState.DashingDialogMore:
                    if (talking)
                        break;
                    SetState(TutorialState.DashingFinished);
                    ShowPanel(TutorialPanel.DashJump);
                    break;
                case TutorialState.SmashingWaiting:
                    if (_currentStateTime >= _smashingWaitingTime)
                        Talk(TutorialState.SmashingDialog, DialogConversation.TutorialSmashing);
                    break;
                case TutorialState.SmashingDialog:
                    if (!talking)
                        ShowPanel(TutorialPanel.Smash);
                    break;
                case TutorialState.BlastingWaiting:
                    // Once the drone the room gives is there with its gun
                    if (_currentStateTime >= _blastingWaitingTime && GameStates.Instance.PlayerWeapon != DropWeaponType.Uninitialized)
                        Talk(TutorialState.BlastingDialog, DialogConversation.TutorialBlasting);
                    break;
                case TutorialState.BlastingDialog:
                    if (talking)
                        break;
                    SetState(TutorialState.BlastingCombat);
                    ShowPanel(TutorialPanel.Blast);
                    break;
                case TutorialState.BlastingCombat:
                    // The red panel shows how to reload while the drone is empty
                    if (GameStates.Instance.PlayerAmmo > 0)
                        HideReloadPanel();
                    else if (_reloadPanelState == TutorialPanelState.Hidden)
                    {
                        _reloadPanelState = TutorialPanelState.Appearing;
                        _currentReloadPanelTime = 0f;
                    }
                    break;
                case TutorialState.BlastingDialogMore:
                    if (!talking)
                        SetState(TutorialState.BlastingFinished);
                    break;
                case TutorialState.AltarPickingUp:
                    var upgrade = Level.CurrentRoom.UpgradeState;
                    if (upgrade >= UpgradeTowerState.Activated && upgrade <= UpgradeTowerState.Deactivated)
                        SetState(TutorialState.AltarFinished);
                    break;
                case TutorialState.PortalOpening:
                    if (Level.CurrentRoom.PortalState == BossPortalState.Idle)
                        Talk(TutorialState.PortalDialog, DialogConversation.TutorialPortal);
                    break;
                case TutorialState.PortalDialog:
                    if (!talking)
                        SetState(TutorialState.PortalFinished);
                    break;
            }

            // The parts of the jumping and wall jumping rooms the player reaches
            var player = Player.Instance;
            if (player == null)
                return;
            var position = player.Position;
            if (_isInJumpingRoom && position.Y < 5 * Room.TileSize)
                EnterUpperRoom();
            if (_isInJumpingRoom && position.X > 16 * Room.TileSize && position.Y > 10 * Room.TileSize)
                EnterLowerRightRoom();
            if ((TutorialRoom)Level.RoomX == TutorialRoom.WallJumping && position.X > 16 * Room.TileSize)
                EnterRightRoom();
        }

        /// <summary>
        /// A panel appears, then shows, or disappears, then hides
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void UpdatePanel(float gameTime, ref TutorialPanelState state, ref float time)
        {
            time += gameTime;
            if (state == TutorialPanelState.Appearing && time >= _panelAppearTime)
                state = TutorialPanelState.Showing;
            else if (state == TutorialPanelState.Disappearing && time >= _panelDisappearTime)
                state = TutorialPanelState.Hidden;
        }

        /// <summary>
        /// Draws a panel on the room's wall with its prompts, the blinking one in white
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawPanel(SpriteBatch spriteBatch, Vector2 position, TutorialPanel panel, TutorialPanelState state, float time, Color color)
        {
            if (state == TutorialPanelState.Hidden || panel == TutorialPanel.None)
                return;
            float alpha = state == TutorialPanelState.Appearing ? time / _panelAppearTime : state == TutorialPanelState.Disappearing ? 1f - time / _panelDisappearTime : 1f;
            spriteBatch.Draw(TextureManager.Instance[DialogManager.TextureId, TextureType.Common], position, new Rectangle(0, _panelY, _panelWidth, _panelHeight), color * alpha);
            var prompts = _panelPrompts[(int)panel];
            for (int i = 0; i < prompts.Length; i++)
                UIManager.Instance.DrawControlPrompt(spriteBatch, prompts[i], (int)position.X + 8 + i * _panelWidth / 2, (int)position.Y + 12, color,
                    (i == _currentPanelPromptBlink ? Color.White : TextureManager.Instance.PromptColor) * alpha);
            if (panel == TutorialPanel.Dash && InputManager.Instance.IsTouch)
                spriteBatch.Draw(TextureManager.Instance[DialogManager.TextureId, TextureType.Common], new Rectangle((int)position.X + 8 + _touchDashFrame * 10, (int)position.Y + 24, 4, 4),
                    new Rectangle(0, 0, 1, 1), Color.White * alpha);
        }

        /// <summary>
        /// Draws the tutorial underlay
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        /// <param name="scenePosition">Position of the scene</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawUnderlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // The blue panel in the middle of the room's upper wall, the red one beside it
            if (Level.Tileset != GameSettings.TutorialTileset)
                return;
            DrawPanel(spriteBatch, new Vector2(Room.RoomTileWidth * Room.TileSize / 2 - _panelWidth / 2, 24) - scenePosition, _panel, _panelState, _currentPanelTime, Color.CornflowerBlue);
            DrawPanel(spriteBatch, new Vector2(Room.RoomTileWidth * Room.TileSize / 2 + _panelWidth / 2 + 8, 24) - scenePosition, TutorialPanel.BlastReload, _reloadPanelState,
                _currentReloadPanelTime, Color.IndianRed);
            // The player hatches out of a shell behind it that thins out frame after frame
            var player = Player.Instance;
            if (_state <= TutorialState.Arrival && player != null)
            {
                var center = player.Position - scenePosition;
                spriteBatch.Draw(TextureManager.Instance[DialogManager.TextureId, TextureType.Common], new Rectangle((int)center.X - 12, (int)center.Y - 12, 24, 24), new Rectangle(0, 0, 1, 1),
                    Color.Wheat * (1f - (float)_arrivalFrame / (_arrivalFlashFrame + 1)));
            }
        }

        /// <summary>
        /// Gets the current flash amount
        /// </summary>
        public float FlashAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _state == TutorialState.Arrival && _arrivalFrame == _arrivalFlashFrame ? 1f - _currentArrivalFrameTime / _arrivalFrameTime : 0f; }
        }

        /// <summary>
        /// Draws the tutorial
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        /// <param name="scenePosition">Position of the scene</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            if (Level.Tileset != GameSettings.TutorialTileset)
                return;
            var texture = TextureManager.Instance[DialogManager.TextureId, TextureType.Common];
            var pixel = new Rectangle(0, 0, 1, 1);
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), pixel, Color.White * FlashAmount);
            // The warning turning over the enemies whose bullets the smash sends back
            if (_state == TutorialState.SmashingDialog && _panel == TutorialPanel.Smash)
                foreach (var enemy in Level.CurrentRoom.Enemies)
                    spriteBatch.Draw(texture, enemy.Position - scenePosition - new Vector2(0, 16), pixel, Color.OrangeRed, _currentSmashWarning * MathHelper.PiOver2 / 2,
                        new Vector2(0.5f), 6f, SpriteEffects.None, 0f);
        }
    }
}
