using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages the pause menu over the gameplay screen, with the settings and the full map it opens
    /// </summary>
    sealed class PauseManager
    {
        #region singleton

        static PauseManager _instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        PauseManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of pause manager
        /// </summary>
        public static PauseManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                    _instance = new PauseManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// The StaticTextType words, one a line, at x 128 of the pause and settings texture, as the title draws them
        /// </summary>
        const int _staticTextX = 128;
        const int _staticTextWidth = 64;
        const int _staticTextHeight = 8;

        /// <summary>
        /// Position of the first entry and space between two entries
        /// </summary>
        const int _menuX = 208;
        const int _menuY = 90;
        const int _menuSpacing = 14;

        readonly Color _highlightColor = new Color(255, 90, 160);

        bool _isPaused;
        bool _inSettings;
        bool _inMap;

        /// <summary>
        /// Asking whether to go on with the selected entry, and the answer selected: yes (true) or no
        /// </summary>
        bool _inConfirmation;
        bool _confirmationSelection;

        /// <summary>
        /// The entries of the menu this time, and the selected one
        /// </summary>
        readonly List<StaticTextType> _entries = new List<StaticTextType>();
        int _selectedEntry;

        /// <summary>
        /// Mouse position on the last frame, so that only a moving mouse changes the selection
        /// </summary>
        Point? _previousMousePosition;

        /// <summary>
        /// The pad played with was connected on the last frame
        /// </summary>
        bool _wasGamepadConnected;

        /// <summary>
        /// The pause menu is open, or a screen it opened
        /// </summary>
        public bool IsPaused => _isPaused;

        /// <summary>
        /// The full map shows, opened by its key or from the menu
        /// </summary>
        public bool InMap => _inMap;

        /// <summary>
        /// Closes everything, as a new gameplay screen begins
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _isPaused = _inSettings = _inMap = _inConfirmation = false;
        }

        /// <summary>
        /// Opens the pause menu; the hub's own entries are the hub's
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pause()
        {
            if (_isPaused)
                return;
            _isPaused = true;
            _inSettings = _inMap = _inConfirmation = false;
            SoundManager.PlayLevelSound(SoundEvent.UIPause);
            _entries.Clear();
            _entries.Add(StaticTextType.Resume);
            _entries.Add(StaticTextType.Restart);
            if (GameStates.Instance.HasReachedHub && Level.CurrentRoom?.Type != RoomType.Hub)
                _entries.Add(StaticTextType.ReturnToHub);
            _entries.Add(StaticTextType.Map);
            _entries.AddRange(HubManager.Instance.PauseEntries);
            _entries.AddRange(new[] { StaticTextType.Settings, StaticTextType.SaveAndExit });
            _selectedEntry = 0;
            _previousMousePosition = InputManager.Instance.PlayerDevice.MousePosition;
        }

        void Resume()
        {
            _isPaused = false;
            SoundManager.PlayLevelSound(SoundEvent.UIUnpause);
        }

        void ShowMap(bool show)
        {
            _inMap = show;
            SoundManager.PlayLevelSound(show ? SoundEvent.MapOpen : SoundEvent.MapClose);
            if (show)
                UIManager.Instance.SetMapSelection(Level.RoomX, Level.RoomY, true);
        }

        /// <summary>
        /// Updates the pause, and opens it when the pad in use is gone
        /// </summary>
        /// <returns>The pause or the map holds the gameplay</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Update(float gameTime)
        {
            var device = InputManager.Instance.PlayerDevice;
            if (_wasGamepadConnected && !device.IsPriorityGamepadConnected)
                Pause();
            _wasGamepadConnected = device.IsPriorityGamepadConnected;
            // A map held open closes with its key released
            if (_inMap && !_isPaused && UserPreferences.Instance.HoldMap && !device.IsActionDown(OptionEntry.Map))
                ShowMap(false);
            if (_inSettings)
                SettingsManager.Instance.Update(gameTime);
            if (_inMap)
                UIManager.Instance.UpdateIngameUI(gameTime);
            return _isPaused || _inMap;
        }

        /// <summary>
        /// Input received to pause: opens the menu, or goes back as cancel does
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputPause()
        {
            if (_isPaused || _inMap)
                InputCancel();
            else
                Pause();
        }

        /// <summary>
        /// Input received to show or hide the map while playing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputMap()
        {
            if (!_isPaused && TutorialManager.Instance.CanDisplayMap)
                ShowMap(!_inMap);
        }

        /// <summary>
        /// Input received to cancel: leaves the screen open, or the pause
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputCancel()
        {
            // A key pressed while the settings wait for a new binding is that binding
            if (!_isPaused && !_inMap || _inSettings && SettingsManager.Instance.IsWaitingForRemapInput)
                return;
            if (_inMap)
                ShowMap(false);
            else if (_inSettings || _inConfirmation)
            {
                SoundManager.PlayLevelSound(SoundEvent.UIGoBack);
                _inSettings = _inConfirmation = false;
            }
            else
                Resume();
        }

        /// <summary>
        /// Input received to select the entry, the answer or the room to teleport to
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputSelect(bool fromMouseClick)
        {
            var ui = UIManager.Instance;
            if (_inSettings)
                SettingsManager.Instance.InputRight(fromMouseClick);
            else if (_inMap)
            {
                if (fromMouseClick && ui.IsMapBackHighlighted)
                    InputCancel();
                else if (ui.CanTeleport)
                {
                    ui.StartTeleport();
                    _inMap = _isPaused = false;
                }
            }
            else if (!_isPaused)
                return;
            else if (_inConfirmation)
            {
                if (fromMouseClick && !TitleScreenManager.IsMouseOver(ChoiceBounds(_confirmationSelection)))
                    return;
                if (_confirmationSelection)
                    Confirm(_entries[_selectedEntry]);
                else
                    InputCancel();
            }
            else if (!fromMouseClick || TitleScreenManager.IsMouseOver(EntryBounds(_selectedEntry)))
            {
                SoundManager.PlayLevelSound(SoundEvent.UISelect);
                switch (_entries[_selectedEntry])
                {
                    case StaticTextType.Resume:
                        Resume();
                        break;
                    case StaticTextType.Map:
                        ShowMap(true);
                        break;
                    case StaticTextType.Settings:
                        _inSettings = true;
                        SettingsManager.Instance.Reset();
                        break;
                    case StaticTextType.Skilltree:
                    case StaticTextType.Computer:
                    case StaticTextType.Roots:
                        Resume();
                        HubManager.Instance.Open(_entries[_selectedEntry]);
                        break;
                    default:
                        _inConfirmation = true;
                        _confirmationSelection = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Goes on with an entry once confirmed: a new run, here or at the hub, or the title with the run stored
        /// </summary>
        void Confirm(StaticTextType entry)
        {
            var states = GameStates.Instance;
            if (entry == StaticTextType.SaveAndExit)
            {
                states.StoreRunState();
                states.SaveStates(true, DataManager.Instance.CanBackupGameState);
                GameMain.Instance.RequestScreen(ScreenType.Title);
                return;
            }
            states.SetNewGame(entry == StaticTextType.Restart);
            GameMain.Instance.RequestScreen(ScreenType.Gameplay);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputUp() => Move(0, -1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputDown() => Move(0, 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputLeft() => Move(-1, 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputRight() => Move(1, 0);

        /// <summary>
        /// A direction received: in the settings, on the map, between the answers or the entries
        /// </summary>
        void Move(int x, int y)
        {
            var settings = SettingsManager.Instance;
            if (_inSettings)
            {
                if (y < 0) settings.InputUp();
                else if (y > 0) settings.InputDown();
                else if (x < 0) settings.InputLeft();
                else settings.InputRight();
            }
            else if (_inMap)
            {
                var selection = UIManager.Instance.MapSelection;
                UIManager.Instance.SetMapSelection(selection.X + x, selection.Y + y, false);
            }
            else if (_isPaused && (_inConfirmation ? x : y) != 0)
            {
                SoundManager.PlayLevelSound(SoundEvent.UIScroll);
                if (_inConfirmation)
                    _confirmationSelection = !_confirmationSelection;
                else
                    _selectedEntry = (_selectedEntry + y + _entries.Count) % _entries.Count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabLeft()
        {
            if (_inSettings)
                SettingsManager.Instance.InputTabLeft();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabRight()
        {
            if (_inSettings)
                SettingsManager.Instance.InputTabRight();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputOption()
        {
            if (_inSettings)
                SettingsManager.Instance.InputOption();
        }

        /// <summary>
        /// Draws the map, the settings or the menu over the gameplay
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            var ui = UIManager.Instance;
            if (_inMap)
                ui.DrawFullMap(spriteBatch, Level.Map, Level.Rooms, Level.RoomX, Level.RoomY, ui.CanTeleport);
            else if (_inSettings)
                SettingsManager.Instance.Draw(spriteBatch);
            if (!_isPaused || _inMap || _inSettings)
                return;
            var texture = TextureManager.Instance[TextureManager.PauseSettingsTextureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var language = LanguageManager.Instance;
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            bool mouseMoved = mouse != _previousMousePosition;
            _previousMousePosition = mouse;
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), Color.Black * 0.75f);
            ui.DrawAllBonus(spriteBatch, _menuX - 120, _menuY);

            if (_inConfirmation)
            {
                if (_entries[_selectedEntry] != StaticTextType.SaveAndExit)
                    font.DrawString(spriteBatch, language.Get(GameplayString.Pause_WARNING), new Vector2(GameMain.SceneWidth / 2, 100), _highlightColor, TextAlignment.Centered);
                font.DrawString(spriteBatch, language.Get(GameplayString.Pause_SURE), new Vector2(GameMain.SceneWidth / 2, 120), Color.White, TextAlignment.Centered);
                foreach (bool choice in new[] { true, false })
                {
                    var bounds = ChoiceBounds(choice);
                    if (mouseMoved && TitleScreenManager.IsMouseOver(bounds))
                        _confirmationSelection = choice;
                    font.DrawString(spriteBatch, language.Get(choice ? GameplayString.Pause_YES : GameplayString.Pause_NO), bounds.Location.ToVector2(),
                        choice == _confirmationSelection ? _highlightColor : Color.White);
                }
                return;
            }
            for (int i = 0; i < _entries.Count; i++)
            {
                var bounds = EntryBounds(i);
                if (mouseMoved && TitleScreenManager.IsMouseOver(bounds))
                    _selectedEntry = i;
                spriteBatch.Draw(texture, bounds.Location.ToVector2(), new Rectangle(_staticTextX, (int)_entries[i] * _staticTextHeight, _staticTextWidth, _staticTextHeight),
                    i == _selectedEntry ? _highlightColor : Color.White);
            }
        }

        Rectangle EntryBounds(int index) => new Rectangle(_menuX, _menuY + index * _menuSpacing, _staticTextWidth, _staticTextHeight);

        /// <summary>
        /// Area of the yes (true) or no (false) answer
        /// </summary>
        static Rectangle ChoiceBounds(bool choice)
        {
            var size = TextureManager.Instance.Font.MeasureString(LanguageManager.Instance.Get(choice ? GameplayString.Pause_YES : GameplayString.Pause_NO));
            return new Rectangle(GameMain.SceneWidth / 2 + (choice ? -40 : 40) - (int)size.X / 2, 140, (int)size.X, (int)size.Y);
        }
    }
}
